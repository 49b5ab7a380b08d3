/*
 * Tests dtodata's copying between objects and DataRows. Gather copies an object's properties into
 * a row, Scatter copies a row into an object, and FillDataRowWithExpandoObject copies an
 * ExpandoObject into a row. Values are converted to the target's type and strings are cut to
 * MaxLength. The returned text is "" when all values fit, and otherwise holds a "Column: …, Value:
 * …, Error: " entry for a value that could not be converted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using DTOData;
using Xunit;
namespace ARP.Tests.DTOData {
    public class DtoDataTests {
        public class Rec {
            public string Name { get; set; }
            public int Qty { get; set; }
            public decimal? Price { get; set; }
            public bool Active { get; set; }
            public DateTime When { get; set; }
        }
        /// <summary>
        /// The column types differ from the source properties, so every value must be converted.
        /// Name holds at most 4 characters.
        /// </summary>
        static DataTable Table() {
            var t = new DataTable();
            t.Columns.Add(new DataColumn("Name", typeof(string)) { MaxLength = 4 });
            t.Columns.Add("Qty", typeof(string));
            t.Columns.Add("Weight", typeof(double));
            t.Columns.Add("Price", typeof(string));
            t.Columns.Add("When", typeof(string));
            return t;
        }
        [Fact]
        public void GatherCutsConvertsAndReportsBadValues() {
            var t = Table();
            var rw = t.NewRow();
            // "abcdef" is cut to "abcd", the int 7 becomes "7" and the int 3 becomes 3.0. The null
            // decimal becomes DBNull, and "x" fits the string column.
            var info = dtodata.Gather(t, rw, new { Name = "abcdef", Qty = 7, Weight = 3, Price = (decimal?)null, When = "x" });
            Assert.Equal("", info);
            Assert.Equal(("abcd", "7", 3.0, DBNull.Value), ((string)rw["Name"], (string)rw["Qty"], (double)rw["Weight"], rw["Price"]));

            // "heavy" cannot become a double, so the value is reported instead of stored.
            info = dtodata.Gather(t, rw, new { Weight = "heavy" });
            Assert.StartsWith("Column: Weight , Value: heavy , Error:  ", info);
        }
        [Fact]
        public void ScatterConvertsThroughDtoAndReportsBadValues() {
            var t = new DataTable();
            t.Columns.Add("Name", typeof(string));
            t.Columns.Add("Qty", typeof(double));
            t.Columns.Add("Price", typeof(double));
            t.Columns.Add("active", typeof(int));
            t.Columns.Add("When", typeof(string));
            var rw = t.NewRow();
            rw["Name"] = "ab  "; rw["Qty"] = 2.6; rw["Price"] = DBNull.Value; rw["active"] = 1; rw["When"] = "later";
            var r = new Rec { Price = 5m };
            // "ab  " comes back as "ab" and 2.6 rounds to 3. DBNull overwrites Price 5m with null,
            // and the int 1 in column "active" gives true. "later" is no DateTime, so it is
            // reported.
            var info = dtodata.Scatter(t, rw, r, true);
            Assert.Equal(("ab", 3, (decimal?)null, true), (r.Name, r.Qty, r.Price, r.Active));
            // The prefix is exactly 38 characters. The error text after it is not pinned.
            Assert.Equal("Column: When , Value: later , Error:  ", info.Substring(0, 38));

            rw["Price"] = 1.5;
            r.Active = false;
            // Without the last argument, Active keeps false although the row still holds 1, while
            // Price is copied.
            dtodata.Scatter(t, rw, r);
            Assert.Equal((1.5m, false), (r.Price, r.Active));
        }
        [Fact]
        public void FillDataRowWithExpandoObject() {
            var t = new DataTable();
            t.Columns.Add(new DataColumn("Name", typeof(string)) { MaxLength = 3 });
            t.Columns.Add("Qty", typeof(int));
            t.Columns.Add("Note", typeof(string));
            var rw = t.NewRow();
            rw["Note"] = "old";
            dynamic d = new ExpandoObject();
            d.Name = "abcdef"; d.Qty = "many"; d.Note = null; d.Other = 1;
            // "abcdef" is cut to "abc", and null replaces "old" with DBNull. "many" cannot become
            // an int and is reported, and that single entry ends without a line break.
            string info = dtodata.FillDataRowWithExpandoObject(t, rw, d);
            Assert.Equal("abc", rw["Name"]);
            Assert.Equal(DBNull.Value, rw["Note"]);
            Assert.StartsWith("Column: Qty , Value: many , Error:  ", info);
            Assert.DoesNotContain("\r\n", info);
        }
    }
}
