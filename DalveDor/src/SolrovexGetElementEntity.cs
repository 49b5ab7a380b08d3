/*
 * Describes a Get Element as a key and a type flag plus an optional list of marketplace-to-ERP
 * text pairs. Both classes take their XML form from DTOEntity. The element class extends that form
 * by appending a "translations" child that holds one renamed "translation" element per pair.
 * FromXElement reverses this and rebuilds a fresh list. IsEmpty reports whether any pairs exist,
 * and the list class uses it to decide which elements to write.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using DTOData;

namespace DalveDor {
    /// <summary>
    /// One marketplace to ERP translation of a Get Element.
    /// </summary>
    public class SolrovexTranslation: DTOEntity {
        #region Public Fields
        /// <summary>
        /// Both sides start as empty strings, so a new pair never holds null text.
        /// </summary>
        private string _marketplace = "";
        private string _erp = "";
        #endregion Public Fields
        #region Constructors 
        #endregion Constructors
        #region Public Properties
        public string marketplace { get { return _marketplace; } set { _marketplace = value; NotifyPropertyChanged("marketplace"); } }
        public string erp { get { return _erp; } set { _erp = value; NotifyPropertyChanged("erp"); } }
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
    /// <summary>
    /// One element in a Get Element list.
    /// </summary>
    public class SolrovexGetElementEntity : DTOEntity {
        #region Public Fields 
        public string key = "";
        public bool istype = false;
        /// <summary>
        /// Starts as null rather than an empty collection, and IsEmpty treats null and a zero count
        /// alike.
        /// </summary>
        ObservableCollection<SolrovexTranslation> translation = null;
        #endregion Public Fields
        #region Constructors 
        #endregion Constructors
        #region Public Properties
        public string Key {
            get { return key; }
            set { key = value; NotifyPropertyChanged("Key"); }
        }
        public bool IsType {
            get { return istype; }
            set { istype = value; NotifyPropertyChanged("IsType"); }
        }
        public ObservableCollection<SolrovexTranslation> Translation {
            get { return translation; }
            set { translation = value; NotifyPropertyChanged("Translation"); }
        }
        public override XElement ToXElement () {
            // A null from the base means nothing is written, so the translations are dropped as
            // well.
            XElement XEl = base.ToXElement();
            if(XEl == null) {
                return null;
            }
            // A null or empty list adds no "translations" element at all.
            if((Translation != null)&&(Translation.Count > 0)) {
                XElement trel = new XElement("translations");
                foreach (SolrovexTranslation trl in Translation) {
                    XElement el = trl.ToXElement();
                    if(el != null) {
                        // Each child is renamed so that every entry is written under one tag. The
                        // reader, however, accepts any child name.
                        el.Name = "translation";
                        trel.Add(el);
                    }
                }
                // If every pair serialized to null, no empty "translations" element is added.
                if(trel.Elements().Count() > 0) {
                    XEl.Add(trel);
                }
            }
            return XEl;
        }
        public override void FromXElement(XElement XEl) {
            // The base reads the entity's own values first, and the translation list is then
            // rebuilt separately.
            base.FromXElement(XEl);
            if(Translation != null) {
                // The old collection is emptied before it is dropped, so anything still bound to
                // it sees it cleared.
                Translation.Clear();
                Translation = null;
            }
            XElement tel = XEl.Element("translations");
            // Without a "translations" child the list stays null, and IsEmpty then returns true.
            if (tel != null) {
                Translation = new ObservableCollection<SolrovexTranslation>();
                foreach(XElement tsel in tel.Elements()) {
                    SolrovexTranslation tr = new SolrovexTranslation();
                    tr.FromXElement(tsel);
                    Translation.Add(tr);
                }
            }
        }
        /// <summary>
        /// Empties the current collection, then sets it to null, returning the list to the state of
        /// a new element.
        /// </summary>
        public override void Clear() {
            if(Translation != null) {
                Translation.Clear();
            }
            Translation = null;
        }
        /// <summary>
        /// SolrovexGetElementsEntity.ToXElement leaves out elements for which this is true, so an
        /// element with only a key and type flag is not written.
        /// </summary>
        public bool IsEmpty() {
            return ((Translation == null) || (Translation.Count == 0));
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
}
