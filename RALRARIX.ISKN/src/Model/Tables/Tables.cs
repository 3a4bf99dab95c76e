namespace RALRARIX.ISKN.Model.Tables
{
    /// <summary>
    /// Names of the tables the model opens and joins; each value equals its identifier.
    /// </summary>
    public static class Tables
    {
        public const string PAR = nameof(PAR);
        public const string BUD = nameof(BUD);
        public const string TEL = nameof(TEL);
        public const string OPSUB = nameof(OPSUB);
        public const string OBDEBO = nameof(OBDEBO);
        public const string JED = nameof(JED);
        public const string TYPRAV = nameof(TYPRAV);
    }
}
