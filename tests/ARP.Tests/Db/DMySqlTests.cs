/*
 * Exercises DMySql on the live MySQL test server, using a table that MakeTable creates for each
 * test and each finally block drops. It covers the three Select parameter forms, the primary key
 * and the SelectCommand extended property on the result, and SaveChanges writing edits back. It
 * also covers TableExists with its ErrorMessage and the Execute overloads. The save test only
 * edits tables that came from DMySql.Select, so they already carry a key and the select text.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DTOMySql;
using DTOSys;
using MySql.Data.MySqlClient;
using Xunit;
namespace ARP.Tests.Db {
    public class DMySqlTests {
        /// <summary>
        /// Builds a uniquely named table with three rows whose qty values are 5, 15 and 25, which
        /// the filters below count on.
        /// </summary>
        static string MakeTable(MySqlConnection cn) {
            string t = DbEnv.NewName("t_");
            DMySql.Execute(cn, "create table " + t + " (id int primary key, name varchar(20), qty int)");
            DMySql.Execute(cn, "insert into " + t + " values (1,'a',5),(2,'b',15),(3,'c',25)");
            return t;
        }
        [Fact]
        public void SelectFormsAndKey() {
            using var cn = DbEnv.OpenMySql(); string t = MakeTable(cn);
            try {
                DataTable all = DMySql.Select(cn, "select * from " + t);
                Assert.Equal(3, all.Rows.Count);
                // With no key column named, the result's PrimaryKey is the table's primary key
                // column id.
                Assert.Equal("id", Assert.Single(all.PrimaryKey).ColumnName);
                Assert.Equal("select * from " + t, all.ExtendedProperties["SelectCommand"]);
                // Each parameter is a { name, value } array. qty>10 matches the rows with qty 15
                // and 25, which gives 2.
                DataTable arr = DMySql.Select(cn, "select * from " + t + " where qty>@q", new object[][] { new object[] { "@q", 10 } });
                Assert.Equal(2, arr.Rows.Count);
                var dap = new List<DataAccessParameter> { new DataAccessParameter { ParameterName = "@n", Value = "b" } };
                // The fourth argument sets the key to name, which is needed because this select
                // does not return id.
                DataTable byDap = DMySql.Select(cn, "select name, qty from " + t + " where name=@n", dap, "name");
                Assert.Equal(15, Assert.Single(byDap.Rows.Cast<DataRow>()).Field<int>("qty"));
                Assert.Equal("name", Assert.Single(byDap.PrimaryKey).ColumnName);
            } finally { DMySql.Execute(cn, "drop table " + t); }
        }
        [Fact]
        public void SaveChangesWritesInsertChangeDeleteThroughStoredSelect() {
            using var cn = DbEnv.OpenMySql(); string t = MakeTable(cn);
            try {
                // qty<20 loads only ids 1 and 2, so row 3 is not in the DataTable at all.
                DataTable ta = DMySql.Select(cn, "select * from " + t + " where qty<@q", new object[][] { new object[] { "@q", 20 } });
                // Rows.Find by id works only because Select set id as the PrimaryKey.
                ta.Rows.Find(1)["name"] = "A2";
                ta.Rows.Find(2).Delete();
                ta.Rows.Add(4, "d", 1);
                // After the save, id 1 is renamed A2, id 2 is deleted, id 3 is untouched and id 4
                // is added, so the names in id order are A2, c, d.
                DMySql.SaveChanges(cn, ta);
                DataTable back = DMySql.Select(cn, "select * from " + t + " order by id");
                Assert.Equal(new object[] { "A2", "c", "d" }, back.Rows.Cast<DataRow>().Select(r => r["name"]).ToArray());
                // A table selected with DataAccessParameters is saved through them as well.
                DataTable td = DMySql.Select(cn, "select * from " + t + " where id=@id", new List<DataAccessParameter> { new DataAccessParameter { ParameterName = "@id", Value = 3 } });
                // Changes qty of the only row, id 3, to 99; the check below reads it back from the
                // server.
                td.Rows[0]["qty"] = 99;
                DMySql.SaveChanges(cn, td);
                Assert.Equal(99, DMySql.Select(cn, "select qty from " + t + " where id=3").Rows[0].Field<int>("qty"));
            } finally { DMySql.Execute(cn, "drop table " + t); }
        }
        [Fact]
        public void TableExistsPresentAbsentAndRefusedName() {
            using var cn = DbEnv.OpenMySql(); string t = MakeTable(cn);
            try {
                // The spaces around the name are trimmed before the lookup.
                Assert.True(DMySql.TableExists(cn, " " + t + " "));
                // The third argument names the schema; here it is the connection's own database.
                Assert.True(DMySql.TableExists(cn, t, cn.Database));
                Assert.False(DMySql.TableExists(cn, t + "_none"));
                // A missing table leaves a non-empty ErrorMessage, which is static state that the
                // next calls overwrite.
                Assert.NotEqual("", DMySql.ErrorMessage);
                // A name containing a semicolon and spaces is refused with its own message and is
                // not run, as the following TableExists call on the same table shows.
                Assert.False(DMySql.TableExists(cn, t + "; drop table " + t));
                Assert.Equal("Invalid table name", DMySql.ErrorMessage);
                Assert.True(DMySql.TableExists(cn, t));
            } finally { DMySql.Execute(cn, "drop table " + t); }
        }
        [Fact]
        public void ExecuteEachForm() {
            using var cn = DbEnv.OpenMySql(); string t = MakeTable(cn);
            try {
                // The plain form with no parameters sets qty to 0 for id 1, which is checked as
                // the first row below.
                DMySql.Execute(cn, "update " + t + " set qty=0 where id=1");
                // Rows are { name, value, DbType, size, direction }; a sixth DbType wins over the third.
                DMySql.Execute(cn, "update " + t + " set name=@n where id=@id", new object[,] {
                    { "@n", "xy", DbType.String, 20, ParameterDirection.Input, null },
                    { "@id", "2", null, null, null, DbType.Int32 } }, CommandType.Text);
                // Deleting id 3 leaves ids 1 and 2, so the first row carries qty 0 and the second
                // row carries the name xy.
                DMySql.Execute(cn, "delete from " + t + " where id=@id", new List<DataAccessParameter> { new DataAccessParameter { ParameterName = "@id", Value = 3 } }, CommandType.Text);
                DataTable back = DMySql.Select(cn, "select * from " + t + " order by id");
                Assert.Equal(2, back.Rows.Count);
                Assert.Equal(0, back.Rows[0].Field<int>("qty"));
                Assert.Equal("xy", back.Rows[1]["name"]);
            } finally { DMySql.Execute(cn, "drop table " + t); }
        }
    }
}
