namespace RALRARIX.WSDP.API
{
    #region Using directives.

    using System;

    #endregion

    /// <summary>
    /// Varování vrácené serverem ctiOs (úroveň VAROVANI).
    /// </summary>
    public class CtiOSWarnMsgEx : Exception
    {
        /// <summary>
        /// Kód zprávy serveru.
        /// </summary>
        public string Kod { get; private set; }

        /// <param name="kod">Kód zprávy serveru.</param>
        /// <param name="msg">Text zprávy serveru.</param>
        public CtiOSWarnMsgEx(string kod, string msg) : base(msg)
        {
            this.Kod = kod;
        }
    }

    /// <summary>
    /// Chyba vrácená serverem ctiOs (úroveň CHYBA).
    /// </summary>
    public class CtiOsErrorMsgEx : Exception
    {
        /// <summary>
        /// Kód zprávy serveru.
        /// </summary>
        public string Kod { get; private set; }

        /// <param name="kod">Kód zprávy serveru.</param>
        /// <param name="msg">Text zprávy serveru.</param>
        public CtiOsErrorMsgEx(string kod, string msg) : base(msg)
        {
            this.Kod = kod;
        }
    }
}
