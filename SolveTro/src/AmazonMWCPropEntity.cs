/*
 * Holds Amazon marketplace credentials and a region, raising a change notification whenever a
 * property is set. The region lives in one string field and is exposed two ways: as text through
 * Country and as a numeric code through iCountry, so setting either raises notifications for both.
 * On serialization to XML, the MarketPlaceId, MerchantId, AccessKey and SecretKey attributes are
 * passed through DTOSys.dto.AI.Encode. On load, the base class fills the properties first, and
 * then the same four values are passed through Decode.
 */
using System.Xml.Linq;
using DTOData;
using DTOSys;

namespace SolveTro
{
    public class AmazonMWCPropEntity : DTOEntity
    {
        public string marketplaceid = "";
        public string merchantid = "";
        public string accesskey = "";
        public string secretkey = "";
        public string serviceurl = "";
        /// <summary>
        /// Defaults to "US", so a new instance reads iCountry as 1.
        /// </summary>
        public string country = "US";
        public string MarketPlaceId
        {
            set { marketplaceid = value;NotifyPropertyChanged("MarketPlaceId"); }
            get { return marketplaceid; }
        }
        public string MerchantId
        {
            set { merchantid = value;NotifyPropertyChanged("MerchantId"); }
            get { return merchantid; }
        }
        public string AccessKey
        {
            set { accesskey = value;NotifyPropertyChanged("AccessKey"); }
            get { return accesskey; }
        }
        public string SecretKey
        {
            set { secretkey = value;NotifyPropertyChanged("SecretKey"); }
            get { return secretkey; }
        }
        public string ServiceUrl
        {
            set { serviceurl = value;NotifyPropertyChanged("ServiceUrl"); }
            get { return serviceurl; }
        }
        public string Country
        {
            // Also raises iCountry, because that property is computed from this same field.
            set { 
                    country = value;
                    NotifyPropertyChanged("Country");
                    NotifyPropertyChanged("iCountry");    
                }
            get { 
                    return country; 
                }
        }
        public int iCountry
        {
            set 
            {
                    // Writes the field directly rather than through Country, so it raises both
                    // notifications itself; any code outside 1–8, such as 0 or 9, stores "other".
                    switch (value)
                    {
                        case 1:
                            country = "US";
                            break;
                        case 2:
                            country = "UK";
                            break;
                        case 3:
                            country = "GERMANY";
                            break;
                        case 4:
                            country = "FRANCE";
                            break;
                        case 5:
                            country = "JAPAN";
                            break;
                        case 6:
                            country = "CHINA";
                            break;
                        case 7:
                            country = "CANADA";
                            break;
                        case 8:
                            country = "ITALY";
                            break;
                        default:
                            country = "other";
                            break;
                    }
                    NotifyPropertyChanged("Country");
                    NotifyPropertyChanged("iCountry");    
            }
            get 
            {
                // Reverses the setter's mapping, ignoring case and spaces, so "germany " gives 3;
                // any unlisted name, including "other", gives 9, so setting 0 and reading back
                // yields 9.
                switch (country.Trim().ToUpper())
                {
                    case "US":
                        return 1;
                    case "UK":
                        return 2;
                    case "GERMANY":
                        return 3;
                    case "FRANCE":
                        return 4;
                    case "JAPAN":
                        return 5;
                    case "CHINA":
                        return 6;
                    case "CANADA":
                        return 7;
                    case "ITALY":
                        return 8;
                    default:
                        return 9; 
                }
            }
        }
        public override XElement ToXElement()
        {
            XElement xe = base.ToXElement();

            // Passes a null from the base straight back, so callers must handle null.
            if (xe == null) return null;

            // 加密部分
            XAttribute xa = xe.Attribute("MarketPlaceId");

            // Each of the four attributes is replaced only if it is present; ServiceUrl and
            // Country stay as the base wrote them.
            if (xa != null)
                xe.SetAttributeValue("MarketPlaceId", DTOSys.dto.AI.Encode(xa.Value));

            xa = xe.Attribute("MerchantId");

            if (xa != null)
                xe.SetAttributeValue("MerchantId", DTOSys.dto.AI.Encode(xa.Value));

            xa = xe.Attribute("AccessKey");

            if (xa != null)
                xe.SetAttributeValue("AccessKey", DTOSys.dto.AI.Encode(xa.Value));

            xa = xe.Attribute("SecretKey");

            if (xa != null)
                xe.SetAttributeValue("SecretKey", DTOSys.dto.AI.Encode(xa.Value));

            return xe;


        }
        public override void FromXElement(XElement XEl)
        {
            // Must run first, because it fills the properties from XEl and the Decode steps below
            // work on those values.
            base.FromXElement(XEl);

            // 解密部分
            if (!string.IsNullOrEmpty(MarketPlaceId))
                MarketPlaceId = DTOSys.dto.AI.Decode(MarketPlaceId);

            if (!string.IsNullOrEmpty(MerchantId))
                MerchantId = DTOSys.dto.AI.Decode(MerchantId);

            if (!string.IsNullOrEmpty(AccessKey))
                AccessKey = DTOSys.dto.AI.Decode(AccessKey);

            if (!string.IsNullOrEmpty(SecretKey))
                SecretKey = DTOSys.dto.AI.Decode(SecretKey);
        }
    }
}
