using DTOData;
using System.IO.IsolatedStorage;

namespace DalveDor {
    /// <summary>
    /// ERP source.
    /// </summary>
    public class SolrovexERPDataSource {
        #region Public Fields
        #endregion Public Fields
        #region Constructors 
        #endregion Constructors
        #region Public Properties
        /// <summary>
        /// DataSourceType: 'flat', 'database'.
        /// </summary>
        public string SourceType { get; set; }
        /// <summary>
        /// Only relevant when DataSourceType is flat.
        /// </summary>
        public string InputFolder { get; set; }
        /// <summary>
        /// Only relevant when DataSourceType is flat.
        /// </summary>
        public string OutputFolder { get; set; }
        /// <summary>
        /// Only relevant when DataSourceType is database.
        /// DatabaseType: 'mssql', 'oracle', 'mysql', 'msaccess', 'firebird'
        /// </summary>
        public string DatabaseType { get; set; }
        /// <summary>
        /// Only relevant when DataSourceType is database.
        /// ConnnectionString in connect type format
        /// </summary>
        public string ConnString { get; set; }
        /// <summary>
        /// Used to store ref to where to record data errors.
        /// </summary>
        public string LogRec { get; set; }
        #endregion Public Properties
        #region Public Handlers 
        #endregion public Handlers
        #region Protected Handlers 
        #endregion Protected Handlers
        #region Private Handlers
        #endregion Private Handlers
        #region Private Properties 
        #endregion Private Properties
        #region Private Methods
        #endregion Private Methods
    }
}
