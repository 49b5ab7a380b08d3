// STAND-IN of the Amazon MWS client's model classes (the service is gone and no package serves
// the client). Only the members SyriRex calls; MarketplaceWebServiceClient fills the responses.
using System;
using System.Collections.Generic;
using System.IO;

namespace MarketplaceWebService.Model
{
	public class IdList
	{
		public List<string> Id { get; set; } = new List<string>();
	}

	//-------------------------------------
	public class RequestReportRequest
	{
		public string Merchant { get; set; }
		public IdList MarketplaceIdList { get; set; }
		public string ReportType { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
	}

	public class ReportRequestInfo
	{
		public string ReportRequestId { get; set; }
		public string GeneratedReportId { get; set; }
	}

	public class RequestReportResult
	{
		public ReportRequestInfo ReportRequestInfo { get; set; }
	}

	public class RequestReportResponse
	{
		public RequestReportResult RequestReportResult { get; set; }
		public bool IsSetRequestReportResult() { return RequestReportResult != null; }
	}

	//-------------------------------------
	public class GetReportListRequest
	{
		public string Merchant { get; set; }
		public IdList ReportRequestIdList { get; set; }
	}

	public class ReportInfo
	{
		public string ReportId { get; set; }
	}

	public class GetReportListResult
	{
		public List<ReportInfo> ReportInfo { get; set; } = new List<ReportInfo>();
	}

	public class GetReportListResponse
	{
		public GetReportListResult GetReportListResult { get; set; }
		public bool IsSetGetReportListResult() { return GetReportListResult != null; }
	}

	//-------------------------------------
	public class GetReportRequest
	{
		public string Merchant { get; set; }
		public string ReportId { get; set; }
		public Stream Report { get; set; }
	}

	public class GetReportResponse
	{
		private bool result;
		internal void SetGetReportResult() { result = true; }
		public bool IsSetGetReportResult() { return result; }
	}
}
