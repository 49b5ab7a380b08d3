/*
 * Describes a data table's columns as serializable schema objects and hosts a filter editor for
 * that schema. DTFilter_DT copies each DataColumn's name, type name, caption and length, and
 * round-trips them to XML as "column" children. DTFilter_Container shows a root DTFilter_Brackets
 * inside a scroll viewer. It saves itself as an element named after the table, holding a "Table"
 * schema element and the root's element, and loading reads the "Table" and "___Brackets" children
 * back.
 */
using DTOData;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace WPFFilters {
    public class DTFilter_DTColumn : DTOEntity {
        public string ColumnName { get; set; }
        public string DataType { get; set; }
        public string Caption { get; set; }
        public int MaxLength { get; set; }

        /// <summary>
        /// Nullable and plain forms share one name, so int and int? both give "int". Any other type
        /// falls back to Type.Name: Guid gives "Guid", and Nullable&lt;Guid&gt; gives "Nullable`1".
        /// </summary>
        public static string TypeToString(System.Type tp) {
            if (tp.Equals(typeof(bool)) || tp.Equals(typeof(bool?)))
                return "bool";
            if (tp.Equals(typeof(string)))
                return "String";
            if (tp.Equals(typeof(int)) || tp.Equals(typeof(int?)))
                return "int";
            if (tp.Equals(typeof(short)) || tp.Equals(typeof(short?)))
                return "Int16";
            if (tp.Equals(typeof(long)) || tp.Equals(typeof(long?)))
                return "Int64";
            if (tp.Equals(typeof(decimal)) || tp.Equals(typeof(decimal?)))
                return "Decimal";
            if (tp.Equals(typeof(double)) || tp.Equals(typeof(double?)))
                return "double";
            if (tp.Equals(typeof(System.DateTime)) || tp.Equals(typeof(System.DateTime?)))
                return "DateTime";
            return tp.Name;
        }
    }

    public class DTFilter_DT : DTOEntity {
        public string TableName { get; set; }
        public string SourceType { get; set; }
        public List<DTFilter_DTColumn> Columns { get; set; }

        /// <summary>
        /// A blank TName falls back to the DataTable's own name.
        /// </summary>
        public DTFilter_DT(string SType, DataTable Table, string TName = "") {
            TableName = string.IsNullOrWhiteSpace(TName) ? Table.TableName : TName;
            SourceType = SType;
            Columns = new List<DTFilter_DTColumn>();
            foreach (DataColumn Col in Table.Columns)
                Columns.Add(new DTFilter_DTColumn() {
                    ColumnName = Col.ColumnName,
                    DataType = DTFilter_DTColumn.TypeToString(Col.DataType),
                    Caption = Col.Caption,
                    MaxLength = Col.MaxLength,
                });
        }
        public DTFilter_DT(XElement xel) { FromXElement(xel); }
        /// <summary>
        /// Each column element is renamed "column" so FromXElement can find it, and null elements
        /// are skipped.
        /// </summary>
        public override XElement ToXElement() {
            XElement Result = base.ToXElement();
            foreach (DTFilter_DTColumn Col in Columns) {
                XElement Xe = Col.ToXElement();
                if (Xe != null) {
                    Xe.Name = "column";
                    Result.Add(Xe);
                }
            }
            return Result;
        }
        public override void FromXElement(XElement XEl) {
            base.FromXElement(XEl);
            // Columns is replaced, not merged, so loading twice leaves only the last set.
            Columns = new List<DTFilter_DTColumn>();
            foreach (XElement Xe in XEl.Elements("column")) {
                DTFilter_DTColumn Col = new DTFilter_DTColumn();
                Col.FromXElement(Xe);
                Columns.Add(Col);
            }
        }
    }

    public class DTFilter_Container : Grid {
        public DTFilter_DT DT;
        public DTFilter_Brackets FRoot;
        public ScrollViewer SV = new ScrollViewer() {
            Margin = new Thickness(3), HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch, VerticalAlignment = System.Windows.VerticalAlignment.Stretch
        };

    public DTFilter_Container(DTFilter_DT etp) {
            DT = etp;
            FRoot = new DTFilter_Brackets(etp);
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            Children.Add(SV);
            SV.Content = FRoot;
            // Hiding the root's delete command keeps the user from removing the top-level group.
            FRoot.CMDelete.Visibility = Visibility.Collapsed;
            FRoot.PickOut();
        }

        public XElement ToXElement() {
            if (DT == null)
                return null;
            // DT.TableName becomes the element name, so it must be a valid XML name or the
            // XElement constructor throws.
            XElement Result = new XElement(DT.TableName);
            XElement xTable = DT.ToXElement();
            // Renamed to "Table" to match the lookup in FromXElement.
            xTable.Name = "Table";
            Result.Add(xTable);
            if (FRoot != null)
                Result.Add(FRoot.ToXElement());
            return Result;
        }

        public void FromXElement(XElement xel) {
            // Clearing first means input without a "Table" child just empties the filter. The
            // schema goes onto FRoot.DT, while the container's own DT field keeps its earlier
            // value.
            Clear();
            XElement xTable = xel.Element("Table");
            if (xTable != null) {
                FRoot.DT = new DTFilter_DT(xTable);
                XElement xBrackets = xel.Element("___Brackets");
                if (xBrackets != null)
                    FRoot.FromXElement(xBrackets);
            }
        }
        public void Clear() { FRoot?.Clear(); }
    }
}
