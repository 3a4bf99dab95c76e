namespace RALRARIX.WSDP.API
{
    #region Using directives.

    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Výsledek dotazu na službu ctiOs: dohledané POS identifikátory s hodnotami
    /// údajů subjektu, neplatné identifikátory s popisem chyby a případné varování serveru.
    /// </summary>
    public class CtiOsResults : IDisposable
    {
        #region Privátní atributy.

        /// <summary>
        /// Dohledané identifikátory a k nim hodnoty údajů subjektu.
        /// </summary>
        private Dictionary<string, string[]> _resolvedPosIds = new Dictionary<string, string[]>();

        /// <summary>
        /// Identifikátory, které se dohledat nepodařilo, a druh chyby.
        /// </summary>
        private Dictionary<string, CtiOsItemError> _invalidPosIds = new Dictionary<string, CtiOsItemError>();

        #endregion

        /// <summary>
        /// Varování vrácené serverem (kód a text), jinak NULL.
        /// </summary>
        public string ServiceWarningMessage { get; private set; }

        /// <summary>
        /// Výsledek obsahuje alespoň jeden dohledaný identifikátor.
        /// </summary>
        public bool HasResolvedPosIds
        {
            get
            {
                return this._resolvedPosIds.Count > 0;
            }
        }

        /// <summary>
        /// Výsledek obsahuje alespoň jeden neplatný identifikátor.
        /// </summary>
        public bool HasInvalidPosIds
        {
            get
            {
                return this._invalidPosIds.Count > 0;
            }
        }

        /// <summary>
        /// Dohledané identifikátory: POS identifikátor a hodnoty údajů subjektu.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string[]>> ResolvedPosIds
        {
            get
            {
                return this._resolvedPosIds;
            }
        }

        /// <summary>
        /// Neplatné identifikátory: POS identifikátor a popis chyby.
        /// </summary>
        public IEnumerable<KeyValuePair<string, CtiOsItemError>> InvalidPosIds
        {
            get
            {
                return this._invalidPosIds;
            }
        }

        /// <summary>
        /// Přidá dohledaný identifikátor.
        /// </summary>
        /// <param name="posIdent">POS identifikátor subjektu.</param>
        /// <param name="values">Hodnoty údajů subjektu.</param>
        /// <param name="overwrite">Přepsat již uložený záznam téhož identifikátoru; jinak zůstává první.</param>
        public void AddResolvedPosId(string posIdent, string[] values, bool overwrite)
        {
            if (overwrite || !this._resolvedPosIds.ContainsKey(posIdent))
            {
                this._resolvedPosIds[posIdent] = values;
            }
        }

        /// <summary>
        /// Přidá neplatný identifikátor.
        /// </summary>
        /// <param name="posIdent">POS identifikátor subjektu.</param>
        /// <param name="error">Druh a popis chyby.</param>
        /// <param name="overwrite">Přepsat již uložený záznam téhož identifikátoru; jinak zůstává první.</param>
        public void AddInvalidPosId(string posIdent, CtiOsItemError error, bool overwrite)
        {
            if (overwrite || !this._invalidPosIds.ContainsKey(posIdent))
            {
                this._invalidPosIds[posIdent] = error;
            }
        }

        /// <summary>
        /// Uloží varování serveru.
        /// </summary>
        /// <param name="kod">Kód zprávy serveru.</param>
        /// <param name="msg">Text zprávy serveru.</param>
        public void AddServerWarningMessage(string kod, string msg)
        {
            this.ServiceWarningMessage = string.Format("{0}: {1}", kod, msg);
        }

        /// <summary>
        /// Uvolní uložené výsledky.
        /// </summary>
        public void Dispose()
        {
            this._resolvedPosIds.Clear();
            this._invalidPosIds.Clear();
        }
    }
}
