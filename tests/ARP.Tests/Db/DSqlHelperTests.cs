/*
 * Pins DSql's text conversions: TToCSQL writes a DateTime as ISO text to the second, and
 * ToSqlString turns values into SQL literals. MapCreateType turns a DataColumn into a column
 * definition with its type, not null and default. Dates before 1753 give an empty result, and
 * decimals are written with a point whatever the current culture.
 */
using System;
using System.Data;
using System.Globalization;
using DTOSql;
using Xunit;
namespace ARP.Tests.Db {
    public class DSqlHelperTests {
        [Fact]
        public void TToCSQLFormatsFromThe1753Floor() {
            // The 999 milliseconds are dropped, not rounded up to the next second.
            Assert.Equal("2024-03-05T09:07:02", DSql.TToCSQL(new DateTime(2024, 3, 5, 9, 7, 2, 999)));
            Assert.Equal("1753-01-01T00:00:00", DSql.TToCSQL(new DateTime(1753, 1, 1)));
            // One second before the 1753 floor already gives an empty string.
            Assert.Equal("", DSql.TToCSQL(new DateTime(1752, 12, 31, 23, 59, 59)));
            Assert.Equal("", DSql.TToCSQL(DateTime.MinValue));
        }
        [Fact]
        public void ToSqlStringLiterals() {
            Assert.Equal("'O''Brien'", DSql.ToSqlString("O'Brien"));
            Assert.Equal("'2024-03-05T09:07:02'", DSql.ToSqlString(new DateTime(2024, 3, 5, 9, 7, 2)));
            // A date below the floor becomes an empty quoted literal, because TToCSQL gives "" for
            // it.
            Assert.Equal("''", DSql.ToSqlString(new DateTime(1700, 1, 1)));
            Assert.Equal("1", DSql.ToSqlString(true));
            Assert.Equal("0", DSql.ToSqlString(false));
            Assert.Equal("42", DSql.ToSqlString(42));
            var was = CultureInfo.CurrentCulture;
            // de-DE uses a comma as the decimal separator, so "1.5" proves the culture is ignored.
            // The finally block puts the culture back for the tests that follow.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try {
                Assert.Equal("1.5", DSql.ToSqlString(1.5m));
                Assert.Equal("decimal(18,3) not null default 2.25", DSql.MapCreateType(Col(typeof(decimal), false, 2.25m)));
            } finally { CultureInfo.CurrentCulture = was; }
            Assert.Throws<NullReferenceException>(() => DSql.ToSqlString(null));
        }
        /// <summary>
        /// Builds a column named c. The default and MaxLength are set only when given, so len -1
        /// leaves MaxLength at DataColumn's own default.
        /// </summary>
        static DataColumn Col(Type t, bool nulls = true, object def = null, int len = -1) {
            var c = new DataColumn("c", t) { AllowDBNull = nulls };
            if (def != null) c.DefaultValue = def;
            if (len > 0) c.MaxLength = len;
            return c;
        }
        [Fact]
        public void MapCreateTypeByTypeNullabilityAndDefault() {
            Assert.Equal("bigint", DSql.MapCreateType(Col(typeof(long))));
            Assert.Equal("int not null default 7", DSql.MapCreateType(Col(typeof(int), false, 7)));
            // Without a default, a non-nullable column gets 0, '' or bit 0.
            Assert.Equal("int not null default 0", DSql.MapCreateType(Col(typeof(int), false)));
            Assert.Equal("varchar(max) not null default ''", DSql.MapCreateType(Col(typeof(string), false)));
            Assert.Equal("bit not null default 0", DSql.MapCreateType(Col(typeof(bool), false)));
            Assert.Equal("bit not null default 1", DSql.MapCreateType(Col(typeof(bool), false, true)));
            // A string with MaxLength 50 becomes char(50) and drops not null and its default,
            // while MaxLength 251 on the next line falls back to varchar(max).
            Assert.Equal("char(50)", DSql.MapCreateType(Col(typeof(string), false, "x", 50)));
            Assert.Equal("varchar(max)", DSql.MapCreateType(Col(typeof(string), true, null, 251)));
            Assert.Equal("datetime not null default '2024-03-05T00:00:00'", DSql.MapCreateType(Col(typeof(DateTime), false, new DateTime(2024, 3, 5))));
            Assert.Equal("decimal(18,3)", DSql.MapCreateType(Col(typeof(decimal))));
            // A non-nullable Guid gets no made-up default, unlike int, string and bool.
            Assert.Equal("uniqueidentifier", DSql.MapCreateType(Col(typeof(Guid), false)));
            // ulong maps to char(10).
            Assert.Equal("char(10)", DSql.MapCreateType(Col(typeof(ulong))));
        }
    }
}
