/*
 * Tests DTOXml's lookup helpers for XSD elements, types and groups, and its facet reader, against
 * a small schema compiled from text. Also tests the XML round trip of a collection of
 * ExpandoObjects with mixed value types.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using DTOData;
using Xunit;
namespace ARP.Tests.DTOData {
    public class DtoXmlTests {
        /// <summary>
        /// Qty is nested two levels inside Order, and City sits only inside the group Addr. QtyType
        /// mixes range facets with enumeration facets.
        /// </summary>
        const string Xsd = @"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'>
  <xs:element name='Order'><xs:complexType><xs:sequence>
    <xs:element name='Item'><xs:complexType><xs:sequence><xs:element name='Qty' type='QtyType'/></xs:sequence></xs:complexType></xs:element>
  </xs:sequence></xs:complexType></xs:element>
  <xs:simpleType name='QtyType'><xs:restriction base='xs:int'><xs:minInclusive value='1'/><xs:maxExclusive value='100'/><xs:enumeration value='5'/><xs:enumeration value='10'/></xs:restriction></xs:simpleType>
  <xs:group name='Addr'><xs:sequence><xs:element name='City' type='xs:string'/></xs:sequence></xs:group>
</xs:schema>";
        [Fact]
        public void XsdLookupsAndFacets() {
            var set = new XmlSchemaSet();
            var schema = set.Add(null, XmlReader.Create(new StringReader(Xsd)));
            set.Compile();
            // Lookups ignore case and surrounding spaces. They find the nested element Qty but not
            // City, which is declared only inside the group.
            Assert.Equal("Order", DTOXml.XSDFindElementByName(schema, "ORDER").Name);
            Assert.Equal("Qty", DTOXml.XSDFindElementByName(schema, " qty ").Name);
            Assert.Null(DTOXml.XSDFindElementByName(schema, "City"));
            var type = (XmlSchemaSimpleType)DTOXml.XSDFindTypeByName(schema, "qtytype");
            // Order is an element, not a named type, so the type lookup finds nothing.
            Assert.Null(DTOXml.XSDFindTypeByName(schema, "Order"));
            Assert.Equal("Addr", DTOXml.XSDFindGroupByName(schema, "ADDR").Name);
            Assert.Null(DTOXml.XSDFindGroupByName(schema, "none"));

            // XSDReadFacets is called once per facet and passes the text along. Range facets are
            // appended as ">= 1" and "< 100" joined by "\n", while enumeration values go into the
            // list instead.
            string restr = "";
            var en = new List<string>();
            foreach (XmlSchemaFacet fc in ((XmlSchemaSimpleTypeRestriction)type.Content).Facets)
                restr = DTOXml.XSDReadFacets(fc, restr, en);
            Assert.Equal(">= 1\n< 100", restr);
            Assert.Equal(new[] { "5", "10" }, en);
        }
        [Fact]
        public void ExpandoCollectionWrittenAndReadBack() {
            dynamic a = new ExpandoObject();
            a.Name = "x"; a.Weight = 2.5; a.Price = 1.25m; a.Qty = 3; a.Id = Guid.NewGuid(); a.Note = null; a.On = true;
            a.Day = DayOfWeek.Friday; a.Wait = TimeSpan.FromMinutes(90); a.Ratio = 0.5f;
            dynamic b = new ExpandoObject();
            b.Name = "y";
            var xe = DTOXml.OCollectionOfExpandoObjectToXElement(new object[] { a, b });
            var was = CultureInfo.CurrentCulture;
            // The XML is read under de-DE. The dictionaries are compared entry by entry, so each
            // value must come back with its original type and value, including the null Note, the
            // Guid, the enum, the TimeSpan and the float.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            System.Collections.ObjectModel.ObservableCollection<object> back;
            try { back = DTOXml.OCollectionOfExpandoObjectFromXElement(xe); } finally { CultureInfo.CurrentCulture = was; }
            Assert.Equal(2, back.Count);
            var ra = (IDictionary<string, object>)back[0];
            Assert.Equal((IDictionary<string, object>)a, ra);
            // Items are not padded to a shared set of members: b reads back with Name only.
            Assert.Equal(new[] { "Name" }, ((IDictionary<string, object>)back[1]).Keys);
        }
    }
}
