/*
 * Round-trips an ArPEntity through ToXElement and a temporary .dtoarp file. It checks that the
 * merchant ID and secret key are not in the file as plain text yet come back intact, and that
 * coded values such as iERPDataType and Country are restored. A second test checks that
 * ERPSourcePropertiesChanged hands the ERP settings to the repricing settings as a new ERPSource
 * and raises PropertyChanged. The class is in the AppData collection because it sets the static
 * dto.AI, which AmazonReportsTests reads.
 */
using System.IO;
using System.Xml.Linq;
using AzRepricingLib;
using DTOSys;
using Xunit;
namespace ARP.Tests.Entities {
    [Collection("AppData")]
    public class ArPFileTests {
        [Fact]
        public void DtoarpWrittenAndLoadedBack() {
            // dto.AI is static, so a fresh ArPAppIni is set before writing.
            dto.AI = new ArPAppIni();
            var arp = new ArPEntity { ERPSourceType = "database", ERPConnString = "Server=localhost;Database=erp", Repricing = new SyleNo.AmazonRepricingConfigData() };
            // Code 3 is mysql, as CodeMappingTests shows, and the check after loading expects that
            // name.
            arp.iERPDataType = 3;
            arp.AmazonMWC.MerchantId = "MERCHANT-7";
            arp.AmazonMWC.SecretKey = "s3cr3t/key+";
            // "other" comes back as iCountry 9.
            arp.AmazonMWC.Country = "other";
            arp.Repricing.FBA = true;
            arp.Repricing.Table = "products";
            arp.Repricing.AsinSku = 2;
            arp.Repricing.PriceExpression = "return LowestPriceLanded-0.01;";
            arp.Repricing.Quantity = 4.5m;
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dtoarp");
            try {
                arp.ToXElement().Save(file);
                string text = File.ReadAllText(file);
                // The file text must not contain the merchant ID or the key as written.
                Assert.DoesNotContain("MERCHANT-7", text);
                Assert.DoesNotContain("s3cr3t", text);

                var back = new ArPEntity();
                back.FromXElement(XDocument.Load(file).Root);
                // AccessKey was never set, so it comes back as an empty string.
                Assert.Equal(("MERCHANT-7", "s3cr3t/key+", "", 9), (back.AmazonMWC.MerchantId, back.AmazonMWC.SecretKey, back.AmazonMWC.AccessKey, back.AmazonMWC.iCountry));
                Assert.Equal(("database", "mysql", "Server=localhost;Database=erp"), (back.ERPSourceType, back.ERPDataType, back.ERPConnString));
                var r = back.Repricing;
                // NonZeroQnt was never set and still reads back true.
                Assert.Equal((true, "products", 2, "return LowestPriceLanded-0.01;", 4.5m, true), (r.FBA, r.Table, r.AsinSku, r.PriceExpression, r.Quantity, r.NonZeroQnt));

                // a file without a Repricing element gives fresh settings
                var root = XDocument.Load(file).Root;
                // Without a Repricing element, loading into the same entity replaces the earlier
                // settings with defaults: Table is "", AsinSku is 1 and Quantity is null.
                root.Element("Repricing").Remove();
                back.FromXElement(root);
                Assert.Equal(("", 1, true, (decimal?)null), (back.Repricing.Table, back.Repricing.AsinSku, back.Repricing.NonZeroQnt, back.Repricing.Quantity));
            } finally {
                File.Delete(file);
            }
        }
        [Fact]
        public void ERPSettingsHandedToRepricing() {
            // An entity with no Repricing settings must not throw here.
            new ArPEntity().ERPSourcePropertiesChanged();   // no repricing settings yet: nothing to hand on
            var arp = new ArPEntity { Repricing = new SyleNo.AmazonRepricingConfigData(), ERPInputDir = "/data/in", ErrorsJournal = "log" };
            string changed = null;
            arp.Repricing.PropertyChanged += (s, a) => changed = a.PropertyName;
            arp.ERPSourcePropertiesChanged();
            var src = arp.Repricing.ERPSource;
            // Unset source type and data type come across as flat and mssql, while the input
            // folder and journal are copied from ERPInputDir and ErrorsJournal.
            Assert.Equal(("flat", "/data/in", "mssql", "", "log"), (src.SourceType, src.InputFolder, src.DatabaseType, src.ConnString, src.LogRec));
            Assert.Equal("ERPSource", changed);
            arp.ERPSourceType = "database";
            arp.ERPSourcePropertiesChanged();
            // Each call builds a new ERPSource object rather than changing the one handed over
            // before.
            Assert.NotSame(src, arp.Repricing.ERPSource);
            Assert.Equal("database", arp.Repricing.ERPSource.SourceType);
        }
    }
}
