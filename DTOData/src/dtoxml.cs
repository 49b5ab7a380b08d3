/*
 * Searches an XML schema for elements, named types and groups by case-insensitive name, and
 * formats schema facets into readable restriction text. It also converts collections of
 * ExpandoObjects to and from a rows/row/cell XML shape. Element search walks the top-level
 * elements, then recurses depth first through the sequence, choice or all particles of their
 * inline complex types. Serialisation records each value's type full name and assembly name beside
 * its text, and deserialisation uses those to rebuild typed values. Both sides must therefore
 * agree on that attribute layout, and the assembly must be loaded when reading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using DTOSys;

namespace DTOData
{
    public static class DTOXml
    {


        /// <summary>
        /// Depth-first search of a content model's items for an element whose trimmed, lowercased
        /// name equals name. name must already be trimmed and lowercased, as XSDFindElementByName
        /// does before calling. Returns the first hit, or null.
        /// </summary>
        static XmlSchemaElement _XSDFindElementByName(XmlSchemaGroupBase XSq, string name)
        {

            foreach (object o in XSq.Items)
            {
                // The DictionaryEntry branch unwraps items that come from a dictionary-style
                // enumeration, while plain XmlSchemaElement items take the else branch. Other
                // items, including nested group particles, are passed over.
                if (o is DictionaryEntry)
                {
                    DictionaryEntry de = (DictionaryEntry)o;
                    object o2 = de.Value;
                    if (!(o2 is XmlSchemaElement))
                        continue;

                    XmlSchemaElement XSe = (XmlSchemaElement)o2;
                    if (!String.IsNullOrEmpty(XSe.Name))
                        if (XSe.Name.Trim().ToLower() == name)
                            return XSe;

                    // When the element's own name doesn't match, its inline complex type is
                    // searched next. A match nested under an earlier element therefore wins over a
                    // later sibling.
                    if (XSe.SchemaType is XmlSchemaComplexType && ((XmlSchemaComplexType)XSe.SchemaType).Particle is XmlSchemaGroupBase)
                    {
                        XSe = _XSDFindElementByName((XmlSchemaGroupBase)((XmlSchemaComplexType)XSe.SchemaType).Particle, name);
                        // A miss in the nested search moves on to the next sibling instead of
                        // returning null.
                        if (XSe == null)
                            continue;
                        return XSe;
                    }

                }
                else
                {
                    if (o is XmlSchemaElement)
                    {
                        XmlSchemaElement XSe = (XmlSchemaElement)o;
                        if (!String.IsNullOrEmpty(XSe.Name))
                            if (XSe.Name.Trim().ToLower() == name)
                                return XSe;

                        if (XSe.SchemaType is XmlSchemaComplexType && ((XmlSchemaComplexType)XSe.SchemaType).Particle is XmlSchemaGroupBase)
                        {
                            XSe = _XSDFindElementByName((XmlSchemaGroupBase)((XmlSchemaComplexType)XSe.SchemaType).Particle, name);
                            if (XSe != null)
                                return XSe;
                        }
                    }
                }

            }

            return null;
        }

        /// <summary>
        /// Searches the schema's top-level elements and, through _XSDFindElementByName, everything
        /// nested in their inline complex types.
        /// </summary>
        public static XmlSchemaElement XSDFindElementByName(XmlSchema schema, string name)
        {
            // Normalising once here makes the search ignore case and surrounding spaces, so "
            // Order " finds an element named "order". A null name throws here.
            name = name.Trim().ToLower();

            // schema.Elements is an XmlSchemaObjectTable, which is filled when the schema is
            // compiled. Enumerating it yields DictionaryEntry pairs, so the first branch is the
            // one normally taken.
            foreach (object o in schema.Elements)
            {
                if (o is DictionaryEntry)
                {
                    DictionaryEntry de = (DictionaryEntry)o;
                    object o2 = de.Value;
                    if (!(o2 is XmlSchemaElement))
                        continue;

                    XmlSchemaElement XSe = (XmlSchemaElement)o2;
                    if (!String.IsNullOrEmpty(XSe.Name))
                        if (XSe.Name.Trim().ToLower() == name)
                            return XSe;

                    if (XSe.SchemaType is XmlSchemaComplexType && ((XmlSchemaComplexType)XSe.SchemaType).Particle is XmlSchemaGroupBase)
                    {
                        XSe = _XSDFindElementByName((XmlSchemaGroupBase)((XmlSchemaComplexType)XSe.SchemaType).Particle, name);
                        if (XSe == null)
                            continue;
                        return XSe;
                    }

                }
                else
                {
                    if (o is XmlSchemaElement)
                    {
                        XmlSchemaElement XSe = (XmlSchemaElement)o;
                        if (!String.IsNullOrEmpty(XSe.Name))
                            if (XSe.Name.Trim().ToLower() == name)
                                return XSe;

                        if (XSe.SchemaType is XmlSchemaComplexType && ((XmlSchemaComplexType)XSe.SchemaType).Particle is XmlSchemaGroupBase)
                        {
                            XSe = _XSDFindElementByName((XmlSchemaGroupBase)((XmlSchemaComplexType)XSe.SchemaType).Particle, name);
                            if (XSe != null)
                                return XSe;
                        }
                    }
                }

            }

            return null;
        }

        /// <summary>
        /// Looks up a top-level simple or complex type by case-insensitive name. Unlike the element
        /// search, it does not look inside nested definitions, and it returns null on no match.
        /// </summary>
        public static XmlSchemaType XSDFindTypeByName(XmlSchema schema, string name)
        {
            name = name.Trim().ToLower();

            foreach (object o in schema.SchemaTypes)
            {
                if (o is DictionaryEntry)
                {
                    DictionaryEntry de = (DictionaryEntry)o;
                    object o2 = de.Value;
                    if (!(o2 is XmlSchemaType))
                        continue;

                    XmlSchemaType XSt = (XmlSchemaType)o2;
                    if (XSt.Name.Trim().ToLower() != name)
                        continue;

                    return XSt;
                }
                else
                {
                    if (o is XmlSchemaType)
                    {
                        XmlSchemaType XSt = (XmlSchemaType)o;
                        if (XSt.Name.Trim().ToLower() == name)
                            return XSt;
                    }
                }

            }

            return null;
        }

        /// <summary>
        /// Same lookup as XSDFindTypeByName, over the schema's top-level named groups.
        /// </summary>
        public static XmlSchemaGroup XSDFindGroupByName(XmlSchema schema, string name)
        {
            name = name.Trim().ToLower();

            foreach (object o in schema.Groups)
            {
                if (o is DictionaryEntry)
                {
                    DictionaryEntry de = (DictionaryEntry)o;
                    object o2 = de.Value;
                    if (!(o2 is XmlSchemaGroup))
                        continue;

                    XmlSchemaGroup XSg = (XmlSchemaGroup)o2;
                    if (XSg.Name.Trim().ToLower() != name)
                        continue;

                    return XSg;
                }
                else
                {
                    if (o is XmlSchemaGroup)
                    {
                        XmlSchemaGroup XSg = (XmlSchemaGroup)o;
                        if (XSg.Name.Trim().ToLower() == name)
                            return XSg;
                    }
                }

            }

            return null;
        }

        /// <summary>
        /// Adds one facet to the caller's accumulated description. Enumeration values go into
        /// RestrEnum; every other listed facet is appended to Restrictions as one line. The updated
        /// text is returned, so callers must keep the return value. Facets not listed here, such as
        /// pattern or whiteSpace, leave both unchanged.
        /// </summary>
        public static string XSDReadFacets(XmlSchemaFacet fc, string Restrictions, List<string> RestrEnum)
        {
            // Starting from "", a minInclusive 0 facet gives ">= 0", and a following maxExclusive
            // 10 gives ">= 0\n< 10". The newline is added only when the text so far is not blank,
            // and Restrictions must not be null since Trim is called on it.
            if (fc is XmlSchemaEnumerationFacet)
                RestrEnum.Add(((XmlSchemaEnumerationFacet)fc).Value);
            else if (fc is XmlSchemaMaxExclusiveFacet)
                Restrictions += (Restrictions.Trim() != "" ? "\n" : "") + "< " + ((XmlSchemaMaxExclusiveFacet)fc).Value;
            else if (fc is XmlSchemaMaxInclusiveFacet)
                Restrictions += (Restrictions.Trim() != "" ? "\n" : "") + "<= " + ((XmlSchemaMaxInclusiveFacet)fc).Value;
            else if (fc is XmlSchemaMinExclusiveFacet)
                Restrictions += (Restrictions.Trim() != "" ? "\n" : "") + "> " + ((XmlSchemaMinExclusiveFacet)fc).Value;
            else if (fc is XmlSchemaMinInclusiveFacet)
                Restrictions += (Restrictions.Trim() != "" ? "\n" : "") + ">= " + ((XmlSchemaMinInclusiveFacet)fc).Value;
            else if (fc is XmlSchemaFractionDigitsFacet)
                Restrictions += (Restrictions.Trim() != "" ? "\n" : "") + "Fraction digits: " + ((XmlSchemaFractionDigitsFacet)fc).Value;
            else if (fc is XmlSchemaLengthFacet)
                Restrictions += (Restrictions.Trim() != "" ? "\n" : "") + "Length: " + ((XmlSchemaLengthFacet)fc).Value;
            else if (fc is XmlSchemaMaxLengthFacet)
                Restrictions += (Restrictions.Trim() != "" ? "\n" : "") + "Max length: " + ((XmlSchemaMaxLengthFacet)fc).Value;
            else if (fc is XmlSchemaMinLengthFacet)
                Restrictions += (Restrictions.Trim() != "" ? "\n" : "") + "Min length: " + ((XmlSchemaMinLengthFacet)fc).Value;
            else if (fc is XmlSchemaTotalDigitsFacet)
                Restrictions += (Restrictions.Trim() != "" ? "\n" : "") + "Total digits: " + ((XmlSchemaTotalDigitsFacet)fc).Value;
            return Restrictions;
        }

        /// <summary>
        /// Builds &lt;rows&gt; with one &lt;row&gt; per item and one &lt;cell&gt; per key. Each
        /// cell's nm, tp, asm and val attributes are what OCollectionOfExpandoObjectFromXElement
        /// reads back.
        /// </summary>
        public static XElement OCollectionOfExpandoObjectToXElement(IEnumerable<object> col)
        {
            XElement rows = new XElement("rows");

            foreach (object d in col)
            {
                // Each item must be an ExpandoObject, otherwise the cast throws
                // InvalidCastException.
                dynamic o = (ExpandoObject)d;

                XElement row = new XElement("row");

                foreach (KeyValuePair<string, object> kvp in (IDictionary<string, object>)o)
                    if (kvp.Value != null)
                    {
                        // tp and asm record the runtime type and its assembly so the reader can
                        // resolve the type. XAttribute formats val itself, using XML Schema text
                        // for types such as double, bool and TimeSpan.
                        row.Add(
                            new XElement("cell",
                                new XAttribute("nm", kvp.Key),
                                new XAttribute("tp", kvp.Value.GetType().FullName),
                                new XAttribute("asm", kvp.Value.GetType().Assembly.FullName),
                                 new XAttribute("val", kvp.Value)
                            )
                        );
                    }
                    else
                    {
                        // A null value keeps its key, with tp "null" and empty asm and val, which
                        // the reader turns back into a null entry.
                        row.Add(
                            new XElement("cell",
                                new XAttribute("nm", kvp.Key),
                                new XAttribute("tp", "null"),
                                new XAttribute("asm", ""),
                                 new XAttribute("val", "")
                            )
                        );

                    }
                rows.Add(row);
            }

            return rows;
        }

        /// <summary>
        /// Rebuilds ExpandoObjects from XML written by OCollectionOfExpandoObjectToXElement. Each
        /// child of XEl is a row and each child of a row is a cell, whatever their element names.
        /// </summary>
        public static ObservableCollection<object> OCollectionOfExpandoObjectFromXElement(XElement XEl)
        {

            ObservableCollection<object> oc = new ObservableCollection<object>();


            foreach (XElement row in XEl.Elements())
            {
                dynamic o = new ExpandoObject();

                foreach (XElement cell in row.Elements())
                {
                    // Cells are added with IDictionary.Add, so two cells with the same nm in one
                    // row throw ArgumentException.
                    XAttribute name = cell.Attribute("nm");
                    // Cells without nm or tp are dropped silently, so a row can come back with
                    // fewer keys than were written.
                    if (name == null)
                        continue;
                    XAttribute type = cell.Attribute("tp");
                    if (type == null)
                        continue;
                    // The "null" marker is checked before asm and val, matching the empty values
                    // the writer puts there.
                    if (type.Value == "null")
                    {
                        ((IDictionary<String, Object>)o).Add(name.Value, null);
                        continue;
                    }
                    XAttribute asmVal = cell.Attribute("asm");
                    if (asmVal == null)
                        continue;
                    XAttribute val = cell.Attribute("val");
                    if (val == null)
                        continue;
                    // The assembly must already be loaded in the current AppDomain under exactly
                    // the recorded full name, version included. Otherwise the cell is skipped;
                    // nothing is loaded.
                    Assembly ass = AppDomain.CurrentDomain.GetAssemblies().Where(x => x.FullName == asmVal.Value).FirstOrDefault();
                    if (ass == default(Assembly))
                        continue;
                    object value = null;
                    // If the assembly has no type by that name, t is null and the t.IsEnum test
                    // further down throws, ending the whole read.
                    Type t = ass.GetType(type.Value);
                    string s = val.Value;
                    // Values are rebuilt by type: string as-is, double and decimal through dto.dTP
                    // and dto.dcTP, and Guid, int and long through TryParse. Enums are parsed from
                    // their written text via Enum.Parse, TimeSpan through XmlConvert, and anything
                    // else through Convert.ChangeType with the invariant culture. The nullable
                    // checks don't match values from the writer, which records the underlying type
                    // of a boxed nullable.
                    if (t == typeof(string))
                        value = val.Value;
                    else if (t == typeof(double) || t == typeof(double?))
                    {
                        double d = 0;
                        dto.dTP(s, out d);
                        value = d;
                    }
                    else if (t == typeof(decimal) || t == typeof(decimal?))
                    {
                        decimal d = 0;
                        dto.dcTP(s, out d);
                        value = d;
                    }
                    else if (t == typeof(Guid) || t == typeof(Guid?))
                    {
                        Guid id = Guid.Empty;
                        Guid.TryParse(s, out id);
                        value = id;
                    }
                    else if (t == typeof(int) || t == typeof(int?))
                    {
                        // A failed TryParse leaves the default, so "abc" read as an int comes back
                        // as 0 with no error; Guid falls back to Guid.Empty the same way.
                        int i = 0;
                        int.TryParse(s, out i);
                        value = i;
                    }
                    else if (t == typeof(long) || t == typeof(long?))
                    {
                        long l = 0;
                        long.TryParse(s, out l);
                        value = l;
                    }
                    else if (t.IsEnum)
                        value = Enum.Parse(t, s);
                    else if (t == typeof(TimeSpan))
                        value = XmlConvert.ToTimeSpan(s);
                    else
                        value = Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
                    ((IDictionary<String, Object>)o).Add(name.Value, value);
                }
                oc.Add(o);

            }


            // An XEl with no children gives an empty collection.
            return oc;
        }

    }
}
