/*
 * Runs DMultiSrcWPF.TestConnection and ExecuteSqlCommand against the MySQL and Firebird test
 * servers. Success answers an empty string and failure answers the provider's own exception
 * message. Conn, Open and Scalar reach the same servers directly, so each expected message is
 * first taken from the provider and then compared with DMultiSrcWPF's answer.
 */
using System;
using System.Data.Common;
using ARP.Tests.Db;
using DTOMultiSourceWPF;
using FirebirdSql.Data.FirebirdClient;
using MySql.Data.MySqlClient;
using Xunit;

namespace ARP.Tests.MultiSrcWPF {
    // DMultiSrcWPF.TestConnection / ExecuteSqlCommand on the servers of tests/servers.sh (DbEnv).
    [Collection("Firebird")]
    public class DMultiSrcWPFTests {
        /// <summary>
        /// Any type but "mysql" gets the Firebird string. A given pwd replaces the Password key
        /// through the provider's own builder.
        /// </summary>
        static string Conn(string tp, string pwd = null) {
            DbConnectionStringBuilder b = tp == "mysql"
                ? new MySqlConnectionStringBuilder(DbEnv.MySql)
                : new FbConnectionStringBuilder(DbEnv.Firebird);
            if (pwd != null) b["Password"] = pwd;
            return b.ConnectionString;
        }
        /// <summary>
        /// Any type but "mysql" opens Firebird; the caller disposes the connection.
        /// </summary>
        static DbConnection Open(string tp, string cs) {
            DbConnection cn = tp == "mysql" ? new MySqlConnection(cs) : new FbConnection(cs);
            cn.Open();
            return cn;
        }
        /// <summary>
        /// Each call opens its own connection and disposes it afterwards.
        /// </summary>
        static object Scalar(string tp, string sql) {
            using (DbConnection cn = Open(tp, Conn(tp)))
            using (DbCommand cmd = cn.CreateCommand()) {
                cmd.CommandText = sql;
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// " Firebird " checks that DMultiSrcWPF trims and ignores case, while the helpers get the
        /// trimmed, lower-case tp.
        /// </summary>
        [Theory, InlineData("mysql"), InlineData(" Firebird ")]
        public void GoodConnection_TestsEmpty_AndRunsCommand(string dbtp) {
            string tp = dbtp.Trim().ToLower(), cs = Conn(tp);
            string tab = DbEnv.NewName("T_MSW");
            Assert.Equal("", DMultiSrcWPF.TestConnection(dbtp, cs));
            Assert.Equal("", DMultiSrcWPF.ExecuteSqlCommand(dbtp, cs, "create table " + tab + " (n integer)"));
            try {
                Assert.Equal("", DMultiSrcWPF.ExecuteSqlCommand(dbtp, cs, "insert into " + tab + " (n) values (7)"));
                // Convert.ToInt64 accepts whichever numeric type each provider returns for the
                // sum.
                Assert.Equal(7L, Convert.ToInt64(Scalar(tp, "select sum(n) from " + tab)));
            }
            finally { DMultiSrcWPF.ExecuteSqlCommand(dbtp, cs, "drop table " + tab); }
        }

        [Theory, InlineData("mysql"), InlineData("firebird")]
        public void BadConnection_GivesProviderMessage(string tp) {
            string bad = Conn(tp, "wrong-password");
            // The expected message comes from opening with the wrong password directly through the
            // provider.
            string msg = Assert.ThrowsAny<DbException>(() => Open(tp, bad)).Message;
            Assert.Equal(msg, DMultiSrcWPF.TestConnection(tp, bad));
            Assert.Equal(msg, DMultiSrcWPF.ExecuteSqlCommand(tp, bad, "create table T_MSW_NEVER (n integer)"));
        }

        [Fact]
        public void AccessConnectionIsTried_NotReportedAsSuccess() {
            // OLE DB runs on Windows only: here the attempt throws, but it must not answer "".
            string r;
            try { r = DMultiSrcWPF.TestConnection("msaccess", "Provider=NoSuch;Data Source=none.mdb"); }
            catch (PlatformNotSupportedException) { r = null; }
            // The null from the caught exception also passes, because only an empty answer fails.
            Assert.NotEqual("", r);
        }

        [Theory, InlineData("mysql"), InlineData("firebird")]
        public void FailingCommand_GivesProviderMessage(string tp) {
            const string sql = "drop table T_MSW_NO_SUCH_TABLE";
            // Dropping a missing table throws in the provider, and that message is the expected
            // answer.
            string msg = Assert.ThrowsAny<DbException>(() => Scalar(tp, sql)).Message;
            Assert.Equal(msg, DMultiSrcWPF.ExecuteSqlCommand(tp, Conn(tp), sql));
        }
    }
}
