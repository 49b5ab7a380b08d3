using System;
using FirebirdSql.Data.FirebirdClient;
using MySql.Data.MySqlClient;
namespace ARP.Tests.Db {
    // Connections to the test servers started by tests/servers.sh; ARP_MYSQL / ARP_FIREBIRD override.
    static class DbEnv {
        public static string MySql = Environment.GetEnvironmentVariable("ARP_MYSQL")
            ?? "Server=127.0.0.1;Port=3306;Database=arp_test;Uid=arp;Pwd=arp;";
        public static string Firebird = Environment.GetEnvironmentVariable("ARP_FIREBIRD")
            ?? "DataSource=127.0.0.1;Port=3050;Database=/var/lib/firebird/3.0/data/arp_test.fdb;User=ARP;Password=arp;Charset=UTF8;Pooling=false";
        public static MySqlConnection OpenMySql() { var cn = new MySqlConnection(MySql); cn.Open(); return cn; }
        public static FbConnection OpenFirebird() { var cn = new FbConnection(Firebird); cn.Open(); return cn; }
        // Firebird keeps a table in use while the attachment that read it is open, so tests drop
        // their tables through a new connection after closing the one they used, in a transaction
        // that waits for the old attachment's lock to go.
        public static void DropFirebird(FbConnection used, string quotedTable) {
            used.Close();
            using var cn = OpenFirebird();
            using var tr = cn.BeginTransaction(new FbTransactionOptions { TransactionBehavior = FbTransactionBehavior.Wait | FbTransactionBehavior.ReadCommitted | FbTransactionBehavior.RecVersion, WaitTimeout = TimeSpan.FromSeconds(20) });
            using var cmd = new FbCommand("drop table " + quotedTable, cn, tr);
            cmd.ExecuteNonQuery(); tr.Commit();
        }
        public static string NewName(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper(); }
    }
}
