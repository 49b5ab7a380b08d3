/*
 * Keeps the ERP source settings as text, each with change notifications, and adds integer views of
 * the source type and database type that read and write the same fields.
 * ERPSourcePropertiesChanged then walks this entity with reflection. For each public property
 * typed as SolrovexERPDataSource it builds a new data source from the current settings and assigns
 * it. It also follows every property typed as DTOEntity down into child entities and does the same
 * there.
 */
using System;
using System.Reflection;
using DTOData;


namespace DalveDor {
    /// <summary>
    /// Generic Solrovex entity. Used for generic settings (e.g. settings).
    /// </summary>
    public class SolrovexEntity : DTOEntity {
        #region Public Fields
        /// <summary>
        /// Stored in text form, and iERPSourceType is derived from it.
        /// </summary>
        public string erpsourcetype = "flat";
        public string erpinputdir = "";
        public string erpflatcoldelim = ",";
        public string erpdatatype = "mssql";
        public string erpconnstring = "";

        /// <summary>
        /// Backs ErrorsJournal, which becomes LogRec on every data source that
        /// ERPSourcePropertiesChanged builds.
        /// </summary>
        private string errorjournal = "";

        #endregion Public Fields
        #region Constructors 
        #endregion Constructors
        #region Public Properties
        public string ERPSourceType {
            get { return erpsourcetype; }
            // Both names are raised because iERPSourceType is computed from the same field, so an
            // integer view would otherwise keep its old value.
            set { erpsourcetype = value; NotifyPropertyChanged("ERPSourceType"); NotifyPropertyChanged("iERPSourceType"); }
        }
        public int iERPSourceType {
            get {
                // The match is case-sensitive: "database" gives 2, while "flat", "Database" or
                // null all give 1.
                switch (erpsourcetype) {
                    case "database":
                        return 2;
                    default:
                        return 1;
                }
            }
            set {
                // Any value other than 2 stores "flat", so setting 7 and reading back gives 1.
                switch (value) {
                    case 2:
                        erpsourcetype = "database";
                        break;
                    default:
                        erpsourcetype = "flat";
                        break;
                }
                NotifyPropertyChanged("ERPSourceType");
                NotifyPropertyChanged("iERPSourceType");
            }
        }
        public string ERPInputDir {
            get { return erpinputdir; }
            set { erpinputdir = value; NotifyPropertyChanged("ERPInputDir"); }
        }
        public string ERPFlatColDelim {
            get { return erpflatcoldelim; }
            set { erpflatcoldelim = value; NotifyPropertyChanged("ERPFlatColDelim"); }
        }
        public string ERPDataType {
            get { return erpdatatype; }
            set { erpdatatype = value; NotifyPropertyChanged("ERPDataType"); NotifyPropertyChanged("iERPDataType"); }
        }
        public int iERPDataType {
            get {
                // mssql maps to 1, oracle to 2, mysql to 3, msaccess to 4 and firebird to 5. An
                // unknown text such as "postgres" reads as 1 while the field still keeps that
                // text.
                switch(erpdatatype) {
                    case "oracle":
                        return 2;
                    case "mysql":
                        return 3;
                    case "msaccess":
                        return 4;
                    case "firebird":
                        return 5;
                    default:
                        return 1;
                }
            }
            set {
                switch (value) {
                    case 2:
                        erpdatatype = "oracle";
                        break;
                    case 3:
                        erpdatatype = "mysql";
                        break;
                    case 4:
                        erpdatatype = "msaccess";
                        break;
                    case 5:
                        erpdatatype = "firebird";
                        break;
                    default:
                        // Out-of-range numbers such as 0 or 6 store "mssql".
                        erpdatatype = "mssql";
                        break;
                }
                NotifyPropertyChanged("ERPDataType");
                NotifyPropertyChanged("iERPDataType");
            }
        }
        public string ERPConnString {
            get { return erpconnstring; }
            set { erpconnstring = value; NotifyPropertyChanged("ERPConnString"); }
        }
        // Logs
        public string ErrorsJournal {
            get { return errorjournal; }
            set { errorjournal = value; NotifyPropertyChanged("ErrorsJournal"); }
        }
        #endregion Public Properties
        #region Public Handlers
        #region ERP source properties changed
        /// <summary>
        /// Copies the current ERP settings into every SolrovexERPDataSource property found on this
        /// entity and, through DTOEntity properties, on the entities below it.
        /// </summary>
        public void ERPSourcePropertiesChanged() {
            // Starting at this entity lets its own data source properties be filled before its
            // children are visited.
            _erpsourcepropertieschanged(this);
        }
        private void _erpsourcepropertieschanged(DTOEntity ent) {
            // A child entity not yet assigned has nothing to hand on.
            if (ent == null) {
                return;
            }
            // Only public properties are visited, so non-public data source properties are left
            // unchanged.
            PropertyInfo[] pro = ent.GetType().GetProperties();
            foreach (PropertyInfo pr in pro) {
                if (pr.PropertyType.Equals(typeof(SolrovexERPDataSource)) || pr.PropertyType.IsSubclassOf(typeof(SolrovexERPDataSource))) {
                    // Recognized interface - set it!
                    SolrovexERPDataSource tmpinterface = new SolrovexERPDataSource();
                    tmpinterface.SourceType = ERPSourceType;
                    tmpinterface.ConnString = ERPConnString;
                    tmpinterface.DatabaseType = ERPDataType;
                    tmpinterface.InputFolder = ERPInputDir;
                    tmpinterface.LogRec = ErrorsJournal;

                    // A matched property must have a public setter, because reflection's SetValue
                    // throws on a read-only property.
                    pr.SetValue(ent, tmpinterface);
                    // Raised here so listeners are told even if the property's own setter raises
                    // nothing.
                    ent.NotifyPropertyChanged(pr.Name);
                } else if (pr.PropertyType.Equals(typeof(DTOEntity)) || pr.PropertyType.IsSubclassOf(typeof(DTOEntity))) {
                    // Recurses into the child's value, and a null child stops at the check above.
                    _erpsourcepropertieschanged((DTOEntity)(pr.GetValue(ent)));
                }
            }
        }
        #endregion ERP source properties changed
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
