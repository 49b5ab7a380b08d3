/*
 * Downloads a marketplace web service report to a text file in the application data folder in
 * three stages: request the report, poll the report list until the request yields a report id,
 * then fetch the report by that id. Progress is kept between runs in two small files per report
 * type and merchant, each holding an id and a timestamp joined by a semicolon, so a later call
 * resumes a pending request instead of starting a new one. InvokeReportRequest is the entry point.
 * Failures return false and leave their text in the shared Message field.
 */
using System;
using MarketplaceWebService.Model;
using MarketplaceWebService;
using DTOSys;
using SolveTro;
using System.Collections.Generic;


namespace SyriRex
{
	public static class AmazonReports
	{
		/// <summary>
		/// Holds the text of the latest failure across all calls. Nothing here resets it on
		/// success, so it only means something right after a false return.
		/// </summary>
		public static string Message = "";

		/// <summary>
		/// Builds a new client for each stage, using the entity's keys and the service URL that
		/// AmazonData picks from its country and configured URL.
		/// </summary>
		public static MarketplaceWebService.MarketplaceWebServiceClient GetAmazonService(AmazonMWCPropEntity ent) {
			MarketplaceWebService.MarketplaceWebServiceConfig serviceConfig = new MarketplaceWebService.MarketplaceWebServiceConfig();
			serviceConfig.ServiceURL = SolveTro.AmazonData.AmazonGetServiceURL(ent.Country, ent.ServiceUrl);

			serviceConfig.SetUserAgentHeader(
				"Norvelia Solrovex",
				"1.001",
				"C#");
			return new MarketplaceWebService.MarketplaceWebServiceClient(ent.AccessKey, ent.SecretKey, serviceConfig);			
		}

		//--------------------------------------------------------
		private static MarketplaceWebService.Model.RequestReportRequest GetAmazonReportRequest(AmazonMWCPropEntity ent, string ReportType, DateTime From, DateTime To)
		{
			// Asks for one report type for this merchant, limited to the entity's single
			// marketplace id.
			MarketplaceWebService.Model.RequestReportRequest request = new MarketplaceWebService.Model.RequestReportRequest();
			request.Merchant = ent.MerchantId;
			request.MarketplaceIdList = new MarketplaceWebService.Model.IdList();
			request.MarketplaceIdList.Id = new List<string>(new string[] { ent.MarketPlaceId });
			request.ReportType = ReportType;
			// The report covers the dates the caller asks for.
			request.StartDate = From;
			request.EndDate = To;
			return request;
		}

	//-------------------------------------
	private static string _RequestIdFile( string ReportType, string MID) {
		// Builds the path of the pending-request file; for example, folder C:\Data with ReportType
		// " X " and MID "M1" gives C:\Data\X_M1_RequestId.txt. An empty result means there is no
		// data folder, and File.Exists is false for it, so callers skip resuming.
		string FUrl = dto.GetDataFolder( dto.AI==null ? "" : dto.AI.GetAppName());
		if (FUrl == "") { 
			Message = "Couldn't update report data! Application Data folder not found.";		
			return "";
		}
		return FUrl + ( FUrl.EndsWith("\\") ? "" : "\\") + ReportType.Trim() + "_" + MID.Trim() + "_RequestId.txt";
	}

	//-------------------------------------
	private static string _ReportIdFile( string ReportType, string MID) {
		string FUrl = dto.GetDataFolder( dto.AI==null ? "" : dto.AI.GetAppName());
		if (FUrl == "") { 
			Message = "Couldn't update report data! Application Data folder not found.";		
			return "";
		}
		// Uses the same folder rule as the request-id file. This file holds the report id once the
		// report list has produced one.
		return FUrl + ( FUrl.EndsWith("\\") ? "" : "\\") + ReportType.Trim() + "_" + MID + "_ReportId.txt";
	}
			
	//-------------------------------------
	public static string ReportFile( string ReportType, string MID) {
		string FUrl = dto.GetDataFolder( dto.AI==null ? "" : dto.AI.GetAppName());
		if (FUrl == "") { 
			Message = "Couldn't update report data! Application Data folder not found.";		
			return "";
		}
		// This is where the report is downloaded. InvokeGetReportRequest passes the marketplace id
		// here, while both id files are keyed by merchant id.
		return FUrl + ( FUrl.EndsWith("\\") ? "" : "\\") + ReportType.Trim() + "_" + MID + ".txt";
	}

		//-----------------------------------------------------
		public static bool InvokeReportRequest(AmazonMWCPropEntity ent, string ReportType, DateTime From, DateTime To) {
			// A pending request id is checked before a saved report id, and a new request goes out
			// only when neither is found.
			string FUrl = _RequestIdFile(ReportType, ent.MerchantId);

			if (System.IO.File.Exists( FUrl)) {
				string FData = "";
				try { FData = System.IO.File.ReadAllText( FUrl);     //data file exists - there may be a pending report from other session/computer/copy of the program.
				} catch (Exception ff) {
					Message = "Can't read file " + FUrl + " (" + ff.Message + ")";
					return false;
				}
				DateTime dt = DateTime.MinValue;
				// The stored text is "id;timestamp", and dataparse[0] is the id passed on when
				// resuming.
				string[] dataparse = FData.Split(new char[] {';'});
				if (dataparse.Length > 1) dt = dto.SToD( dataparse[1]);
				// Records older than 20 minutes are dropped. A missing timestamp leaves dt at
				// MinValue, so the span is huge and the file is deleted as stale.
				if ((DateTime.Now - dt).TotalMinutes > 20) {
					System.IO.File.Delete(FUrl);
				}

				if (System.IO.File.Exists( FUrl)){
					// The current thread joining itself cannot finish, so this only blocks for 15
					// seconds before polling.
					System.Threading.Thread.CurrentThread.Join(15000);
					return InvokeGetReportListRequest( ent, ReportType, dataparse[0]);
				}

			}

			string FUrl2 = _ReportIdFile(ReportType, ent.MerchantId);

			if (System.IO.File.Exists( FUrl2)) {
				string FData = "";
				try { FData = System.IO.File.ReadAllText( FUrl2);     //data file exists - there may be a pending report from other session/computer/copy of the program.
				} catch (Exception ff) {
					Message = "Can't read file " + FUrl2 + " (" + ff.Message + ")";
					return false;
				}
				DateTime dt = DateTime.MinValue;
				string[] dataparse = FData.Split(new char[] {';'});
				if (dataparse.Length > 1) dt = dto.SToD( dataparse[1]);
				if ((DateTime.Now - dt).TotalMinutes > 20) {
					System.IO.File.Delete(FUrl2);
				}

				if (System.IO.File.Exists( FUrl2)){
					System.Threading.Thread.CurrentThread.Join(15000);
					return InvokeGetReportRequest( ent, ReportType, dataparse[0]);
				}

			}

			//------------- we'll initiate a report request now

			MarketplaceWebService.MarketplaceWebServiceClient client = GetAmazonService(ent);
			if (client != null) {
				MarketplaceWebService.Model.RequestReportRequest request = GetAmazonReportRequest( ent, ReportType, From, To);
				if (request != null) {
					MarketplaceWebService.Model.RequestReportResponse response;
					try { response = client.RequestReport( request );
					} catch (Exception fff) {
						Message = "Couldn't request report: " + fff.Message;
						return false;
					}
					if (response.IsSetRequestReportResult()) {
						try {  
							// When the service already names a generated report, list polling is
							// skipped. Otherwise the request id is saved with the current time
							// before polling, so an interrupted run can resume it.
							if (response.RequestReportResult.ReportRequestInfo.GeneratedReportId != null)
								return InvokeGetReportRequest( ent, ReportType, response.RequestReportResult.ReportRequestInfo.GeneratedReportId);
							else {
								System.IO.File.WriteAllText(FUrl, response.RequestReportResult.ReportRequestInfo.ReportRequestId + ";" + dto.DToS(DateTime.Now));
								return InvokeGetReportListRequest( ent, ReportType, response.RequestReportResult.ReportRequestInfo.ReportRequestId);
							}
						} catch (Exception fff) {
							Message = "Couldn't save report id into " + FUrl + " : " + fff.Message;
							return false;
						}
					}
				}
			}
			// Reached when the service returns no result: no report was requested.
			Message = "The service returned no report request.";
			return false;
		}

		//--------------------------------------------------------
		private static MarketplaceWebService.Model.GetReportListRequest GetAmazonGetReportListRequest(AmazonMWCPropEntity ent, string RequestId)
		{
			MarketplaceWebService.Model.GetReportListRequest req = new MarketplaceWebService.Model.GetReportListRequest();
			req.Merchant = ent.MerchantId;
			MarketplaceWebService.Model.IdList idl = new MarketplaceWebService.Model.IdList();
			idl.Id.Add( RequestId);
			req.ReportRequestIdList = idl;
			return req;
		}

		//-----------------------------------------------------
		private static bool InvokeGetReportListRequest( AmazonMWCPropEntity ent, string ReportType, string RequestId) {
			// Polls up to 33 times with 15 seconds between tries, about 8 minutes 15 seconds in
			// all. A failed call ends the loop at once, while an empty list only waits and
			// retries.
			MarketplaceWebService.MarketplaceWebServiceClient client = GetAmazonService(ent);
			if (client == null) return false;
			int loopc = 0;
			while (loopc++ < 33) {			
				MarketplaceWebService.Model.GetReportListRequest request = GetAmazonGetReportListRequest( ent, RequestId);
				if (request != null) {
					MarketplaceWebService.Model.GetReportListResponse response;
					try { response = client.GetReportList( request);
					} catch (Exception fff) {
						Message = "Couldn't get report list: " + fff.Message;
						return false;
					}
					if (response.IsSetGetReportListResult()){
						if (response.GetReportListResult.ReportInfo != null) {
							if (response.GetReportListResult.ReportInfo.Count > 0) {
								string FReportIdUrl = _ReportIdFile( ReportType, ent.MerchantId);
								string FRequestIdUrl = _RequestIdFile( ReportType, ent.MerchantId);
								try {
									// The report id file is written before the request id file is
									// removed, so at every moment at least one record points at
									// the pending work. Only the first listed report is used.
									System.IO.File.WriteAllText( FReportIdUrl, response.GetReportListResult.ReportInfo[0].ReportId + ";" + dto.DToS(DateTime.Now));
								} catch (Exception fff) {
									Message = "Couldn't save report id into " + FReportIdUrl + " : " + fff.Message;
									return false;
								}
								if (System.IO.File.Exists(FRequestIdUrl)) System.IO.File.Delete(FRequestIdUrl);
							return InvokeGetReportRequest( ent, ReportType, response.GetReportListResult.ReportInfo[0].ReportId);
							}
						}
					}				
				}
				System.Threading.Thread.CurrentThread.Join(15000);
			}
			return false;
		}

		//--------------------------------------------------------
		private static MarketplaceWebService.Model.GetReportRequest GetAmazonGetReportRequest(AmazonMWCPropEntity ent, string  ReportId) {
			MarketplaceWebService.Model.GetReportRequest req = new MarketplaceWebService.Model.GetReportRequest();
			req.Merchant = ent.MerchantId;
			req.ReportId = ReportId;
			return req;
		}

		//-----------------------------------------------------
		private static bool InvokeGetReportRequest( AmazonMWCPropEntity ent, string ReportType,string  ReportId) {
			MarketplaceWebService.MarketplaceWebServiceClient client = GetAmazonService(ent);
			if (client == null) return false;
			int loopc = 0;
			// Makes up to 33 attempts with no pause between them. Each attempt recreates the
			// report file with FileMode.Create, which truncates any earlier partial download.
			while (loopc++ < 33) {			
				MarketplaceWebService.Model.GetReportRequest request = GetAmazonGetReportRequest( ent, ReportId);
				if (request != null) {
					string FReportUrl = ReportFile( ReportType, ent.MarketPlaceId);
					string FReportIdUrl = _ReportIdFile( ReportType, ent.MerchantId);
					string FRequestIdUrl = _RequestIdFile( ReportType, ent.MerchantId);
					
					try {
						request.Report = new System.IO.FileStream(FReportUrl,System.IO.FileMode.Create);
							using (System.IO.Stream sw = request.Report ) {
								MarketplaceWebService.Model.GetReportResponse response = client.GetReport(request );
								// The response is checked only after the stream is closed. On
								// success both id files are removed, so the next call starts a new
								// request.
								request.Report.Close();
								if (response.IsSetGetReportResult()) {
									if (System.IO.File.Exists(FRequestIdUrl)) System.IO.File.Delete(FRequestIdUrl);
									if (System.IO.File.Exists(FReportIdUrl)) System.IO.File.Delete(FReportIdUrl);
									return true;
								}

							}
					} catch (Exception fff) {
						// A failure here, including one from the service call, ends the attempts
						// at once rather than retrying.
						Message = "Couldn't save report to file: " + FReportUrl + " " + fff.Message;
						return false;
					}
				}
			}
			return false;
		}
	}
}
