/*
 * Holds a DataTable together with a free-form SourceType string.
 */
using System.Data;

namespace DTOData
{
    public class TableSourceTypeAndStructure
    {
        public DataTable Source { get; set; }
        public string SourceType { get; set; }
    }
}
