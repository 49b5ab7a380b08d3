/*
 * Holds one shared Does reference in a public static field, so all code in the program reads and
 * replaces the same instance.
 */
using DTOData;
using DOES;
using System.IO.IsolatedStorage;


using System.Runtime;

namespace DalveDor {
    /// <summary>
    /// Common Dalvedor entities.
    /// </summary>
    public static class MPData {
        #region Public Fields 
        /// <summary>
        /// Starts as null until a caller assigns it, because neither this declaration nor the empty
        /// static constructor sets it.
        /// </summary>
        public static Does does;
        #endregion Public Fields
        #region Constructors 
        static MPData() {
        }
        #endregion Constructors
        #region Public Properties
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
