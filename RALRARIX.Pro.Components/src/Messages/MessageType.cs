namespace RALRARIX.Pro.Components.Messages
{
    /// <summary>
    /// Defines the type of a showing message.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Information is the default value of this type.
        /// </summary>
        Information,
        Confirmation,
        Warning,
        Error
    }
}
