/*
 * Converts an entity's public properties to and from an XElement by reflection, clears them and
 * raises change notifications. Writing makes an element named after the runtime type: simple
 * values become attributes and nested entities become child elements named after their property.
 * Reading walks the same properties, parses attribute text back by property type and fills nested
 * entities in place. DoNotSave names properties that both directions skip. Each property
 * notification calls SetModified, which sets HasChanges and WasChanged and then raises Modified
 * and Changed in that order.
 */
using DTOSys;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
namespace DTOData {
    public class DTOEntity : INotifyPropertyChanged {
        #region private code here
        public delegate void ChangedHandler(object sender);
        public NoParametersVoidDelegate Modified;
        /// <summary>
        /// DoNotNotify makes NotifyPropertyChanged return at once, so neither PropertyChanged nor
        /// SetModified runs.
        /// </summary>
        public bool HasChanges, DoNotNotify;
        public DateTime? WasChanged;
        /// <summary>
        /// Comma-separated property names matched exactly; only the ends are trimmed, so "A,B"
        /// works but "A, B" does not match B.
        /// </summary>
        public string DoNotSave = "";
        #endregion
        #region object to xml
        public virtual XElement ToXElement() {
            return ToXElement("");
        }
        public virtual XElement ToXElement(string Except) {
            return toXElement(this, Except);
        }
        /// <summary>
        /// Both lists are wrapped in commas so matching is by whole name: DoNotSave "Id" with
        /// Except "Total" gives ",Id,Total,", and property Id is found as ",Id,".
        /// </summary>
        private XElement toXElement(object o, string Except) {
            if (o == null) {
                return null;
            }
            string ex = DoNotSave.Trim();
            if (Except.Trim() != "") {
                ex += "," + Except.Trim();
            }
            if (ex.Trim() != "") {
                ex = "," + ex.Trim() + ",";
            }
            Type t = o.GetType();
            XElement el = new XElement(t.Name);
            PropertyInfo[] pis = t.GetProperties();
            foreach (PropertyInfo pi in pis) {
                if (!ex.Contains("," + pi.Name + ",")) {
                    // A nested entity is written by its own ToXElement, so its own DoNotSave
                    // applies and this call's Except does not reach it.
                    if (pi.PropertyType.Equals(typeof(DTOEntity)) || pi.PropertyType.IsSubclassOf(typeof(DTOEntity))) {
                        object ov = pi.GetValue(o);
                        if (ov != null) {
                            XElement eel = ((DTOEntity)ov).ToXElement();
                            // Renamed to the property name so that reading can find it with
                            // XEl.Element(pi.Name).
                            eel.Name = pi.Name;
                            el.Add(eel);
                        }
                    }

                    Type et = pi.PropertyType;

                    // A nullable property is tested by its underlying type, so int? is written
                    // like int.
                    if (Nullable.GetUnderlyingType(et) != null) {
                        et = Nullable.GetUnderlyingType(et);
                    }

                    Type[] ets = et.GetInterfaces();
                    if (ets.Contains(typeof(IConvertible))) {
                        object pv = pi.GetValue(o);
                        // A null value adds no attribute, because XElement.SetAttributeValue
                        // removes the attribute when given null.
                        el.SetAttributeValue(pi.Name, pv);
                    }
                }
            }
            return el;
        }
        #endregion
        #region xml to object
        public virtual void FromXElement(XElement XEl) {
            fromXElement(XEl, this);
        }
        /// <summary>
        /// Reading skips the same DoNotSave names as writing but takes no Except list.
        /// </summary>
        private void fromXElement(XElement XEl, object o) {
            if (o == null) {
                return;
            }
            string ex = DoNotSave.Trim();
            if (ex.Trim() != "") {
                ex = "," + ex.Trim() + ",";
            }

            Type ot = o.GetType();
            PropertyInfo[] pis = ot.GetProperties();
            foreach (PropertyInfo pi in pis) {
                if (!ex.Contains("," + pi.Name + ",")) {
                    if (pi.PropertyType.Equals(typeof(DTOEntity)) || pi.PropertyType.IsSubclassOf(typeof(DTOEntity))) {
                        XElement eEl = XEl.Element(pi.Name);
                        if (eEl != null) {
                            object ev = pi.GetValue(o);
                            bool newObj = false;
                            // An existing nested instance is filled in place; a new one is created
                            // only when the property is null and is assigned after it is filled.
                            if (ev == null) {
                                newObj = true;
                                ev = pi.PropertyType.Assembly.CreateInstance(pi.PropertyType.FullName);
                            }
                            ((DTOEntity)ev).FromXElement(eEl);
                            if (newObj) {
                                pi.SetValue(o, ev);
                            }
                        }
                        else {
                            // When the XML has no child element for a nested entity, the property
                            // is replaced by a fresh instance.
                            pi.SetValue(o, pi.PropertyType.Assembly.CreateInstance(pi.PropertyType.FullName));
                        }
                    }
                    else if (pi.PropertyType.GetInterfaces().Where(w => w.Name == "ICollection").Count() <= 0) {
                        // A missing attribute leaves the property's current value unchanged.
                        XAttribute atr = XEl.Attribute(pi.Name);
                        if (atr != null) {
                            string val = atr.Value;
                            object pv = null;
                            if (pi.PropertyType == typeof(string)) {
                                pv = val;
                            }
                            else if (pi.PropertyType == typeof(double) || pi.PropertyType == typeof(double?)) {
                                double cv = 0;
                                // The result of dto.dTP is stored whatever it returns; cv starts
                                // at 0.
                                dto.dTP(val, out cv);
                                pv = cv;
                            }
                            else if (pi.PropertyType == typeof(decimal) || pi.PropertyType == typeof(decimal?)) {
                                decimal cv = 0;
                                dto.dcTP(val, out cv);
                                pv = cv;
                            }
                            else if (pi.PropertyType == typeof(Guid) || pi.PropertyType == typeof(Guid?)) {
                                Guid cv = Guid.Empty;
                                // Unparsable text gives Guid.Empty; the int and long branches
                                // below give 0 in the same way.
                                Guid.TryParse(val, out cv);
                                pv = cv;
                            }
                            else if (pi.PropertyType == typeof(int) || pi.PropertyType == typeof(int?)) {
                                int cv = 0;
                                int.TryParse(val, out cv);
                                pv = cv;
                            }
                            else if (pi.PropertyType == typeof(long) || pi.PropertyType == typeof(long?)) {
                                long cv = 0;
                                long.TryParse(val, out cv);
                                pv = cv;
                            }
                            else if (pi.PropertyType.IsEnum) {
                                // An enum is written as its name.
                                object cv = null;
                                Enum.TryParse(pi.PropertyType, val, out cv);
                                pv = cv;
                            }
                            else {
                                // Other nullable types, such as bool?, do not implement
                                // IConvertible and are skipped here.
                                if (!pi.PropertyType.GetInterfaces().Contains(typeof(IConvertible))) {
                                    continue;
                                }
                                // The text was written in XML's invariant form.
                                pv = Convert.ChangeType(val, pi.PropertyType, CultureInfo.InvariantCulture);
                            }
                            // A computed property without a setter is written but not read back.
                            if (pi.CanWrite) {
                                pi.SetValue(o, pv);
                            }
                        }
                    }
                }

            }
        }
        #endregion
        #region clear
        /// <summary>
        /// Clears the entity in place rather than replacing nested instances.
        /// </summary>
        public virtual void Clear() {
            clear(this);
        }
        private void clear(object o) {
            if (o == null) {
                return;
            }
            PropertyInfo[] pis = o.GetType().GetProperties();
            foreach (PropertyInfo pi in pis) {
                // Nested entities are cleared recursively; a null nested property stays null.
                if (pi.PropertyType.Equals(typeof(DTOEntity)) || pi.PropertyType.IsSubclassOf(typeof(DTOEntity))) {
                    object ov = pi.GetValue(o);
                    if (ov != null) {
                        ((DTOEntity)ov).Clear();
                    }
                }
                else if (pi.CanWrite) {
                    // Read-only properties are left as they are; writable ones get whatever
                    // DTOSys.dto.GetEmpty returns for their type.
                    pi.SetValue(o, DTOSys.dto.GetEmpty(pi.PropertyType));
                }
            }
        }
        #endregion
        #region display content
        /// <summary>
        /// Re-announces every value so that bound views refresh.
        /// </summary>
        public void Dispay() {
            display(this);
        }
        private void display(object o) {
            if (o == null) {
                return;
            }
            PropertyInfo[] pis = o.GetType().GetProperties();
            foreach (PropertyInfo pi in pis) {
                if (pi.PropertyType.Equals(typeof(DTOEntity)) || pi.PropertyType.IsSubclassOf(typeof(DTOEntity))) {
                    // Recursion into a nested entity raises its property names on this object, not
                    // on the nested one.
                    display(pi.GetValue(o));
                }
                else {
                    // Each notification also calls SetModified unless DoNotNotify is set, so
                    // displaying marks the entity as changed.
                    NotifyPropertyChanged(pi.Name);
                }
            }
        }

        #endregion
        public virtual void SetModified() {
            HasChanges = true;
            // Local time of the most recent change.
            WasChanged = DateTime.Now;
            if (Modified != null) {
                Modified();
            }
            // Runs after the Modified delegate, so Modified handlers see the updated flags first.
            RaiseChanged();
        }
        #region raise event when something changed

        public event ChangedHandler Changed;

        protected virtual void RaiseChanged() {
            if (Changed != null) {
                Changed(this);
            }
        }
        #endregion
        #region Notification Handling
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every notification that is not suppressed marks the entity modified.
        /// </summary>
        public void NotifyPropertyChanged(String propertyName) {
            if (DoNotNotify) {
                return;
            }
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            SetModified();
        }
        #endregion

    }
}
