/*
 * Static helpers that run MySQL queries and commands over a connection the caller has already
 * opened. Each Select overload fills a DataTable with schema and rows, then stores the select text
 * and any parameter collection in the table's ExtendedProperties. SaveChanges reads those entries
 * back to rebuild the same select, lets a MySqlCommandBuilder derive the write commands from it,
 * and pushes the table's pending row changes, so it needs a table that came from Select.
 * TableExists probes a table with a query that returns no rows and reports failures through the
 * shared static ErrorMessage, while the Execute overloads run non-query statements. Every command
 * here sets CommandTimeout to 0, which in ADO.NET means no time limit.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using DTOSys;

namespace DTOMySql {
    public class DMySql {
        public static string ConnString = "";
        /// <summary>
        /// Static and shared by every caller in the process; among the shown methods, only
        /// TableExists writes it.
        /// </summary>
        public static string ErrorMessage = "";

        /// <summary>
        /// Retrieves dataset from db
        /// </summary>
        /// <param name="cn">Active and Open connection</param>
        /// <param name="Command">The SQL Select Command</param>
        /// <param name="Key">The Primari Key column name</param>
        /// <returns>A datatable</returns>
        public static DataTable Select(MySqlConnection cn, string Command, string Key = "") {
            using (MySqlCommand _SelectCommand = new MySqlCommand(Command)) {
                DataTable _Table = new DataTable();
                _SelectCommand.CommandTimeout = 0;
                _SelectCommand.Connection = cn;
                using (MySqlDataAdapter _Adapter = new MySqlDataAdapter(_SelectCommand)) {
                    // Loading the schema before the rows gives the table typed columns and any key
                    // the server reports, so Update can later find rows; a non-empty Key then
                    // replaces that key.
                    _Adapter.FillSchema(_Table, SchemaType.Mapped);
                    _Adapter.Fill(_Table);
                    // SaveChanges reads this entry to rebuild the select, and throws if it is
                    // absent.
                    _Table.ExtendedProperties.Add("SelectCommand", Command);
                    if (Key != "")
                        _Table.PrimaryKey = new DataColumn[] { _Table.Columns[Key] };

                    return _Table;
                }
            }
        }

        public static DataTable Select(MySqlConnection cn, string Command, object[][] Parameters, string Key = "") {
            using (MySqlCommand _SelectCommand = new MySqlCommand(Command)) {
                DataTable _Table = new DataTable();
                _SelectCommand.CommandTimeout = 0;
                _SelectCommand.Connection = cn;
                // Each inner array holds the parameter name at index 0, which must be a string,
                // and the value at index 1; any further elements are ignored.
                foreach (object[] _P in Parameters) {
                    _SelectCommand.Parameters.AddWithValue((string)_P[0], _P[1]);
                }
                using (MySqlDataAdapter _Adapter = new MySqlDataAdapter(_SelectCommand)) {
                    _Adapter.FillSchema(_Table, SchemaType.Mapped);
                    _Adapter.Fill(_Table);
                    _Table.ExtendedProperties.Add("SelectCommand", Command);
                    // The same array object is stored so that SaveChanges can add identical
                    // parameters when it rebuilds the select.
                    _Table.ExtendedProperties.Add("SelectParameters", Parameters);
                    if (Key != "")
                        _Table.PrimaryKey = new DataColumn[] { _Table.Columns[Key] };

                    return _Table;
                }
            }
        }

        public static DataTable Select(MySqlConnection cn, string Command, IEnumerable<DataAccessParameter> Parameters, string Key = "") {
            using (MySqlCommand _SelectCommand = new MySqlCommand(Command)) {
                DataTable _Table = new DataTable();
                _SelectCommand.CommandTimeout = 0;
                _SelectCommand.Connection = cn;
                foreach (DataAccessParameter _P in Parameters) {
                    _SelectCommand.Parameters.AddWithValue(_P.ParameterName, _P.Value);
                }
                using (MySqlDataAdapter _Adapter = new MySqlDataAdapter(_SelectCommand)) {
                    _Adapter.FillSchema(_Table, SchemaType.Mapped);
                    _Adapter.Fill(_Table);
                    _Table.ExtendedProperties.Add("SelectCommand", Command);
                    // The sequence is enumerated once above and again by SaveChanges, so it must
                    // give the same parameters both times.
                    _Table.ExtendedProperties.Add("SelectParameters", Parameters);
                    if (Key != "")
                        _Table.PrimaryKey = new DataColumn[] { _Table.Columns[Key] };

                    return _Table;
                }
            }
        }

        /// <summary>
        /// Updates saved dataset to the database
        /// </summary>
        /// <param name="cn">Active and Open connection</param>
        /// <param name="Table">The Dataset to save. Must handle Select first for it it initialize DataSet.ExtendedProperties("SelectCommand")</param>
        /// 
        public static void SaveChanges(MySqlConnection cn, DataTable Table) {

            // Uses the select text stored by Select; a table without that entry fails here with a
            // null reference.
            using (MySqlCommand _SelCom = new MySqlCommand(Table.ExtendedProperties["SelectCommand"].ToString())) {
                _SelCom.CommandTimeout = 0;
                _SelCom.Connection = cn;
                using (MySqlDataAdapter _Adapter = new MySqlDataAdapter(_SelCom)) {
                    if (Table.ExtendedProperties.ContainsKey("SelectParameters")) {
                        object _Stored = Table.ExtendedProperties["SelectParameters"];
                        // The stored parameters are tried first as object[][], then as
                        // DataAccessParameter items; any other stored type is ignored and the
                        // select runs without parameters.
                        object[][] _SelectParameters = _Stored as object[][];
                        if (_SelectParameters != null) {
                            foreach (object[] _P in _SelectParameters) {
                                _SelCom.Parameters.AddWithValue((string)_P[0], _P[1]);
                            }
                        } else if (_Stored is IEnumerable<DataAccessParameter>) {
                            foreach (DataAccessParameter _P in (IEnumerable<DataAccessParameter>)_Stored) {
                                _SelCom.Parameters.AddWithValue(_P.ParameterName, _P.Value);
                            }
                        }
                    }
                    // The builder attaches itself to the adapter and generates the insert, update
                    // and delete commands from the select when Update runs, so it needs no
                    // variable; the select must return a key column for update and delete to work.
                    new MySqlCommandBuilder(_Adapter);
                    // Writes each Added, Modified and Deleted row of the table through the
                    // generated commands.
                    _Adapter.Update(Table);
                }
            }
        }

        /// <summary>
        /// Verifies database and table exists
        /// </summary>
        /// <param name="cn">Active and Open SqlConnection</param>
        /// <param name="_tbl">Table name to search</param>
        /// <param name="dbname">Database name</param>
        /// <returns>True if table exists and calling user has permissions to access.</returns>
        public static bool TableExists(MySqlConnection cn, string _tbl, string dbname = "") {

            // Example: dbname "sales" and table " orders " give "sales.orders" after the trim
            // below.
            if (dbname != "") dbname = dbname + ".";
            _tbl = _tbl.Trim();
            // The name is placed straight into the SQL text below, so names with spaces, quotes or
            // semicolons are refused before any query runs.
            if (!IsPlainIdentifier(dbname + _tbl)) {
                ErrorMessage = "Invalid table name";
                return false;
            }
            using (MySqlCommand cmd = new MySqlCommand()) {
                cmd.CommandText = "Select * from ";
                // "Where 1=2" matches no rows, so the query succeeds only when the table exists
                // and the user can read it, without transferring any data.
                cmd.CommandText = cmd.CommandText + dbname + _tbl + " Where 1=2";
                cmd.Connection = cn;

                // Cleared before the attempt so that a success does not leave an older message
                // behind.
                ErrorMessage = "";
                try {
                    cmd.ExecuteScalar();
                } catch (Exception ex) {
                    ErrorMessage = ex.Message;
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Allows letters, digits, underscore, dollar, dot and backtick; char.IsLetterOrDigit also
        /// accepts non-Latin letters.
        /// </summary>
        private static bool IsPlainIdentifier(string _Name) {
            if (_Name == null) return false;
            foreach (char _C in _Name) {
                if (!char.IsLetterOrDigit(_C) && _C != '_' && _C != '$' && _C != '.' && _C != '`')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Runs a non-query Sql command
        /// </summary>
        /// <param name="cn">An open and valid connection</param>
        /// <param name="Command">SQL Command. Note, this is a non-query command, no datatable data is expecte to return.</param>
        public static void Execute(MySqlConnection cn, string Command) {
            // The statement runs exactly as given, with no parameters.
            using (MySqlCommand _Cmd = new MySqlCommand(Command)) {
                _Cmd.CommandTimeout = 0;
                _Cmd.Connection = cn;
                _Cmd.CommandType = CommandType.Text;
                _Cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs a non-query SQL command
        /// </summary>
        /// <param name="cn">An open and valid connection</param>
        /// <param name="Command">SQL Command. Note, this is a non-query command, no datatable data is expecte to return.</param>
        /// <param name="_Parameters">Parameter collection object[Rows,Cols] where [Rows][0] is the zero basecol  Command parameter name, [Rows][1]</param>
        /// <param name="_CTp">Command Type</param>
        public static void Execute(MySqlConnection cn, string Command, object[,] _Parameters, CommandType _CTp) {

            // Each row of _Parameters describes one parameter: column 0 is the name, 1 the value,
            // 2 a DbType, 3 a size, 4 a direction, and an optional column 5 is another DbType.
            // Columns 2 to 4 are read without a width check, so the array needs at least five
            // columns.
            using (MySqlCommand _Cmd = new MySqlCommand(Command)) {
                if (_Parameters != null) {
                    MySqlParameter _Param;

                    for (int _I = 0; _I < _Parameters.GetLength(0); _I++) {
                        _Param = new MySqlParameter();
                        _Param.ParameterName = (string)_Parameters[_I, 0];
                        // A null in columns 2 to 4 leaves the provider's default for that setting.
                        if (_Parameters[_I, 2] != null) {
                            _Param.DbType = (DbType)_Parameters[_I, 2];
                        }
                        if (_Parameters[_I, 3] != null) {
                            _Param.Size = (int)_Parameters[_I, 3];
                        }
                        if (_Parameters[_I, 4] != null) {
                            _Param.Direction = (ParameterDirection)_Parameters[_I, 4];
                        }
                        // Column 5 is read only when the array is wider than five columns; a
                        // non-null value there replaces the DbType taken from column 2.
                        if (_Parameters.GetLength(1) > 5) {
                            if (_Parameters[_I, 5] != null) {
                                _Param.DbType = (DbType)_Parameters[_I, 5];
                            }
                        }
                        // The value is assigned after the type settings, so for example a row
                        // {"@id", 7, null, null, null} gives an input parameter whose type is
                        // taken from the value 7.
                        _Param.Value = _Parameters[_I, 1];
                        _Cmd.Parameters.Add(_Param);
                    }
                }
                _Cmd.Connection = cn;
                _Cmd.CommandTimeout = 0;
                _Cmd.CommandType = _CTp;
                _Cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Parameters must not be null, because it is enumerated without a check; with
        /// CommandType.StoredProcedure, Command is the procedure name.
        /// </summary>
        public static void Execute(MySqlConnection cn, string Command, IEnumerable<DataAccessParameter> Parameters, CommandType _CTp) {
            using (MySqlCommand _Cmd = new MySqlCommand(Command)) {
            
                    foreach (DataAccessParameter _DA in Parameters) {
                    _Cmd.Parameters.AddWithValue(_DA.ParameterName, _DA.Value);
                        
                }
                
                _Cmd.Connection = cn;
                _Cmd.CommandTimeout = 0;
                _Cmd.CommandType = _CTp;
                _Cmd.ExecuteNonQuery();
            }
        }

    }
}
