using FirebirdSql.Data.FirebirdClient;
using System;
using System.Collections.Generic;
using System.Data;
using DTOSys;

namespace DTOFirebird {
    /// <summary>
    /// Static helpers over an open FbConnection; callers own opening and closing it. Commands run
    /// without an explicit transaction, so the provider commits each one on its own.
    /// </summary>
    public class DFirebird {

        /// <summary>
        /// Retrieves dataset from db
        /// </summary>
        /// <param name="cn">Active and Open connection</param>
        /// <param name="Command">The SQL Select Command</param>
        /// <param name="Key">The Primari Key column name</param>
        /// <returns>A datatable</returns>
        public static DataTable Select(FbConnection cn, string Command, string Key = "") {
            using (FbCommand _SelectCommand = new FbCommand(Command)) {
                DataTable _Table = new DataTable();
                // A timeout of zero means the command waits without limit.
                _SelectCommand.CommandTimeout = 0;
                _SelectCommand.Connection = cn;
                using (FbDataAdapter _Adapter = new FbDataAdapter(_SelectCommand)) {
                    // FillSchema runs before Fill so column types and any key the schema reports
                    // are set on the table; Fill then merges rows by that key.
                    _Adapter.FillSchema(_Table, SchemaType.Mapped);
                    _Adapter.Fill(_Table);
                    // The select text is stored on the table, as the other helpers do.
                    _Table.ExtendedProperties.Add("SelectCommand", Command);
                    // An empty Key keeps whatever key FillSchema found; a name not in the result
                    // gives a null column and the assignment throws.
                    if (Key != "")
                        _Table.PrimaryKey = new DataColumn[] { _Table.Columns[Key] };

                    return _Table;
                }
            }
        }

        public static DataTable Select(FbConnection cn, string Command, IEnumerable<DataAccessParameter> Parameters, string Key = "") {
            using (FbCommand _SelectCommand = new FbCommand(Command)) {
                DataTable _Table = new DataTable();
                _SelectCommand.CommandTimeout = 0;
                _SelectCommand.Connection = cn;
                // Named parameters: "@name" in the text takes the parameter of that name.
                foreach (DataAccessParameter _P in Parameters) {
                    _SelectCommand.Parameters.AddWithValue(_P.ParameterName, _P.Value);
                }
                using (FbDataAdapter _Adapter = new FbDataAdapter(_SelectCommand)) {
                    _Adapter.FillSchema(_Table, SchemaType.Mapped);
                    _Adapter.Fill(_Table);
                    _Table.ExtendedProperties.Add("SelectCommand", Command);
                    _Table.ExtendedProperties.Add("SelectParameters", Parameters);
                    if (Key != "")
                        _Table.PrimaryKey = new DataColumn[] { _Table.Columns[Key] };

                    return _Table;
                }
            }
        }

        /// <summary>
        /// Verifies table exists
        /// </summary>
        /// <param name="cn">Active and Open connection</param>
        /// <param name="_tbl">Table name to search, as stored (the suite quotes Firebird names, so
        /// case counts: an unquoted table is stored in upper case)</param>
        /// <param name="dbname">Not used: a Firebird connection reaches one database file</param>
        /// <returns>True if a table or view of that name is in the database.</returns>
        public static bool TableExists(FbConnection cn, string _tbl, string dbname = "") {
            _tbl = _tbl.Trim();
            using (FbCommand cmd = new FbCommand("Select Count(*) from RDB$RELATIONS Where RDB$RELATION_NAME=@tbl")) {
                cmd.Parameters.AddWithValue("@tbl", _tbl);
                cmd.Connection = cn;
                return Convert.ToInt64(cmd.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Runs a non-query Sql command
        /// </summary>
        /// <param name="cn">An open and valid connection</param>
        /// <param name="Command">SQL Command. Note, this is a non-query command, no datatable data is expecte to return.</param>
        public static void Execute(FbConnection cn, string Command) {
            using (FbCommand _Cmd = new FbCommand(Command)) {
                _Cmd.CommandTimeout = 0;
                _Cmd.Connection = cn;
                _Cmd.CommandType = CommandType.Text;
                _Cmd.ExecuteNonQuery();
            }
        }

    }
}
