using System;

namespace RALRARIX.ISKN.Exceptions
{
    /// <summary>
    /// Vyjímka pro sestavování ISKN indexu.
    /// </summary>
    public class ISKNIndexException : System.Exception
    {
        /// <summary>
        /// Carries only a message.
        /// </summary>
        public ISKNIndexException(string message)
            : base(message)
        {
            
        }
    }
}
