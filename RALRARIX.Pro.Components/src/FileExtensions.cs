namespace RALRARIX.Pro.Components
{
    /// <summary>
    /// Defines some file extension constants.
    /// </summary>
    public static class FileExtensions
    {
        #region Constants

        /// <summary>
        /// This consant contains the text file extension '.txt'
        /// </summary>
        public const string TXT = ".txt";
        /// <summary>
        /// This consant contains the SDE-connection file extension '.sde'
        /// </summary>
        public const string SDE = ".sde";
        /// <summary>
        /// This consant contains the Filegeodatabase extension '.gdb'
        /// </summary>
        public const string FGDB = ".gdb";
        #endregion
    }
}
