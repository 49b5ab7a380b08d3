// STAND-IN of the Amazon MWS client's configuration (the service is gone and no package serves
// the client). Only the members SyriRex calls. ServiceURL names the local folder that stands in
// for the seller account: a path or a file:// URL.
namespace MarketplaceWebService
{
	public class MarketplaceWebServiceConfig
	{
		public string ServiceURL { get; set; }

		// A local folder reads no header.
		public void SetUserAgentHeader(string applicationName, string applicationVersion, string programmingLanguage) {
		}
	}
}
