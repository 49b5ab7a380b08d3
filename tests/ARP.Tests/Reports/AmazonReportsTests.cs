/*
 * Drives AmazonReports.InvokeReportRequest against the local-folder service, which returns the
 * text of the report-type file in the seller folder. Request and report IDs are kept between runs
 * in data-folder files, named by IdFile, that hold the ID and a time separated by ";". The tests
 * plant such files to check that a fresh request is resumed, a stale one is replaced and an
 * unknown report ID fails.
 */
using System;
using System.IO;
using DTOSys;
using MarketplaceWebService.Model;
using SolveTro;
using SyriRex;
using Xunit;
namespace ARP.Tests.Reports {
    // The data folder is the per-user ApplicationData: on Linux it is pointed into a temp folder
    // (the code joins its file names with '\\', so there they land beside the data folder).
    // The seller account is the MWS stand-in's local folder, reached through Country "other".
    [Collection("AppData")]
    public class AmazonReportsTests : IDisposable {
        const string Type = "_GET_MERCHANT_LISTINGS_DATA_";
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own seller folder, which
        /// Dispose deletes.
        /// </summary>
        readonly string seller = Directory.CreateTempSubdirectory("seller").FullName;
        /// <summary>
        /// The static constructor runs once, before the first test of the class, so ApplicationData
        /// already points into the temp folder.
        /// </summary>
        static AmazonReportsTests() {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Directory.CreateTempSubdirectory("appdata").FullName, "config"));
        }
        public void Dispose() { Directory.Delete(seller, true); }
        AmazonMWCPropEntity Ent(string mid) {
            // The seller folder becomes the service URL as a file URI. MarketPlaceId is built from
            // the merchant, so each test's report file is distinct.
            return new AmazonMWCPropEntity { Country = "other", ServiceUrl = new Uri(seller).AbsoluteUri, MerchantId = mid, MarketPlaceId = "MP" + mid };
        }
        /// <summary>
        /// The file is joined with a backslash as the code does; with dto.AI unset, the data folder
        /// is looked up for an empty app name.
        /// </summary>
        static string IdFile(AmazonMWCPropEntity ent, string kind) {
            string f = dto.GetDataFolder(dto.AI == null ? "" : dto.AI.GetAppName());
            return f + (f.EndsWith("\\") ? "" : "\\") + Type + "_" + ent.MerchantId + "_" + kind + ".txt";
        }
        void SellerData(string text) { File.WriteAllText(Path.Combine(seller, Type + ".txt"), text); }
        static bool Invoke(AmazonMWCPropEntity ent) { return AmazonReports.InvokeReportRequest(ent, Type, DateTime.Now, DateTime.Now); }
        static string Report(AmazonMWCPropEntity ent) { return File.ReadAllText(AmazonReports.ReportFile(Type, ent.MarketPlaceId)); }

        [Fact]
        public void RequestsWaitsForAndSavesReport() {
            var ent = Ent("M1");
            SellerData("sku\tprice\nA-1\t9.99\n");
            Assert.True(Invoke(ent));
            Assert.Equal("sku\tprice\nA-1\t9.99\n", Report(ent));
            // A successful run removes both ID files.
            Assert.False(File.Exists(IdFile(ent, "RequestId")));
            Assert.False(File.Exists(IdFile(ent, "ReportId")));
        }

        [Fact]
        public void RequestIdFileResumedWhileFreshDroppedWhenOld() {
            var ent = Ent("M2");
            SellerData("earlier");
            var rq = new RequestReportRequest { Merchant = ent.MerchantId, ReportType = Type };
            // The direct request ties this ID to the "earlier" data; changing the seller data
            // afterwards tells a resumed request from a new one.
            string id = AmazonReports.GetAmazonService(ent).RequestReport(rq).RequestReportResult.ReportRequestInfo.ReportRequestId;
            SellerData("now");
            File.WriteAllText(IdFile(ent, "RequestId"), id + ";" + dto.DToS(DateTime.Now));
            // A request ID file written just now is resumed, so the old report comes back.
            Assert.True(Invoke(ent));
            Assert.Equal("earlier", Report(ent));
            // A file 21 minutes old is dropped and a new request is made, which returns the
            // current data.
            File.WriteAllText(IdFile(ent, "RequestId"), id + ";" + dto.DToS(DateTime.Now.AddMinutes(-21)));
            Assert.True(Invoke(ent));
            Assert.Equal("now", Report(ent));
        }

        [Fact]
        public void ReportIdUnknownToServiceFails() {
            var ent = Ent("M3");
            SellerData("data");
            // A report ID the service never issued makes the whole run fail.
            File.WriteAllText(IdFile(ent, "ReportId"), "4711;" + dto.DToS(DateTime.Now));
            Assert.False(Invoke(ent));
        }
    }
}
