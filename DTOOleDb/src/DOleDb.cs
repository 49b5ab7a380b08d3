using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using DTOSys;

namespace DTOOleDb {
    /// <summary>
    /// Static helpers over an open OleDbConnection (MS Access files); callers own opening and
    /// closing it. OLE DB parameters are positional: each "?" in the text takes the next parameter
    /// in list order, whatever its name.
    /// </summary>
    public class DOleDb {

        /// <summary>
        /// Retrieves dataset from db
        /// </summary>
        /// <param name="cn">Active and Open connection</param>
        /// <param name="Command">The SQL Select Command</param>
        /// <param name="Key">The Primari Key column name</param>
        /// <returns>A datatable</returns>
        public static DataTable Select(OleDbConnection cn, string Command, string Key = "") {
            using (OleDbCommand _SelectCommand = new OleDbCommand(Command)) {
                DataTable _Table = new DataTable();
                // A timeout of zero means the command waits without limit.
                _SelectCommand.CommandTimeout = 0;
                _SelectCommand.Connection = cn;
                using (OleDbDataAdapter _Adapter = new OleDbDataAdapter(_SelectCommand)) {
                    // FillSchema runs before Fill so column types and any key the schema reports
                    // are set on the table.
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

        public static DataTable Select(OleDbConnection cn, string Command, IEnumerable<DataAccessParameter> Parameters, string Key = "") {
            using (OleDbCommand _SelectCommand = new OleDbCommand(Command)) {
                DataTable _Table = new DataTable();
                _SelectCommand.CommandTimeout = 0;
                _SelectCommand.Connection = cn;
                // Added in list order, which is the order of the "?" markers.
                foreach (DataAccessParameter _P in Parameters) {
                    _SelectCommand.Parameters.AddWithValue(_P.ParameterName, _P.Value);
                }
                using (OleDbDataAdapter _Adapter = new OleDbDataAdapter(_SelectCommand)) {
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
        /// <param name="_tbl">Table name to search</param>
        /// <param name="dbname">Catalog name; empty for the connection's own file</param>
        /// <returns>True if the provider lists a table of that name.</returns>
        public static bool TableExists(OleDbConnection cn, string _tbl, string dbname = "") {
            _tbl = _tbl.Trim();
            // The provider's table list is filtered by catalog, schema, name and type, so the name
            // never becomes part of SQL text. Only real tables count, not views or system tables.
            using (DataTable _Tables = cn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { dbname == "" ? null : dbname, null, _tbl, "TABLE" })) {
                return _Tables != null && _Tables.Rows.Count > 0;
            }
        }

        /// <summary>
        /// Runs a non-query Sql command
        /// </summary>
        /// <param name="cn">An open and valid connection</param>
        /// <param name="Command">SQL Command. Note, this is a non-query command, no datatable data is expecte to return.</param>
        public static void Execute(OleDbConnection cn, string Command) {
            using (OleDbCommand _Cmd = new OleDbCommand(Command)) {
                _Cmd.CommandTimeout = 0;
                _Cmd.Connection = cn;
                _Cmd.CommandType = CommandType.Text;
                _Cmd.ExecuteNonQuery();
            }
        }

    }
}
