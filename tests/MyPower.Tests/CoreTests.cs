using MyPower;
using Xunit;

namespace MyPower.Tests
{
    public class CoreTests
    {
        [Fact]
        public void CipherRoundTripsOnlyWithTheSameKey()
        {
            string sent = PowerMobileLib.PowerMobile.MBFuncMWCrypto("42,MX2,ADS,Parm[2024-05-10]", PowerMobileLib.PowerMobile.cryptoAction.Encrypt, "00042", 2, "S");
            Assert.Equal("42,MX2,ADS,Parm[2024-05-10]", PowerMobileLib.PowerMobile.MBFuncMWCrypto(sent, PowerMobileLib.PowerMobile.cryptoAction.A_Decrypt, "00042", 2, "S"));
            string other;
            try { other = PowerMobileLib.PowerMobile.MBFuncMWCrypto(sent, PowerMobileLib.PowerMobile.cryptoAction.A_Decrypt, "00043", 2, "S"); }
            catch (System.Security.Cryptography.CryptographicException) { other = null; }
            Assert.NotEqual("42,MX2,ADS,Parm[2024-05-10]", other);
        }
    }
}
