using Xunit;

namespace SOLROTIA.FrameWork.Common.Tests
{
    public class LicenseTests
    {
        // No serial here is a key: each must fail the check, whatever rule it breaks.
        [Theory]
        [InlineData("APP", "KEY", null)]                              // no serial
        [InlineData("", "", "ABCDE-FGHJK-LMNPR-STVWX-YZ012")]          // no application
        [InlineData("APP", "KEY", "ABCDE-FGHJK-LMNPR-STVWX-YZ01")]     // 24 characters
        [InlineData("APP", "KEY", "ABCDE-FGHJK-LMNPR-STVWX-YZ0123")]   // 26 characters
        [InlineData("APP", "KEY", "IIIII-OOOOO-QQQQQ-UUUUU-IOQUI")]    // letters outside the alphabet
        [InlineData("APP", "KEY", "ABCDEFGHJKLMNPRSTVWXYZ012")]        // without dashes
        [InlineData("APP", "KEY", "A-BCDEFGHJ-KLMNPRSTVW-XYZ0-12")]    // dashes out of place
        [InlineData("OTHERAPP", "KEY", "ABCDE-FGHJK-LMNPR-STVWX-YZ012")] // another application
        public void SerialsThatAreNoKeyFailTheCheck(string appId, string key1, string sn)
        {
            Assert.False(new License(appId, key1, sn).CheckLicenseKey());
        }

        [Fact]
        public void RegisterWebsiteUrlCarriesApplicationAndKeyEncoded()
        {
            var url = new UrlBuilder("http", "www.example/download.asp").AddQuery("SOLROTIA_APP", "A B").AddQuery("SOLROTIA_KEYHOLE", "K&1");
            Assert.Equal("http://www.example/download.asp?SOLROTIA_APP=A+B&SOLROTIA_KEYHOLE=K%261", url.ToString());
        }
    }
}
