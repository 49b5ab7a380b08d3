// STAND-IN of the Amazon MWS reports client (the service is gone and no package serves the
// client). Only the calls SyriRex makes. The folder named by ServiceURL stands in for the seller
// account:
//   <folder>/<ReportType>.txt        the seller's data for that report type
//   <folder>/requests/<id>.txt       a recorded request: report type, merchant, report id
//   <folder>/reports/<id>.txt        a generated report (the data as it was when requested)
// A missing folder or an unknown id gives a response without a result.
using System;
using System.IO;
using MarketplaceWebService.Model;

namespace MarketplaceWebService
{
	public class MarketplaceWebServiceClient
	{
		private MarketplaceWebServiceConfig config;

		public MarketplaceWebServiceClient(string awsAccessKeyId, string awsSecretAccessKey, MarketplaceWebServiceConfig config) {
			this.config = config;
		}

		//-------------------------------------
		// The seller folder, or null when ServiceURL names no existing folder.
		private string Folder() {
			string url = config == null ? null : config.ServiceURL;
			if (string.IsNullOrWhiteSpace(url)) return null;
			Uri u;
			string path = Uri.TryCreate(url, UriKind.Absolute, out u) && u.IsFile ? u.LocalPath : url;
			return Directory.Exists(path) ? path : null;
		}

		//-------------------------------------
		// Stores text under the next free number in folder/sub and returns that number.
		private static string NewId(string folder, string sub, string text) {
			string dir = Path.Combine(folder, sub);
			Directory.CreateDirectory(dir);
			for (long n = Directory.GetFiles(dir).Length + 1; ; n++) {
				try {
					using (FileStream fs = new FileStream(Path.Combine(dir, n + ".txt"), FileMode.CreateNew))
					using (StreamWriter sw = new StreamWriter(fs)) sw.Write(text);
					return n.ToString();
				} catch (IOException) when (File.Exists(Path.Combine(dir, n + ".txt"))) {
				}
			}
		}

		//-------------------------------------
		// Path of a stored id, or null for an id that is no plain number or not there.
		private static string IdFile(string folder, string sub, string id) {
			long n;
			if (folder == null || !long.TryParse(id, out n) || n <= 0) return null;
			string f = Path.Combine(folder, sub, n + ".txt");
			return File.Exists(f) ? f : null;
		}

		//-----------------------------------------------------
		// Records the request; the report is generated at once from the seller's data of that type
		// (none when the seller has no such data). The answer carries only the request id.
		public RequestReportResponse RequestReport(RequestReportRequest request) {
			RequestReportResponse response = new RequestReportResponse();
			string folder = Folder();
			if (folder == null || request == null || string.IsNullOrWhiteSpace(request.ReportType)) return response;
			string data = Path.Combine(folder, request.ReportType.Trim() + ".txt");
			string reportId = File.Exists(data) ? NewId(folder, "reports", File.ReadAllText(data)) : "";
			string requestId = NewId(folder, "requests", request.ReportType.Trim() + "\n" + request.Merchant + "\n" + reportId);
			response.RequestReportResult = new RequestReportResult();
			response.RequestReportResult.ReportRequestInfo = new ReportRequestInfo { ReportRequestId = requestId };
			return response;
		}

		//-----------------------------------------------------
		// Lists the reports generated for the requested ids; unknown ids list nothing.
		public GetReportListResponse GetReportList(GetReportListRequest request) {
			GetReportListResponse response = new GetReportListResponse();
			string folder = Folder();
			if (folder == null || request == null) return response;
			response.GetReportListResult = new GetReportListResult();
			if (request.ReportRequestIdList == null) return response;
			foreach (string id in request.ReportRequestIdList.Id) {
				string f = IdFile(folder, "requests", id);
				if (f == null) continue;
				string[] rec = File.ReadAllText(f).Split('\n');
				if (rec.Length > 2 && rec[2] != "") response.GetReportListResult.ReportInfo.Add(new ReportInfo { ReportId = rec[2] });
			}
			return response;
		}

		//-----------------------------------------------------
		// Writes the report into request.Report; an unknown id writes nothing and gives no result.
		public GetReportResponse GetReport(GetReportRequest request) {
			GetReportResponse response = new GetReportResponse();
			string f = request == null ? null : IdFile(Folder(), "reports", request.ReportId);
			if (f == null || request.Report == null) return response;
			using (FileStream fs = File.OpenRead(f)) fs.CopyTo(request.Report);
			request.Report.Flush();
			response.SetGetReportResult();
			return response;
		}
	}
}
