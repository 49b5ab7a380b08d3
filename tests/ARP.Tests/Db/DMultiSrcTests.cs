/*
 * Checks that DMultiSrc tells the engine from the connection's type and quotes table names for it.
 * It then runs existence checks, selects with and without parameters and a row-limited select
 * against a live MariaDB table and a live Firebird table. Each engine test builds a table name
 * that holds that engine's own quote character and checks the quoted form. It then hands the
 * create statement, a limit query in the engine's syntax and the name TableExists expects to the
 * shared RunOn, which drops the table in its finally block. A third test checks SQL Server and
 * Oracle on connections that are never opened, and the empty answer for an unknown connection
 * type.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Common;
using System.Data.SqlClient;
using DTOMultiSource;
using DTOSys;
using Xunit;
namespace ARP.Tests.Db {
    /// <summary>
    /// Shares an xUnit collection with DMultiSrcWPFTests, so xUnit runs these tests one after
    /// another with those rather than in parallel.
    /// </summary>
    [Collection("Firebird")]
    public class DMultiSrcTests {
        // Runs the calls FilterBrowseContainer and AmazonProductListCtrl make, on a table whose name
        // holds the engine's quote character, so quoting and doubling must be right to reach it.
        // Parameters are named without "@", as the DTFilter classes name them.
        // TableExists takes the name as each helper wants it: DMySql the SQL name, DFirebird the stored one.
        static void RunOn(DbConnection cn, string type, string table, string create, string limitSelect, string existsName) {
            // The create runs before the try, so a failed create throws before any drop is tried.
            // The same command object is reused for the inserts and for the MariaDB drop.
            DbCommand cmd = cn.CreateCommand(); cmd.CommandText = create; cmd.ExecuteNonQuery();
            try {
                Assert.Equal(type, DMultiSrc.SourceTypeFromConnection(cn));
                Assert.True(DMultiSrc.TableExists(cn, existsName, ""));
                Assert.False(DMultiSrc.TableExists(cn, "NO_SUCH_TABLE_X", ""));
                // Where 1=2 returns no rows but still yields the column schema, so this proves the
                // quoted name reaches the table and both columns come back.
                DataTable dt = DMultiSrc.Select(cn, "Select * from " + DMultiSrc.TranTableName(cn, table) + " Where 1=2", "");
                Assert.Equal(0, dt.Rows.Count);
                Assert.Equal(2, dt.Columns.Count);
                cmd.CommandText = "insert into " + DMultiSrc.TranTableName(cn, table) + " values (1,'a')"; cmd.ExecuteNonQuery();
                cmd.CommandText = "insert into " + DMultiSrc.TranTableName(cn, table) + " values (2,'b')"; cmd.ExecuteNonQuery();
                // Both inserted rows come back, because the limit of 1000 is above the two rows in
                // the table.
                Assert.Equal(2, DMultiSrc.Select(cn, limitSelect, "").Rows.Count);
                var parms = new List<DataAccessParameter> { new DataAccessParameter { ParameterName = "p", Value = "b" } };
                DataTable one = DMultiSrc.Select(cn, "Select * from " + DMultiSrc.TranTableName(cn, table) + " Where NM=@p", parms, "");
                // Only the row with NM = 'b' matches, so exactly one row comes back, and its ID is
                // 2.
                Assert.Equal(2, System.Convert.ToInt32(Assert.Single(one.Rows.Cast<DataRow>())["ID"]));
            } finally {
                // On Firebird, DropFirebird closes cn and drops the table on a fresh connection,
                // so cn is closed once RunOn returns.
                if (cn is FirebirdSql.Data.FirebirdClient.FbConnection) { DbEnv.DropFirebird((FirebirdSql.Data.FirebirdClient.FbConnection)cn, DMultiSrc.TranTableName(cn, table)); }
                else { cmd.CommandText = "drop table " + DMultiSrc.TranTableName(cn, table); cmd.ExecuteNonQuery(); }
            }
        }
        [Fact]
        public void EachMethodOnMariaDb() {
            using var cn = DbEnv.OpenMySql();
            string t = DbEnv.NewName("q`t");
            // The backtick in the name is doubled inside the backtick quotes, for example
            // q`tABCD1234 becomes `q``tABCD1234`.
            Assert.Equal("`" + t.Replace("`", "``") + "`", DMultiSrc.TranTableName(cn, t));
            // MariaDB's TableExists is given the quoted SQL name, which is the same text the
            // create statement uses.
            RunOn(cn, "mysql", t, "create table " + DMultiSrc.TranTableName(cn, t) + " (ID int primary key, NM varchar(5))",
                "Select * From " + DMultiSrc.TranTableName(cn, t) + " Limit 1000", DMultiSrc.TranTableName(cn, t));
        }
        [Fact]
        public void EachMethodOnFirebird() {
            using var cn = DbEnv.OpenFirebird();
            string t = DbEnv.NewName("Q\"T");
            // Firebird doubles the double quote inside double quotes, for example Q"TABCD1234
            // becomes "Q""TABCD1234".
            Assert.Equal("\"" + t.Replace("\"", "\"\"") + "\"", DMultiSrc.TranTableName(cn, t));
            // Firebird limits rows with First rather than Limit, and its TableExists gets the raw
            // name t as stored, not the quoted one.
            RunOn(cn, "firebird", t, "create table " + DMultiSrc.TranTableName(cn, t) + " (ID integer not null primary key, NM varchar(5))",
                "Select First 1000 * From " + DMultiSrc.TranTableName(cn, t), t);
        }
        [Fact]
        public void OtherEnginesTypeAndQuoting() {
            // An empty SqlConnection is never opened, because only its type is needed to pick the
            // engine and the quoting.
            using var sq = new SqlConnection();
            Assert.Equal("mssql", DMultiSrc.SourceTypeFromConnection(sq));
            // The name gets the dbo schema prefix and brackets, and the closing bracket inside it
            // is doubled: a]b becomes dbo.[a]]b].
            Assert.Equal("dbo.[a]]b]", DMultiSrc.TranTableName(sq, "a]b"));
            using var or = new Oracle.ManagedDataAccess.Client.OracleConnection();
            Assert.Equal("oracle", DMultiSrc.SourceTypeFromConnection(or));
            Assert.Equal("\"a\"\"b\"", DMultiSrc.TranTableName(or, "a\"b"));
            // A DbConnection type from no known provider maps to an empty source type.
            Assert.Equal("", DMultiSrc.SourceTypeFromConnection(new FakeConnection()));
        }
        /// <summary>
        /// A minimal DbConnection whose members do nothing or return empty values. CreateDbCommand
        /// returns null, so it is only good for type checks.
        /// </summary>
        class FakeConnection : DbConnection {
            public override string ConnectionString { get; set; }
            public override string Database => "";
            public override string DataSource => "";
            public override string ServerVersion => "";
            public override ConnectionState State => ConnectionState.Closed;
            public override void ChangeDatabase(string databaseName) { }
            public override void Close() { }
            public override void Open() { }
            protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => null;
            protected override DbCommand CreateDbCommand() => null;
        }
    }
}
