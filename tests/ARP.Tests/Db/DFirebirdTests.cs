using System.Collections.Generic;
using System.Data;
using System.Linq;
using DTOFirebird;
using DTOSys;
using FirebirdSql.Data.FirebirdClient;
using Xunit;
namespace ARP.Tests.Db {
    // Firebird tests run one after another: concurrent DDL on one database conflicts.
    [Collection("Firebird")]
    public class DFirebirdTests {
        static string MakeTable(FbConnection cn) {
            string t = DbEnv.NewName("T_");
            DFirebird.Execute(cn, "create table " + t + " (ID integer not null primary key, NAME varchar(20), QTY integer)");
            DFirebird.Execute(cn, "insert into " + t + " values (1,'a',5)");
            DFirebird.Execute(cn, "insert into " + t + " values (2,'b',15)");
            DFirebird.Execute(cn, "insert into " + t + " values (3,'c',25)");
            return t;
        }
        [Fact]
        public void SelectFormsKeyTableExistsAndExecute() {
            using var cn = DbEnv.OpenFirebird(); string t = MakeTable(cn);
            try {
                DataTable all = DFirebird.Select(cn, "select * from " + t);
                Assert.Equal(3, all.Rows.Count);
                Assert.Equal("ID", Assert.Single(all.PrimaryKey).ColumnName);
                Assert.Equal("select * from " + t, all.ExtendedProperties["SelectCommand"]);
                var dap = new List<DataAccessParameter> { new DataAccessParameter { ParameterName = "@q", Value = 10 } };
                DataTable byDap = DFirebird.Select(cn, "select NAME, QTY from " + t + " where QTY>@q order by QTY", dap, "NAME");
                Assert.Equal(new object[] { "b", "c" }, byDap.Rows.Cast<DataRow>().Select(r => r["NAME"]).ToArray());
                Assert.Equal("NAME", Assert.Single(byDap.PrimaryKey).ColumnName);
                // Names are matched as stored: unquoted tables are stored in upper case.
                Assert.True(DFirebird.TableExists(cn, " " + t + " ", ""));
                Assert.False(DFirebird.TableExists(cn, t.ToLower(), ""));
                Assert.False(DFirebird.TableExists(cn, t + "_NONE", ""));
                DFirebird.Execute(cn, "delete from " + t + " where ID=1");
                Assert.Equal(2, DFirebird.Select(cn, "select * from " + t).Rows.Count);
            } finally { DbEnv.DropFirebird(cn, t); }
        }
    }
}
