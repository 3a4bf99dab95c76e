/*
 * Delegate type for ISQLExecutor.ExecuteSQLEvent, receiving a sender and ExecuteSQLEventArgs.
 */
namespace RALRARIX.ISKNLib.Geodatabase
{
    public delegate void ExecuteSQLEventHandler(object sender, ExecuteSQLEventArgs e);
}
