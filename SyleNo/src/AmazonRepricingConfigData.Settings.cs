using DTOData;
using DalveDor;
using System;

namespace SyleNo
{
    /// <summary>
    /// Repricing settings: the backing fields of the whole class and the
    /// properties that the repricing panel binds, reads and writes.
    /// </summary>
    public partial class AmazonRepricingConfigData : DTOEntity
    {
        private int asinsku;
        private bool nonzeroqnt;
        private Decimal? quantity;
        private SolrovexERPDataSource erpsource;
        private bool fba;
        private string table = "";
        private string asinskufield = "";
        private string pricefield = "";
        private string costpricefield = "";
        private string minpricefield = "";
        private string filter = "";
        private string filterxml = "";
        private string filterdescr = "";
        private string join = "";
        private string where = "";
        private string priceexpression = "";
        private string marginexpression = "";
        private string finalpriceexpression = "";

        /// <summary>
        /// ERP source handed on by SolrovexEntity.ERPSourcePropertiesChanged; not written to the file.
        /// </summary>
        public SolrovexERPDataSource ERPSource
        {
            get { return erpsource; }
            set { erpsource = value; NotifyPropertyChanged("ERPSource"); }
        }
        public bool FBA
        {
            get { return fba; }
            set { fba = value; NotifyPropertyChanged("FBA"); }
        }
        /// <summary>
        /// Table (database source) or file (flat source) of the ERP products.
        /// </summary>
        public string Table
        {
            get { return table; }
            set { table = value; NotifyPropertyChanged("Table"); }
        }
        public string AsinSkuField
        {
            get { return asinskufield; }
            set { asinskufield = value; NotifyPropertyChanged("AsinSkuField"); }
        }
        public string PriceField
        {
            get { return pricefield; }
            set { pricefield = value; NotifyPropertyChanged("PriceField"); }
        }
        public string CostPriceField
        {
            get { return costpricefield; }
            set { costpricefield = value; NotifyPropertyChanged("CostPriceField"); }
        }
        public string MinPriceField
        {
            get { return minpricefield; }
            set { minpricefield = value; NotifyPropertyChanged("MinPriceField"); }
        }
        /// <summary>
        /// Default filter: its where text, its XML form and its description.
        /// </summary>
        public string Filter
        {
            get { return filter; }
            set { filter = value; NotifyPropertyChanged("Filter"); }
        }
        public string FilterXML
        {
            get { return filterxml; }
            set { filterxml = value; NotifyPropertyChanged("FilterXML"); }
        }
        public string FilterDescr
        {
            get { return filterdescr; }
            set { filterdescr = value; NotifyPropertyChanged("FilterDescr"); }
        }
        public string Join
        {
            get { return join; }
            set { join = value; NotifyPropertyChanged("Join"); }
        }
        public string Where
        {
            get { return where; }
            set { where = value; NotifyPropertyChanged("Where"); }
        }
        /// <summary>
        /// DOES expressions for the new price, the margin and the final price.
        /// </summary>
        public string PriceExpression
        {
            get { return priceexpression; }
            set { priceexpression = value; NotifyPropertyChanged("PriceExpression"); }
        }
        public string MarginExpression
        {
            get { return marginexpression; }
            set { marginexpression = value; NotifyPropertyChanged("MarginExpression"); }
        }
        public string FinalPriceExpression
        {
            get { return finalpriceexpression; }
            set { finalpriceexpression = value; NotifyPropertyChanged("FinalPriceExpression"); }
        }
    }
}
