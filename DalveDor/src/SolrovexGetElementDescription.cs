using System;
using System.ComponentModel;
using DTOData;

namespace DalveDor {
    /// <summary>
    /// A Get Element Description with default values.
    /// </summary>
    public class SolrovexGetElementDescription {
        #region Public Fields 
        #endregion Public Fields
        #region Constructors 
        #endregion Constructors
        #region Public Properties
        public string Key { get; set; }
        public string Description { get; set; }
        public string TypeName { get; set; }
        public bool IsType { get; set; }
        public bool IsEssential { get; set; }
        #endregion Public Properties
        #region Public Handlers 
        /// <summary>
        /// Give a blank value for a variant given the description.
        /// If description is type variant, null will be returned.
        /// In such a case when doing a get the invoker will 
        /// need to scan all possible variants (the description will document
        /// all possible variants - some examples below):
        /// Pricing, Sales Order or BOM.
        /// </summary>
        public object GetBlank() {
            // Type variants have no single blank value; the caller must scan the variants the
            // Description lists.
            if (IsType) {
                return null;
            } else {
                // A missing TypeName is treated as a string.
                if(TypeName == null) {
                    return "";
                }
                // Matching ignores case and outer spaces, so " DateTime " counts as "datetime".
                // Unknown names give null, the same as a type variant.
                switch(TypeName.Trim().ToLower()) {
                    case  "string": {
                            return "";
                        }
                    case "datetime": {
                            return DateTime.MinValue;
                        }
                    case "int": {
                            return 0;
                        }
                    case "boolean": {
                            return false;
                        }
                    // The decimal-like names all give a decimal zero boxed as decimal, not int, so
                    // callers can cast it straight to decimal.
                    case "decimal":
                    case "numeric": {
                            return (decimal)0;
                        }
                    case "currency": {
                            return (decimal)0;
                        }
                    default: {
                            return null;
                        }
                }

            }
        }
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
