/*
 * Covers the XML round trip of SolrovexGetMappingEntity, the blank value GetBlank gives per type
 * name, and the shape of the three field lists from AmazonMapping. The round trip shows that
 * FromXElement replaces the existing mapping list and reads back only response elements that carry
 * translations. The list test checks order and flag rules between composite entries and their
 * dotted members, and that each Create call returns a new list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DalveDor;
using SolveTro;
using Xunit;
namespace ARP.Tests.Entities {
    public class MappingEntityTests {
        /// <summary>
        /// pairs alternate marketplace and erp values, so their count must be even or pairs[i + 1]
        /// runs past the end. With no pairs, Translation is left as the entity sets it.
        /// </summary>
        static SolrovexGetElementEntity Element(string key, params string[] pairs) {
            var el = new SolrovexGetElementEntity { Key = key };
            if (pairs.Length > 0) {
                el.Translation = new ObservableCollection<SolrovexTranslation>();
                for (int i = 0; i < pairs.Length; i += 2)
                    el.Translation.Add(new SolrovexTranslation { marketplace = pairs[i], erp = pairs[i + 1] });
            }
            return el;
        }
        [Fact]
        public void GetMappingWrittenAndReadBack() {
            var map = new SolrovexGetMappingEntity { Table = "orders", Key = "id", KeyType = 1, Where = "a=1" };
            map.MappingList.Add(new SolrovexGetMappingColumnEntity { ColumnNo = 1, ColumnName = "sku", Expression = "SKU" });
            map.MappingList.Add(new SolrovexGetMappingColumnEntity { ColumnNo = 2, ColumnName = "qty", Expression = "Qty*2" });
            map.RespElements = new SolrovexGetElementsEntity();
            map.RespElements.Elements.Add(Element("OrderStatus", "Shipped", "S", "Pending", "P"));
            map.RespElements.Elements.Add(Element("Untranslated"));
            var xe = map.ToXElement();

            var back = new SolrovexGetMappingEntity();
            // The stale entry shows that FromXElement clears the list before reading instead of
            // appending.
            back.MappingList.Add(new SolrovexGetMappingColumnEntity { ColumnName = "stale" });
            back.FromXElement(xe);
            Assert.Equal("orders", back.Table);
            Assert.Equal(1, back.KeyType);
            Assert.Equal("a=1", back.Where);
            Assert.Equal(new[] { "sku", "qty" }, back.MappingList.Select(c => c.ColumnName));
            Assert.Equal("Qty*2", back.MappingList[1].Expression);
            Assert.Equal(2, back.MappingList[1].ColumnNo);
            // "Untranslated" has no translation, so only OrderStatus is read back.
            var el = Assert.Single(back.RespElements.Elements);
            Assert.Equal("OrderStatus", el.Key);
            Assert.Equal(new[] { "Shipped=S", "Pending=P" }, el.Translation.Select(t => t.marketplace + "=" + t.erp));

            // no response element with a translation: none read back
            map.RespElements.Elements.RemoveAt(0);
            // back still holds OrderStatus at this point, so an empty result shows the read
            // replaces the elements rather than adding to them.
            back.FromXElement(map.ToXElement());
            Assert.Empty(back.RespElements.Elements);
        }
        [Fact]
        public void GetBlankByTypeName() {
            // IsType wins over the name: a composite gives null whatever TypeName says.
            Assert.Null(new SolrovexGetElementDescription { TypeName = "Money", IsType = true }.GetBlank());
            Assert.Equal("", new SolrovexGetElementDescription().GetBlank());
            // The type name is trimmed and compared without case.
            Assert.Equal(DateTime.MinValue, new SolrovexGetElementDescription { TypeName = " DateTime " }.GetBlank());
            Assert.Equal(0, new SolrovexGetElementDescription { TypeName = "int" }.GetBlank());
            Assert.Equal(false, new SolrovexGetElementDescription { TypeName = "boolean" }.GetBlank());
            // currency and numeric both give a decimal 0.
            Assert.Equal(0m, new SolrovexGetElementDescription { TypeName = "currency" }.GetBlank());
            Assert.Equal(0m, new SolrovexGetElementDescription { TypeName = "numeric" }.GetBlank());
            // An unknown name that is not flagged as a type also gives null.
            Assert.Null(new SolrovexGetElementDescription { TypeName = "Address" }.GetBlank());
        }
        [Fact]
        public void AmazonMappingListsShareOnlyTheOrderKey() {
            var lists = new[] { AmazonMapping.CreateOrderHeaderFieldsList(), AmazonMapping.CreateOrderItemFieldsList(), AmazonMapping.CreateOrderPaymentFieldsList() };
            foreach (var l in lists) {
                Assert.Equal("AmazonOrderId", l[0].Key);
                Assert.True(l[0].IsEssential);
                // Keys are unique within each list.
                Assert.Equal(l.Count, l.Select(d => d.Key).Distinct().Count());
                // a dotted member follows its composite parent
                foreach (var d in l.Where(d => d.Key.Contains('.') && l.Any(p => p.IsType && d.Key.StartsWith(p.Key + "."))))
                    Assert.True(l.IndexOf(l.First(p => p.Key == d.Key.Split('.')[0])) < l.IndexOf(d));
                // an entry with dotted members is flagged as a type; every entry has a type name
                Assert.All(l.Where(p => l.Any(d => d.Key.StartsWith(p.Key + "."))), p => Assert.True(p.IsType, p.Key));
                Assert.DoesNotContain(l, d => d.TypeName == null);
            }
            // The intersection of all three key sets must be the order ID alone.
            var shared = lists[0].Select(d => d.Key).Intersect(lists[1].Select(d => d.Key)).Intersect(lists[2].Select(d => d.Key));
            Assert.Equal(new[] { "AmazonOrderId" }, shared);
            // Each Create call builds a new list, so callers can change theirs freely.
            Assert.NotSame(AmazonMapping.CreateOrderPaymentFieldsList(), lists[2]);
        }
    }
}
