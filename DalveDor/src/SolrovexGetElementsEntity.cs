/*
 * Holds an ordered list of Get Element entities and adds it to the DTOEntity XML form. On writing,
 * the list goes inside an "elements" child with one renamed "element" per entry. Entries with no
 * translations are left out. Reading and clearing both replace the list with a new collection
 * after emptying the old one.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using DTOData;

namespace DalveDor {
    /// <summary>
    /// A Get Element list.
    /// </summary>
    public class SolrovexGetElementsEntity : DTOEntity {
        #region Public Fields
        /// <summary>
        /// Starts as an empty collection. Elements must not be null when ToXElement runs, because
        /// it reads Count directly.
        /// </summary>
        private ObservableCollection<SolrovexGetElementEntity> elements = new ObservableCollection<SolrovexGetElementEntity>();
        #endregion Public Fields
        #region Constructors 
        #endregion Constructors
        #region Public Properties
        public ObservableCollection<SolrovexGetElementEntity> Elements {
            get { return elements; }
            set { elements = value; NotifyPropertyChanged("Elements"); }
        }
        #endregion Public Properties
        #region Public Handlers 
        public override XElement ToXElement() {
            XElement XEl = base.ToXElement();
            if (XEl == null) {
                return null;
            }
            if (elements.Count > 0) {
                XElement mapel = new XElement("elements");
                foreach (SolrovexGetElementEntity map in elements) {
                    // For example, a list of three where one element has no translations writes
                    // two "element" children.
                    if(!(map.IsEmpty())) {
                        XElement el = map.ToXElement();
                        el.Name = "element";
                        mapel.Add(el);
                    }
                }
                // If every entry was skipped, no empty "elements" child is added.
                if (mapel.Elements().Count() > 0) {
                    XEl.Add(mapel);
                }
            }
            return XEl;
        }
        public override void FromXElement(XElement XEl) {
            base.FromXElement(XEl);
            // The old collection is emptied before replacement so that bound listeners see it
            // cleared.
            elements.Clear();
            Elements = new ObservableCollection<SolrovexGetElementEntity>();
            XElement mapel = XEl.Element("elements");
            if (mapel != null) {
                foreach (XElement el in mapel.Elements()) {
                    SolrovexGetElementEntity map = new SolrovexGetElementEntity();
                    map.FromXElement(el);
                    Elements.Add(map);
                }
            }
        }
        public override void Clear() {
            // The base resets the entity's own values before the list is emptied and replaced.
            base.Clear();
            if (elements != null) {
                elements.Clear();
            }
            Elements = new ObservableCollection<SolrovexGetElementEntity>();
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
