using RALRARIX.ISKN.Properties;
using System;

namespace RALRARIX.ISKN.Exceptions
{
    /// <summary>
    /// Exceptiona specifické pro import ISKN
    /// </summary>
    public class ISKNException : Exception
    {
        private string _message;
        /// <summary>
        /// Message returns the formatted text from ToString, so table name and line number appear
        /// wherever Message is shown.
        /// </summary>
        public override string Message
        {
            get
            {
                return ToString();
            }
        }

        private string _tableName = null;
        private int _lineNumber = -1;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="message">Zpráva</param>
        public ISKNException(string message, Exception inner = null, string tableName = null, int lineNumber = -1) : base(message, inner) 
        {
            _message = message;
            _tableName = tableName;
            _lineNumber = lineNumber;
        }

        public override string ToString()
        {
            // With only a table name and no line, the text is built as the base text is, with the
            // type and stack trace; the base text would read Message and so come back here.
            if (string.IsNullOrEmpty(_tableName) && _lineNumber == -1)
                return _message;
            else if (!string.IsNullOrEmpty(_tableName) && _lineNumber != -1)
                return string.Format(Resources.ERR_EXCEPTION_TEMPLATE,_message,_tableName,_lineNumber);
            else if (string.IsNullOrEmpty(_tableName) && _lineNumber != -1)
                return string.Format(Resources.ERR_EXCEPTION_TEMPLATE_ROW,_message, _lineNumber);
            else return GetType().FullName + ": " + _message + (StackTrace != null ? Environment.NewLine + StackTrace : string.Empty);
        }
    }
}
