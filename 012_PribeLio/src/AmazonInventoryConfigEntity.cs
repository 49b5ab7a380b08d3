using System.Data.SqlClient;
using DTOData;
using DalveDor;

namespace PribeLio
{
    /// <summary>
    /// Declares no members of its own; all state comes from DTOEntity.
    /// </summary>
    public class AmazonInventoryConfigEntity : DTOEntity
    {
        public AmazonInventoryConfigEntity() : base() { }
    }
}
