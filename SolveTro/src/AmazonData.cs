/*
 * Maps a country name to its Amazon MWS service endpoint and returns the caller's fallback for any
 * name it does not know.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Xml.XPath;
using DTOData;
using DTOSys;

namespace SolveTro
{
    public static class AmazonData
    {
        public static string AmazonGetServiceURL(string Country, string Another)
        {
            // Matching ignores case and surrounding spaces, so " us " gives the US endpoint; a
            // null Country throws before any case is tried.
            switch (Country.Trim().ToUpper())
            {
                case "US":
                    return "https://mws.amazonservices.com";
                case "UK":
                    return "https://mws.amazonservices.co.uk";
                case "CHINA":
                    return "https://mws.amazonservices.com.cn";
                case "JAPAN":
                    return "https://mws.amazonservices.jp";
                case "GERMANY":
                    return "https://mws.amazonservices.de";
                case "FRANCE":
                    return "https://mws.amazonservices.fr";
                case "ITALY":
                    return "https://mws.amazonservices.it";
                case "CANADA":
                    return "https://mws.amazonservices.ca";                    
            }
            // Reached for any unlisted name, including the "other" that
            // AmazonMWCPropEntity.iCountry stores for unknown codes.
            return Another;
        }
    }
}
