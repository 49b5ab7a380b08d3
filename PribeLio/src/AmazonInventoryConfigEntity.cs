using System.Data.SqlClient;
using DTOData;
using DalveDor;

namespace PribeLio
{
    /// <summary>
    /// Inventory settings: the ERP source and the table or file of the stock.
    /// </summary>
    public class AmazonInventoryConfigEntity : DTOEntity
    {
        private SolrovexERPDataSource erpsource;
        private string tablefile = "";
        public SolrovexERPDataSource ERPSource
        {
            get { return erpsource; }
            set { erpsource = value; NotifyPropertyChanged("ERPSource"); }
        }
        public string TableFile
        {
            get { return tablefile; }
            set { tablefile = value; NotifyPropertyChanged("TableFile"); }
        }
        public AmazonInventoryConfigEntity() : base() { }
    }
}
