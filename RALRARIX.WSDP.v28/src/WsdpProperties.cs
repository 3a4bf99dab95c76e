namespace RALRARIX.WSDP.v28 {
    using System.ServiceModel;

    /// <summary>
    /// Объект, содержащий информацию об адресах WebService службы, в частности 
    /// и файла WSDL-схемы. 
    /// Схема WSDL описывает доступные операции WebService и типы данных, 
    ///  которыми он интерпретируется при передаче между клиентом и сервером.
    /// </summary>
    public static class WsdpProperties {
        /// <summary>
        ///     Адрес WebService – файла WSDL, описывающего операции этого WebService'a.
        /// </summary>
        public static readonly EndpointAddress WsdpSestavyEndpoint = new EndpointAddress("https://katastr.cuzk.cz/ws/wsdp/2.8/sestavy");

        /// <summary>
        ///     Адрес trial WebService – файла WSDL, описывающего операции этого trial WebService'a.
        /// </summary>
        public static readonly EndpointAddress TrialWsdpSestavyEndpoint = new EndpointAddress("https://wsdptrial.cuzk.cz/trial/ws/wsdp/2.8/sestavy");

        /// <summary>
        ///     Адрес WebService - файла WSDL, описывающего операции этого WebService'a.
        /// </summary>
        public static readonly string WsdpCtiOsUrl =
            "https://katastr.cuzk.cz/ws/ctios/2.8/ctios";

        /// <summary>
        ///     Адрес trial WebService - файла WSDL, описывающего операции этого trial WebService'a.
        /// </summary>
        public static readonly string TrialWsdpCtiOsUrl =
            "https://wsdptrial.cuzk.cz/trial/ws/ctios/2.8/ctios";

        /// <summary>
        ///     Адрес WebService – файла WSDL, описывающего операции этого WebService'a.
        /// </summary>
        public static readonly EndpointAddress WsdpCtiOsEndpoint = new EndpointAddress( WsdpCtiOsUrl );

        /// <summary>
        ///     Адрес trial WebService – файла WSDL, описывающего операции этого trial WebService'a.
        /// </summary>
        public static readonly EndpointAddress TrialWsdpCtiOsEndpoint = new EndpointAddress( TrialWsdpCtiOsUrl );

    }
}
