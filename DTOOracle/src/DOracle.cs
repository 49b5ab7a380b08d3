/*
 * Static helpers that run Oracle SQL over a connection the caller supplies and owns. The Select
 * overloads fill a DataTable with schema and rows and store the query text and any parameters in
 * the table's ExtendedProperties. SaveChanges reads those properties back to rebuild the same
 * select, then writes the table's row changes through generated commands. TableExists probes a
 * name with a query that returns no rows and reports failures through the shared static
 * ErrorMessage. The Execute overloads run non-query text or procedures with no parameters,
 * array-described parameters or named parameters.
 */
using DTOSys;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace DTOOracle
{
    public class DOracle
    {
        public static string ConnString = "";
        /// <summary>
        /// Static, so every caller shares it; only TableExists sets it, and each call clears it
        /// first.
        /// </summary>
        public static string ErrorMessage = "";

        /// <summary>
        /// FillSchema runs before Fill so the table gets column types, constraints and any key the
        /// database reports. A non-empty Key replaces that key with the single named column.
        /// CommandTimeout 0 removes the time limit.
        /// </summary>
        public static DataTable Select(OracleConnection cn, string Command, string Key = "")
        {
            using (OracleCommand cmd = new OracleCommand(Command))
            {
                DataTable dtt = new DataTable();
                cmd.CommandTimeout = 0;
                cmd.Connection = cn;
                using (OracleDataAdapter da = new OracleDataAdapter(cmd))
                {
                    da.FillSchema(dtt, SchemaType.Mapped);
                    da.Fill(dtt);
                    // SaveChanges needs this entry to rebuild the adapter; without it, saving the
                    // table fails.
                    dtt.ExtendedProperties.Add("SelectCommand", Command);
                    if (Key != "")
                    {
                        dtt.PrimaryKey = new DataColumn[] { dtt.Columns[Key] };
                    }
                    return dtt;
                }
            }
        }

        /// <summary>
        /// Each inner array holds the name at index 0 and the value at index 1. BindByName is left
        /// at its default, so values bind by position and the arrays must follow the placeholder
        /// order.
        /// </summary>
        public static DataTable Select(OracleConnection cn, string Command, object[][] Parameters, string Key = "")
        {
            using (OracleCommand cmd = new OracleCommand(Command))
            {
                DataTable dtt = new DataTable();
                cmd.CommandTimeout = 0;
                cmd.Connection = cn;
                foreach (object[] parm in Parameters)
                {
                    cmd.Parameters.Add((string)parm[0], parm[1]);
                }
                using (OracleDataAdapter da = new OracleDataAdapter(cmd))
                {
                    da.FillSchema(dtt, SchemaType.Mapped);
                    da.Fill(dtt);
                    dtt.ExtendedProperties.Add("SelectCommand", Command);
                    // This stores the array itself, so SaveChanges binds whatever it holds at save
                    // time.
                    dtt.ExtendedProperties.Add("SelectParameters", Parameters);
                    if (Key != "")
                    {
                        dtt.PrimaryKey = new DataColumn[] { dtt.Columns[Key] };
                    }
                    return dtt;
                }
            }
        }

        /// <summary>
        /// Binds by name, so placeholder order doesn't matter; the enumerable is stored as given
        /// and is enumerated again by SaveChanges.
        /// </summary>
        public static DataTable Select(OracleConnection cn, string Command, IEnumerable<DataAccessParameter> Parameters, string Key = "")
        {
            using (OracleCommand cmd = new OracleCommand(Command))
            {
                DataTable dtt = new DataTable();
                cmd.CommandTimeout = 0;
                cmd.Connection = cn;
                cmd.BindByName = true;
                foreach (DataAccessParameter parm in Parameters)
                {
                    cmd.Parameters.Add(parm.ParameterName, parm.Value);
                }
                using (OracleDataAdapter da = new OracleDataAdapter(cmd))
                {
                    da.FillSchema(dtt, SchemaType.Mapped);
                    
                    da.Fill(dtt);
                    dtt.ExtendedProperties.Add("SelectCommand", Command);
                    dtt.ExtendedProperties.Add("SelectParameters", Parameters);
                    if (Key != "")
                    {
                        dtt.PrimaryKey = new DataColumn[] { dtt.Columns[Key] };
                    }
                    return dtt;
                }
            }
        }

        /// <summary>
        /// Only works on a table from Select, since the select text comes from ExtendedProperties.
        /// The same parameters are rebound the same way so the command builder derives row commands
        /// from the same query. Update then writes each row by its RowState.
        /// </summary>
        public static void SaveChanges(OracleConnection cn, DataTable Table)
        {
            using (OracleCommand cmd = new OracleCommand(Table.ExtendedProperties["SelectCommand"].ToString()))
            {
                cmd.CommandTimeout = 0;
                cmd.Connection = cn;
                using (OracleDataAdapter da = new OracleDataAdapter(cmd))
                {
                    // Tables filled without parameters have no such entry and use the bare select.
                    if (Table.ExtendedProperties.ContainsKey("SelectParameters"))
                    {
                        object selectParameters = Table.ExtendedProperties["SelectParameters"];
                        if (selectParameters is object[][])
                        {
                            foreach (object[] parm in (object[][])selectParameters)
                            {
                                cmd.Parameters.Add((string)parm[0], parm[1]);
                            }
                        }
                        else if (selectParameters is IEnumerable<DataAccessParameter>)
                        {
                            cmd.BindByName = true;
                            foreach (DataAccessParameter parm in (IEnumerable<DataAccessParameter>)selectParameters)
                            {
                                cmd.Parameters.Add(parm.ParameterName, parm.Value);
                            }
                        }
                    }
                    // Creating the builder attaches it to the adapter, which lets Update generate
                    // row commands; the instance needs no variable, but removing the line leaves
                    // Update without commands for changed rows.
                    new OracleCommandBuilder(da);

                    da.Update(Table);
                }
            }
        }

        /// <summary>
        /// Builds "Select * from " + name + " Where 1=2". For example, dbname "HR" and _tbl " EMP "
        /// give "Select * from HR.EMP Where 1=2". The query returns no rows, so it only checks that
        /// the name resolves and can be read.
        /// </summary>
        public static bool TableExists(OracleConnection cn, string _tbl, string dbname = "")
        {
            // The dot is added only for a non-empty schema, so a bare table name has no leading
            // dot.
            if (dbname != "") { dbname += "."; }
            _tbl = _tbl.Trim();

            using (OracleCommand cmd = new OracleCommand())
            {
                ErrorMessage = "";
                // Allows only letters, digits and _ $ # . @ " because the name is joined into the
                // SQL text. An empty name still matches, fails at the server and returns false.
                if (!Regex.IsMatch(dbname + _tbl, "^[A-Za-z0-9_$#.@\"]*$"))
                {
                    ErrorMessage = "Invalid table name.";
                    return false;
                }
                cmd.CommandText = "Select * from ";
                cmd.CommandText += dbname + _tbl + " Where 1=2";
                cmd.Connection = cn;
                try
                {
                    cmd.ExecuteScalar();
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    return false;
                }
                return true;
            }
        }

        public static void Execute(OracleConnection cn, string Command)
        {
            using (OracleCommand cmd = new OracleCommand(Command))
            {
                cmd.CommandTimeout = 0;
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Each row describes one parameter: 0 name, 1 value, 2 DbType, 3 size, 4 direction, and an
        /// optional 5 DbType. The array needs at least five columns. Nulls in columns 2 to 5 keep
        /// the parameter's default. Values bind by position.
        /// </summary>
        public static void Execute(OracleConnection cn, string Command, object[,] _Parameters, CommandType _CTp)
        {
            OracleParameter parm;

            using (OracleCommand cmd = new OracleCommand(Command))
            {
                if (_Parameters != null)
                {
                    for (int i = 0; i < _Parameters.GetLength(0); i++)
                    {
                        parm = new OracleParameter();
                        parm.ParameterName = (string)_Parameters[i, 0];

                        if (_Parameters[i, 2] != null)
                        {
                            parm.DbType = (System.Data.DbType)_Parameters[i, 2];
                        }
                        if (_Parameters[i, 3] != null)
                        {
                            parm.Size = (int)_Parameters[i, 3];
                        }
                        if (_Parameters[i, 4] != null)
                        {
                            parm.Direction = (System.Data.ParameterDirection)_Parameters[i, 4];
                        }
                        // A sixth column is optional; when it is present and non-null, it
                        // overrides the DbType from column 2.
                        if (_Parameters.GetLength(1) > 5)
                        {
                            if (_Parameters[i, 5] != null)
                            {
                                parm.DbType = (System.Data.DbType)_Parameters[i, 5];
                            }
                        }
                        parm.Value = _Parameters[i, 1];

                        cmd.Parameters.Add(parm);
                    }
                }

                cmd.Connection = cn;
                cmd.CommandTimeout = 0;
                cmd.CommandType = _CTp;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs text or a stored procedure, chosen by _CTp, with named parameters.
        /// </summary>
        public static void Execute(OracleConnection cn, string Command, IEnumerable<DataAccessParameter> Parameters, CommandType _CTp)
        {
            using (OracleCommand cmd = new OracleCommand(Command))
            {
                // Named parameters bind by name, as in the Select overload that takes them.
                cmd.BindByName = true;
                foreach (DataAccessParameter parm in Parameters)
                {
                    cmd.Parameters.Add(parm.ParameterName, parm.Value);
                }
                cmd.Connection = cn;
                cmd.CommandTimeout = 0;
                cmd.CommandType = _CTp;
                cmd.ExecuteNonQuery();
            }
        }
    }
}
