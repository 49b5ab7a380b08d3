using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using DTOData;

namespace DalveDor {
    /// <summary>
    /// A column in the mapping for a Get command.
    /// </summary>
    public class SolrovexGetMappingColumnEntity : DTOEntity {
        #region Public Fields
        private string expression = "";
        private string columnname = "";
        /// <summary>
        /// Has no field initialiser and starts at 0.
        /// </summary>
        private int columnno;
        #endregion Public Fields
        #region Constructors 
        #endregion Constructors
        #region Public Properties
        public int ColumnNo { 
            get { return columnno; } 
            set { columnno = value; NotifyPropertyChanged("ColumnNo"); } 
        }
        public string Expression {
            get { return expression; }
            set { expression = value;  NotifyPropertyChanged("Expression"); }
        }
        public string ColumnName {
            get { return columnname; }
            set { columnname = value; NotifyPropertyChanged("ColumnName"); }
        }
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
    public class SolrovexGetMappingEntity : DTOEntity {
        #region Public Fields
        private ObservableCollection<SolrovexGetMappingColumnEntity> mappinglist = new ObservableCollection<SolrovexGetMappingColumnEntity>();
        private string table = "";
        private string key = "";
        private string pkey = "";
        /// <summary>
        /// Defaults to 3, case sensitive, so keys are taken literally unless changed.
        /// </summary>
        private int keytype = 3;
        private string join = "";
        private string where = "";
        private SolrovexGetElementsEntity respelements;
        #endregion Public Fields
        #region Constructors 
        #endregion Constructors
        #region Public Properties
        public ObservableCollection<SolrovexGetMappingColumnEntity> MappingList {
            get { return mappinglist; }
            set { mappinglist = value; NotifyPropertyChanged("MappingList"); }
        }
        public string Table {
            get { return table; }
            set { table = value; NotifyPropertyChanged("Table"); }
        }
        /// <summary>
        /// Key must be the key inside the table - used for update and select.
        /// </summary>
        public string Key {
            get { return key; }
            set { key = value; NotifyPropertyChanged("Key"); }
        }
        /// <summary>
        /// PKey may optionally contain the key column in the command table - used for insert
        /// Leave it as "" if there is no corresponding value in the command table - PKey could be a 'number' value 
        /// </summary>
        public string PKey {
            get { return pkey; }
            set { pkey = value; NotifyPropertyChanged("PKey"); }
        }
        /// <summary>
        /// KeyType supported: 
        /// 0x0001: (1) - SKU type - values that can be treated as strings with upper letter conversion and space compacting when being populated.
        /// 0x0002: (2) - Lower case SKU Type
        /// 0x0003: (3) - Case sensitive type. Value is picked literally from the incoming feed data.
        /// </summary>
        public int KeyType {
            get { return keytype; }
            set { keytype = value; NotifyPropertyChanged("KeyType"); }
        }
        /// <summary>
        /// Used for Get operation to determine if going outside the WHERE AND | OR combination.
        /// </summary>
        public string Join {
            get { return join; }
            set { join = value; NotifyPropertyChanged("Join"); }
        }
        /// <summary>
        /// Provides, where the AND | OR parameters lack..
        /// </summary>
        public string Where {
            get { return where; }
            set { where = value; NotifyPropertyChanged("Where"); }
        }
        public SolrovexGetElementsEntity RespElements {
            get { return respelements; }
            set { respelements = value; NotifyPropertyChanged("RespElements"); }
        }
        #endregion Public Properties
        #region Public Handlers 
        /// <summary>
        /// Order of output is mapping then respelements, and a mapping node is written only when at
        /// least one column exists. Empty response elements save no respelements node, since the
        /// list's serialiser then adds no child nodes.
        /// </summary>
        public override XElement ToXElement () {
            XElement XEl = base.ToXElement();
            if(XEl == null) {
                return null;
            }
            if(MappingList != null) {
                if(MappingList.Count > 0) {
                    XElement mapel = new XElement("mapping");
                    foreach(SolrovexGetMappingColumnEntity map in MappingList) {
                        XElement el = map.ToXElement();
                        if(el != null) {
                            el.Name = "column";
                            mapel.Add(el);
                        }
                    }
                    XEl.Add(mapel);
                }
            }
            if(respelements != null) {
                XElement el = respelements.ToXElement();
                if(el != null) {
                    // The nested list is renamed so FromXElement finds it under "respelements".
                    el.Name = "respelements";
                    XEl.Add(el);
                }
            }
            return XEl;
        }
        /// <summary>
        /// Clears old state before the base load so values from an earlier mapping never survive.
        /// MappingList must not be null here, since Clear is called on it directly.
        /// </summary>
        public override void FromXElement(XElement XEl) {
            this.MappingList.Clear();

            if (respelements != null) {
                respelements.Clear();
            }
            // Set through the field, so no change is raised when a load holds no respelements, and
            // bound views may keep showing the old object.
            respelements = null;

            base.FromXElement(XEl);
            // A new collection is raised so bindings follow it; columns keep the order they have
            // in the XML.
            this.MappingList = new ObservableCollection<SolrovexGetMappingColumnEntity>();
            XElement mapel = XEl.Element("mapping");
            if (mapel != null) {
                foreach (XElement el in mapel.Elements()) {
                    SolrovexGetMappingColumnEntity map = new SolrovexGetMappingColumnEntity();
                    map.FromXElement(el);
                    this.MappingList.Add(map);
                }
            }
            XElement respel = XEl.Element("respelements");
            if(respel != null) {
                SolrovexGetElementsEntity el = new SolrovexGetElementsEntity();
                el.FromXElement(respel);
                this.RespElements = el;
            }
        }
        /// <summary>
        /// Clears the columns before base.Clear and swaps in a new list; RespElements is not reset
        /// here.
        /// </summary>
        public override void Clear() {
            this.MappingList.Clear();
            base.Clear();
            this.MappingList = new ObservableCollection<SolrovexGetMappingColumnEntity>();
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
