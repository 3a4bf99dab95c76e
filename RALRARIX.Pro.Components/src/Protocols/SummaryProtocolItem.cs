namespace RALRARIX.Pro.Components.Protocols
{
    /// <summary>
    /// Protocol message closing the work on one table: how many rows were inserted, updated and
    /// deleted and how many errors occurred. <see cref="Protocol.AddItem"/> adds the counts to the
    /// protocol's totals.
    /// </summary>
    public class SummaryProtocolItem : ProtocolItem
    {
        /// <summary>
        /// Gets the name of the table.
        /// </summary>
        public string TableName { get; private set; }

        public int InsertedCount { get; private set; }

        public int UpdatedCount { get; private set; }

        public int DeletedCount { get; private set; }

        public int ErrorCount { get; private set; }

        /// <summary>
        /// Creates a new instance of the SummaryProtocolItem class.
        /// </summary>
        public SummaryProtocolItem(string message, ProtocolItemSeverity severity, string tableName, int inserted, int updated = 0, int deleted = 0, int errors = 0)
            : base(message, severity)
        {
            TableName = tableName;
            InsertedCount = inserted;
            UpdatedCount = updated;
            DeletedCount = deleted;
            ErrorCount = errors;
        }
    }
}
