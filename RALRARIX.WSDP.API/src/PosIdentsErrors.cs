namespace RALRARIX.WSDP.API
{
    #region Using directives.

    using RALRARIX.WSDP.v28.CtiOs;

    #endregion

    /// <summary>
    /// Druh chyby pro jeden POS identifikátor dotazu na službu ctiOs.
    /// </summary>
    public enum PosIdentsErrors
    {
        /// <summary>
        /// Chyba aplikace při zpracování dotazu nebo odpovědi.
        /// </summary>
        ApplicationError,
        /// <summary>
        /// Chyba hlášená serverem nebo chyba komunikace se serverem.
        /// </summary>
        ServiceError,
        /// <summary>
        /// Neplatný POS identifikátor.
        /// </summary>
        InvalidPosId,
        /// <summary>
        /// Platnost POS identifikátoru vypršela.
        /// </summary>
        TimeoutReached,
        /// <summary>
        /// Chyba přenosu (spojení se službou).
        /// </summary>
        TransportationError,
        /// <summary>
        /// Oprávněný subjekt neexistuje.
        /// </summary>
        OpsubNotExist,
    }

    /// <summary>
    /// Pomocné metody pro druhy chyb POS identifikátorů.
    /// </summary>
    public static class PosIdentsErrorsMethods
    {
        /// <summary>
        /// Převede chybu POS identifikátoru vrácenou službou ctiOs na druh chyby.
        /// </summary>
        /// <param name="error">Chyba vrácená serverem pro identifikátor.</param>
        /// <returns>Druh chyby.</returns>
        public static PosIdentsErrors GetPosIdentError(ChybaPOSIdentType error)
        {
            switch (error)
            {
                case ChybaPOSIdentType.NEPLATNY_IDENTIFIKATOR:
                    return PosIdentsErrors.InvalidPosId;
                case ChybaPOSIdentType.EXPIROVANY_IDENTIFIKATOR:
                    return PosIdentsErrors.TimeoutReached;
                case ChybaPOSIdentType.OPRAVNENY_SUBJEKT_NEEXISTUJE:
                    return PosIdentsErrors.OpsubNotExist;
                default:
                    return PosIdentsErrors.ServiceError;
            }
        }
    }
}
