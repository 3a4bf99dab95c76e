/*
 * An exception that carries, besides its message, a prebuilt UTF-8 JSON error body and an optional
 * systemMessage holding the underlying error text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Text;

namespace RALRARIX.WSDP.API.Vlastnici
{
    [Serializable]
    public class WSDPException : Exception
    {
        public byte[] jsonByteError;
        public string systemMessage;

        public WSDPException(String message)
            : base(message)
        {
            this.jsonByteError = WSDPException.GetJSONByteError(message);
            this.systemMessage = null;
        }

        public WSDPException(String message, String systemMessage)
            : base(message)
        {
            this.jsonByteError = WSDPException.GetJSONByteError(message);
            this.systemMessage = systemMessage;
        }
        private static byte[] GetJSONByteError(String errorText)
        {
            JObject result = new JObject();
            JObject error = new JObject();
            // The body is {"error":{"code":"-32602","message":text}}, with the code stored as a
            // string.
            error.Add("code", "-32602");
            error.Add("message", errorText);
            result.Add("error", error);
            // JObject.ToString() without arguments writes indented JSON.
            return Encoding.UTF8.GetBytes(result.ToString());
        }
    }
}
