using RALRARIX.Pro.Components.Security;
using Xunit;

namespace RALRARIX.Tests.Components
{
    /// <summary>A7/A10: the WSDP password is saved encrypted in Config.json and decrypted for the service.</summary>
    public class StringSecurityTests
    {
        [Fact]
        public void TryDecrypt_WithTheKey_GivesBackWhatTryEncryptHid()
        {
            string cipher = StringSecurity.TryEncrypt("heslo WSDP č. 1", "klíč");

            Assert.NotEqual("heslo WSDP č. 1", cipher);
            Assert.DoesNotContain("heslo", cipher);
            Assert.NotEqual(cipher, StringSecurity.TryEncrypt("heslo WSDP č. 1", "klíč"));
            Assert.Equal("heslo WSDP č. 1", StringSecurity.TryDecrypt(cipher, "klíč"));
        }

        [Fact]
        public void TryDecrypt_WithAWrongKey_OrOfAPlainValue_ReturnsTheValueUnchanged()
        {
            string cipher = StringSecurity.TryEncrypt("heslo", "klíč");

            Assert.Equal(cipher, StringSecurity.TryDecrypt(cipher, "jiný klíč"));
            Assert.Equal("heslo", StringSecurity.TryDecrypt("heslo", "klíč"));
            Assert.Null(StringSecurity.TryEncrypt(null, "klíč"));
        }
    }
}
