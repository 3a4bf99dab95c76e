namespace RALRARIX.Pro.Components.Protocols
{
    /// <summary>
    /// Represents the severity of a protocol item.
    /// </summary>
    public enum ProtocolItemSeverity
    {
        /// <summary>
        /// An information.
        /// </summary>
        Information,
        /// <summary>
        /// A warning.
        /// </summary>
        Warning,
        /// <summary>
        /// An error.
        /// </summary>
        Error,
        /// <summary>
        /// A detail for tracing the work, below an information.
        /// </summary>
        Debug
    }
}
