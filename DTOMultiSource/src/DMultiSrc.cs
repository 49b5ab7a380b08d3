using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using FirebirdSql.Data.FirebirdClient;
using MySql.Data.MySqlClient;
using Oracle.ManagedDataAccess.Client;
using DTOSys;
using DTOSql;
using DTOMySql;
using DTOOracle;
using DTOOleDb;
using DTOFirebird;

namespace DTOMultiSource {
    /// <summary>
    /// The data helpers behind one DbConnection: each method hands on to the helper of the
    /// connection's engine (DSql, DOracle, DMySql, DOleDb, DFirebird). A connection of any other
    /// kind throws NotSupportedException.
    /// </summary>
    public static class DMultiSrc {

        /// <summary>
        /// Retrieves dataset from db through the helper of the connection's engine
        /// </summary>
        /// <param name="cn">Active and Open connection</param>
        /// <param name="Command">The SQL Select Command</param>
        /// <param name="Key">The Primari Key column name</param>
        /// <returns>A datatable</returns>
        public static DataTable Select(DbConnection cn, string Command, string Key = "") {
            if (cn is SqlConnection) return DSql.Select((SqlConnection)cn, Command, Key);
            if (cn is OracleConnection) return DOracle.Select((OracleConnection)cn, Command, Key);
            if (cn is MySqlConnection) return DMySql.Select((MySqlConnection)cn, Command, Key);
            if (cn is OleDbConnection) return DOleDb.Select((OleDbConnection)cn, Command, Key);
            if (cn is FbConnection) return DFirebird.Select((FbConnection)cn, Command, Key);
            throw Unsupported(cn);
        }

        /// <summary>
        /// Same, with parameters; their names follow the engine ("@name", ":name", or a
        /// positional "?" for OLE DB).
        /// </summary>
        public static DataTable Select(DbConnection cn, string Command, IEnumerable<DataAccessParameter> Parameters, string Key = "") {
            if (cn is SqlConnection) return DSql.Select((SqlConnection)cn, Command, Parameters, Key);
            if (cn is OracleConnection) return DOracle.Select((OracleConnection)cn, Command, Parameters, Key);
            if (cn is MySqlConnection) return DMySql.Select((MySqlConnection)cn, Command, Parameters, Key);
            if (cn is OleDbConnection) return DOleDb.Select((OleDbConnection)cn, Command, Parameters, Key);
            if (cn is FbConnection) return DFirebird.Select((FbConnection)cn, Command, Parameters, Key);
            throw Unsupported(cn);
        }

        /// <summary>
        /// The table name quoted for the connection's engine, quote characters doubled inside,
        /// e.g. `my``table` for MySQL; SQL Server names get the dbo schema: dbo.[orders].
        /// </summary>
        public static string TranTableName(DbConnection cn, string Table) {
            string _Tb = Table ?? "";
            switch (SourceTypeFromConnection(cn)) {
                case "oracle":
                case "firebird":
                    return "\"" + _Tb.Replace("\"", "\"\"") + "\"";
                case "mysql":
                    return "`" + _Tb.Replace("`", "``") + "`";
                case "msaccess":
                    return "[" + _Tb.Replace("]", "]]") + "]";
                default:
                    return "dbo.[" + _Tb.Replace("]", "]]") + "]";
            }
        }

        /// <summary>
        /// The source type name the filters switch on: "mssql", "oracle", "mysql", "msaccess" or
        /// "firebird"; "" for any other connection.
        /// </summary>
        public static string SourceTypeFromConnection(DbConnection cn) {
            if (cn is SqlConnection) return "mssql";
            if (cn is OracleConnection) return "oracle";
            if (cn is MySqlConnection) return "mysql";
            if (cn is OleDbConnection) return "msaccess";
            if (cn is FbConnection) return "firebird";
            return "";
        }

        /// <summary>
        /// Verifies table exists, by the rule of the connection's helper
        /// </summary>
        /// <param name="cn">Active and Open connection</param>
        /// <param name="_tbl">Table name to search</param>
        /// <param name="dbname">Database name</param>
        public static bool TableExists(DbConnection cn, string _tbl, string dbname = "") {
            if (cn is SqlConnection) return DSql.TableExists((SqlConnection)cn, _tbl, dbname);
            if (cn is OracleConnection) return DOracle.TableExists((OracleConnection)cn, _tbl, dbname);
            if (cn is MySqlConnection) return DMySql.TableExists((MySqlConnection)cn, _tbl, dbname);
            if (cn is OleDbConnection) return DOleDb.TableExists((OleDbConnection)cn, _tbl, dbname);
            if (cn is FbConnection) return DFirebird.TableExists((FbConnection)cn, _tbl, dbname);
            throw Unsupported(cn);
        }

        private static NotSupportedException Unsupported(DbConnection cn) {
            return new NotSupportedException("Unsupported connection type: " + (cn == null ? "null" : cn.GetType().Name));
        }
    }
}
