using System;

namespace RALRARIX.Pro.Components.Protocols
{
    /// <summary>
    /// One message of an action's protocol.
    /// </summary>
    public class ProtocolItem
    {
        /// <summary>
        /// Gets the message.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Gets the severity of the message.
        /// </summary>
        public ProtocolItemSeverity Severity { get; private set; }

        /// <summary>
        /// Gets the exception behind the message, if any.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Creates a new instance of the ProtocolItem class.
        /// </summary>
        public ProtocolItem(string message, ProtocolItemSeverity severity = ProtocolItemSeverity.Information, Exception exception = null)
        {
            Message = message;
            Severity = severity;
            Exception = exception;
        }

        /// <summary>
        /// The line written by <see cref="Protocol.Save"/>: severity and message, then the exception.
        /// </summary>
        public override string ToString()
        {
            string text = string.Format("{0}: {1}", Severity, Message);
            if (Exception != null)
            {
                text += Environment.NewLine + Exception;
            }
            return text;
        }
    }
}
