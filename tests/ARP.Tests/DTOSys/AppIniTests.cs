using DTOSys;
using Xunit;
namespace ARP.Tests {
    public class AppIniTests {
        class TestIni : AppIni {
            public TestIni() { buyurl = "http://buy.example/x"; }
            public override string GetAppName() { return "TestApp"; }
        }
        [Fact]
        public void ReadDataRefusesWithAndWithoutKey() {
            var ai = new TestIni();
            Assert.False(ai.ReadData());
            Assert.Contains("http://buy.example/x", ai.Message);
            string asked = null;
            ai.InputKeyFunc = url => { asked = url; return "ABCD-1234"; };
            Assert.False(ai.ReadData());
            Assert.Equal("http://buy.example/x", asked);
            Assert.Contains("http://buy.example/x", ai.Message);
        }
        [Fact]
        public void EncodeDecodeRoundTrip() {
            var ai = new TestIni();
            string enc = ai.Encode("secret-key/42");
            Assert.NotEqual("secret-key/42", enc);
            Assert.DoesNotContain("secret", enc);
            Assert.Equal("secret-key/42", ai.Decode(enc));
        }
    }
}
