/*
 * Checks the two-way mapping between numeric codes and names on SolrovexEntity and
 * AmazonMWCPropEntity, including what out-of-range codes fall back to. It also checks
 * AmazonData.AmazonGetServiceURL's choice between a fixed country URL and the URL it is passed.
 */
using DalveDor;
using SolveTro;
using Xunit;
namespace ARP.Tests.Entities {
    public class CodeMappingTests {
        [Fact]
        public void ERPSourceAndDataTypeCodes() {
            var e = new SolrovexEntity();
            Assert.Equal(1, e.iERPSourceType);
            e.ERPSourceType = "database";
            Assert.Equal(2, e.iERPSourceType);
            // Any code other than 2 reads back as flat, here 7.
            e.iERPSourceType = 7;
            Assert.Equal("flat", e.ERPSourceType);
            e.iERPSourceType = 2;
            Assert.Equal("database", e.ERPSourceType);
            string[] names = { "mssql", "oracle", "mysql", "msaccess", "firebird" };
            for (int i = 1; i <= 5; i++) {
                e.iERPDataType = i;
                Assert.Equal(names[i - 1], e.ERPDataType);
                e.ERPDataType = names[i - 1];
                Assert.Equal(i, e.iERPDataType);
            }
            // The data-type lookup is case-sensitive: "Oracle" does not match "oracle", so it
            // falls back to code 1.
            e.ERPDataType = "Oracle";
            Assert.Equal(1, e.iERPDataType);
            e.iERPDataType = 9;
            Assert.Equal("mssql", e.ERPDataType);
        }
        [Fact]
        public void CountryCodesAndServiceURL() {
            var m = new AmazonMWCPropEntity();
            string[] names = { "US", "UK", "GERMANY", "FRANCE", "JAPAN", "CHINA", "CANADA", "ITALY" };
            for (int i = 1; i <= 8; i++) {
                m.iCountry = i;
                Assert.Equal(names[i - 1], m.Country);
                // The Country setter trims the value and ignores case, so "uk " maps back to 2.
                m.Country = names[i - 1].ToLower() + " ";
                Assert.Equal(i, m.iCountry);
            }
            // An out-of-range code reads as "other", which maps back to 9, not to 42.
            m.iCountry = 42;
            Assert.Equal("other", m.Country);
            Assert.Equal(9, m.iCountry);
            // A known country ignores the second argument and trims its name; for "other" the
            // passed URL is returned unchanged.
            Assert.Equal("https://mws.amazonservices.co.uk", AmazonData.AmazonGetServiceURL(" uk ", "x"));
            Assert.Equal("file:///tmp/mws", AmazonData.AmazonGetServiceURL("other", "file:///tmp/mws"));
        }
    }
}
