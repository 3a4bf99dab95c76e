/*
 * Delegate type for ISQLExecutor.SQLErrorEvent, receiving a sender and ExecutorErrorEventArgs.
 */
namespace RALRARIX.ISKNLib.Geodatabase
{
    public delegate void ExecutorErrorEventHandler(object sender, ExecutorErrorEventArgs e);
    
}
