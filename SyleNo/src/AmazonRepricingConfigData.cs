/*
 * Holds repricing settings as a DTOEntity, raising NotifyPropertyChanged with the property's name
 * when NonZeroQnt or Quantity is set; the constructor starts AsinSku at 1 and NonZeroQnt at true.
 */
using DTOData;
using System;

namespace SyleNo
{
    public partial class AmazonRepricingConfigData : DTOEntity
    {
        public int AsinSku
        {
            get { return asinsku; }
            // Unlike the other setters, this one raises no change notification, so listeners are
            // not told when AsinSku changes.
            set  {  asinsku = value;}
           
        }
        public bool NonZeroQnt
        {
            get { return nonzeroqnt; }
            set
            {
                nonzeroqnt = value; NotifyPropertyChanged("NonZeroQnt");
            }
        }
        public Decimal? Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value; NotifyPropertyChanged("Quantity");
            }

        }

        public AmazonRepricingConfigData()
        {
            asinsku = 1;
            nonzeroqnt = true;

        }
    }
}
