/*
 * Tests DTOEntity's XElement round trip and its Clear. ToXElement writes properties as attributes
 * and a nested entity as a child element. It leaves out names listed in DoNotSave and names passed
 * as arguments. FromXElement reads the values back, also under a culture that writes decimals with
 * a comma.
 */
using System;
using System.Globalization;
using DTOData;
using Xunit;
namespace ARP.Tests.DTOData {
    public class DTOEntityTests {
        public class Inner : DTOEntity {
            public string Code { get; set; } = "";
        }
        public class Outer : DTOEntity {
            public string Name { get; set; } = "";
            public int Count { get; set; }
            public decimal? Price { get; set; }
            public string Secret { get; set; } = "";
            public string Note { get; set; } = "";
            public Inner Child { get; set; }
        }
        public class Typed : DTOEntity {
            public DayOfWeek Day { get; set; }
            public float Weight { get; set; }
            public string Upper { get { return "X"; } }
        }
        [Fact]
        public void WrittenAndReadBackWithNestedEntity() {
            var o = new Outer { Name = "n", Count = 3, Price = 1.5m, Secret = "s", Note = "x", Child = new Inner { Code = "c" }, DoNotSave = "Secret" };
            // Secret is left out through DoNotSave, and Note through the argument.
            var xe = o.ToXElement("Note");
            Assert.Null(xe.Attribute("Secret"));
            Assert.Null(xe.Attribute("Note"));
            Assert.Equal("c", (string)xe.Element("Child").Attribute("Code"));

            var back = new Outer { DoNotSave = "Secret" };
            var child = back.Child = new Inner();
            // Secret is not read even when the attribute is present, and Note was never written.
            // So both keep "".
            xe.SetAttributeValue("Secret", "read?");
            back.FromXElement(xe);
            Assert.Equal(("n", 3, 1.5m, "", ""), (back.Name, back.Count, back.Price, back.Secret, back.Note));
            // The existing Child instance is filled in place, not replaced.
            Assert.Same(child, back.Child);
            Assert.Equal("c", back.Child.Code);

            // nested element absent: a fresh instance
            xe.Element("Child").Remove();
            // Without a Child element, a new Inner is assigned, holding its own defaults.
            back.FromXElement(xe);
            Assert.NotSame(child, back.Child);
            Assert.Equal("", back.Child.Code);
        }
        [Fact]
        public void EnumFloatAndGetterOnlyReadBackUnderAnyCulture() {
            var xe = new Typed { Day = DayOfWeek.Friday, Weight = 2.5f }.ToXElement();
            var was = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so 2.5f reads back only if reading does
            // not depend on the current culture. Reading must also pass although Upper has no
            // setter.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try {
                var back = new Typed();
                back.FromXElement(xe);
                Assert.Equal((DayOfWeek.Friday, 2.5f), (back.Day, back.Weight));
                // Clear sets the enum back to its zero value, Sunday, and the float back to 0.
                back.Clear();
                Assert.Equal((DayOfWeek.Sunday, 0f), (back.Day, back.Weight));
            } finally { CultureInfo.CurrentCulture = was; }
        }
        [Fact]
        public void ClearEmptiesValuesAndNestedInPlace() {
            var child = new Inner { Code = "c" };
            var o = new Outer { Name = "n", Count = 3, Price = 2m, Child = child };
            // Strings become "", value types 0 and nullables null. The nested entity keeps its
            // instance but is cleared too.
            o.Clear();
            Assert.Equal(("", 0, (decimal?)null), (o.Name, o.Count, o.Price));
            Assert.Same(child, o.Child);
            Assert.Equal("", child.Code);
        }
    }
}
