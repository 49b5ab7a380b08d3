/*
 * Extends SolrovexEntity with Amazon settings held in an AmazonMWCPropEntity that is created up
 * front, so AmazonMWC is non-null until it is replaced.
 */
using DTOSys;
using DalveDor;
using DTOData;

namespace SolveTro
{
   public class SolrovexAmazonEntity:SolrovexEntity
    {
        AmazonMWCPropEntity amazonmwc = new AmazonMWCPropEntity();
        public AmazonMWCPropEntity AmazonMWC
        {
            set { amazonmwc = value; NotifyPropertyChanged("AmazonMWC"); }
            get { return amazonmwc; }
        }
    }
}
