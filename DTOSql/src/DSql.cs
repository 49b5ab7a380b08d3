/*
 * Wraps common ADO.NET calls against SQL Server into static helpers, each using a SqlConnection
 * the caller supplies. The Select overloads fill a DataTable with both schema and data, and record
 * the query text and parameters in the table's ExtendedProperties. SaveChanges reads those entries
 * back to rebuild the adapter and write edits, so it needs a table that carries them, as Select
 * leaves it. Execute and TableExists run single commands, while ToSqlString, TToCSQL and
 * MapCreateType build SQL literal and type text. CheckSystemTables creates the dataodyssey_*
 * metadata tables that ReadTableStructures and DTableStru.CheckTable then fill.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;

using DTOSys;

namespace DTOSql
{
    public static class DSql
    {
        /// <summary>
        /// Runs a text query and returns the rows in a new DataTable. FillSchema runs before Fill,
        /// so the table also carries column types, lengths, nullability and the source key, which
        /// SaveChanges and MapCreateType depend on. With an empty Key the key read from the schema
        /// stays; otherwise the named column becomes the only key column.
        /// </summary>
        public static DataTable Select(SqlConnection cn, String Command, String Key = "")
        {
            using (SqlCommand cmd = new SqlCommand(Command))
            {
                DataTable ta = new DataTable();
                // A timeout of 0 lets the command wait without limit; every command built in this
                // class except the one in TableExists does the same.
                cmd.CommandTimeout = 0;
                cmd.Connection = cn;
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.FillSchema(ta, SchemaType.Mapped);
                    da.Fill(ta);
                    // SaveChanges rebuilds its SELECT from this entry, so a table without it
                    // cannot be saved later.
                    ta.ExtendedProperties.Add("SelectCommand", Command);
                    if (Key != "")
                    { ta.PrimaryKey = new DataColumn[] { ta.Columns[Key] }; }
                    return ta;
                }
            }
        }
        public static DataTable Select(SqlConnection cn, String Command, Object[][] Parameters, String Key = "")
        {
            using (SqlCommand cmd = new SqlCommand(Command))
            {
                DataTable ta = new DataTable();
                cmd.CommandTimeout = 0;
                cmd.Connection = cn;
                foreach (Object[] pm in Parameters)
                { cmd.Parameters.AddWithValue((String)pm[0], pm[1]); }
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.FillSchema(ta, SchemaType.Mapped);
                    da.Fill(ta);
                    ta.ExtendedProperties.Add("SelectCommand", Command);
                    // The array object itself is stored, not a copy of its contents, so
                    // SaveChanges binds whatever the pairs hold at save time.
                    ta.ExtendedProperties.Add("SelectParameters", Parameters);
                    if (Key != "")
                    { ta.PrimaryKey = new DataColumn[] { ta.Columns[Key] }; }
                    return ta;
                }
            }
        }
        /// <summary>
        /// Same again for DataAccessParameter items; AddWithValue lets the provider infer each
        /// parameter's SQL type from its value.
        /// </summary>
        public static DataTable Select(SqlConnection cn, String Command, IEnumerable<DataAccessParameter> Parameters, String Key = "")
        {
            using (SqlCommand cmd = new SqlCommand(Command))
            {
                DataTable ta = new DataTable();
                cmd.CommandTimeout = 0;
                cmd.Connection = cn;
                foreach (DataAccessParameter pm in Parameters)
                { cmd.Parameters.AddWithValue(pm.ParameterName, pm.Value); }
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.FillSchema(ta, SchemaType.Mapped);
                    da.Fill(ta);
                    ta.ExtendedProperties.Add("SelectCommand", Command);
                    // The sequence object is stored and SaveChanges enumerates it a second time,
                    // so it must yield the same parameters again.
                    ta.ExtendedProperties.Add("SelectParameters", Parameters);
                    if (Key != "")
                    { ta.PrimaryKey = new DataColumn[] { ta.Columns[Key] }; }
                    return ta;
                }
            }
        }
        /// <summary>
        /// Writes the table's added, changed and deleted rows back to the database. It re-creates
        /// the SELECT and its parameters from the ExtendedProperties set by Select; a table with no
        /// "SelectCommand" entry gets null here and fails on ToString.
        /// </summary>
        public static void SaveChanges(SqlConnection cn, DataTable Table)
        {
            using (SqlCommand cmd = new SqlCommand(Table.ExtendedProperties["SelectCommand"].ToString()))
            {
                // Parameters are bound according to the stored object's type, matching the two
                // Select overloads that store them; a stored object of any other type adds no
                // parameters.
                if (Table.ExtendedProperties.ContainsKey("SelectParameters"))
                {
                    Object pms = Table.ExtendedProperties["SelectParameters"];
                    if (pms is Object[][])
                    {
                        foreach (Object[] pm in (Object[][])pms)
                        { cmd.Parameters.AddWithValue((String)pm[0], pm[1]); }
                    }
                    else if (pms is IEnumerable<DataAccessParameter>)
                    {
                        foreach (DataAccessParameter pm in (IEnumerable<DataAccessParameter>)pms)
                        { cmd.Parameters.AddWithValue(pm.ParameterName, pm.Value); }
                    }
                }
                cmd.CommandTimeout = 0;
                cmd.Connection = cn;
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    // The builder attaches itself to the adapter and derives INSERT, UPDATE and
                    // DELETE commands from the SELECT, which needs that SELECT to read one table
                    // that has a primary key or unique column.
                    new SqlCommandBuilder(da);
                    // One statement is sent for each added, modified or deleted row.
                    da.Update(Table);
                }
            }
        }
        /// <summary>
        /// Returns true if a table has the given name; "orders" does not match "orders_archive".
        /// </summary>
        public static Boolean TableExists(SqlConnection cn, String _tbl, String dbname = "")
        {
            // A non-empty dbname becomes a prefix, e.g. "Shop" gives
            // "Shop.INFORMATION_SCHEMA.TABLES"; an empty one searches the connection's current
            // database.
            if (dbname != "")
            { dbname += "."; }
            _tbl = _tbl.Trim();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.CommandText = "Select TABLE_NAME from ";
                cmd.CommandText += dbname + "INFORMATION_SCHEMA.TABLES";
                // The name is passed as a parameter.
                cmd.CommandText += " Where table_name=@tbl";
                cmd.Parameters.AddWithValue("@tbl", _tbl);
                // ExecuteScalar needs cn to be open already, unlike the adapter fills in this
                // class, which open and close a closed connection themselves.
                cmd.Connection = cn;
                // ExecuteScalar reads only the first row.
                String dt = (String)cmd.ExecuteScalar();
                // No matching row makes ExecuteScalar return null, which gives false.
                if (dt == null || dt.Trim() == "")
                { return false; }
                else
                { return true; }
            }
        }
        /// <summary>
        /// Runs one text batch with no parameters, and cn must be open for ExecuteNonQuery. Several
        /// statements joined by ';' run in one call, which CheckSystemTables and
        /// DTableStru.CheckTable rely on.
        /// </summary>
        public static void Execute(SqlConnection cn, String Command)
        {
            using (SqlCommand cmd = new SqlCommand(Command))
            {
                cmd.CommandTimeout = 0;
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Each row i of _Parameters describes one parameter: [i,0] name, [i,1] value, [i,2]
        /// SqlDbType, [i,3] size, [i,4] direction and, when the array has a sixth column, [i,5]
        /// DbType. A null in columns 2 to 5 keeps the SqlParameter default. Columns 0 to 4 are
        /// always read, so the array needs at least five columns; a null _Parameters runs the
        /// command with no parameters.
        /// </summary>
        public static void Execute(SqlConnection cn, String Command, Object[,] _Parameters, CommandType _CTp)
        {
            using (SqlCommand cmd = new SqlCommand(Command))
            {
                if (_Parameters != null)
                {
                    SqlParameter myPar;
                    for (int i = 0; i < _Parameters.GetLength(0); i++)
                    {
                        myPar = new SqlParameter();
                        myPar.ParameterName = (String)_Parameters[i, 0];
                        if (_Parameters[i, 2] != null) { myPar.SqlDbType = (SqlDbType)_Parameters[i, 2]; }
                        if (_Parameters[i, 3] != null) { myPar.Size = (int)_Parameters[i, 3]; }
                        if (_Parameters[i, 4] != null) { myPar.Direction = (ParameterDirection)_Parameters[i, 4]; }
                        // This runs after SqlDbType, and setting either type updates the other, so
                        // when both are given the DbType wins.
                        if (_Parameters.GetLength(1) > 5 && _Parameters[i, 5] != null) { myPar.DbType = (DbType)_Parameters[i, 5]; }
                        myPar.Value = _Parameters[i, 1];
                        cmd.Parameters.Add(myPar);
                    }
                }
                cmd.Connection = cn;
                cmd.CommandTimeout = 0;
                // _CTp decides how Command is read; for example, StoredProcedure makes it a
                // procedure name rather than SQL text.
                cmd.CommandType = _CTp;
                cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Same as the array overload, but types are inferred by AddWithValue, and size and
        /// direction stay at their defaults.
        /// </summary>
        public static void Execute(SqlConnection cn, String Command, IEnumerable<DataAccessParameter> Parameters, CommandType _CTp)
        {
            using (SqlCommand cmd = new SqlCommand(Command))
            {
                foreach (DataAccessParameter pm in Parameters)
                { cmd.Parameters.AddWithValue(pm.ParameterName, pm.Value); }
                cmd.Connection = cn;
                cmd.CommandTimeout = 0;
                cmd.CommandType = _CTp;
                cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Formats as ISO 8601 "yyyy-MM-ddTHH:mm:ss", which SQL Server reads the same under any
        /// language or date format; e.g. 5 March 2024 9:07:02 gives "2024-03-05T09:07:02".
        /// </summary>
        public static String TToCSQL(DateTime _Dt)
        {
            // Returns "" for anything before 1 January 1753, the lowest date a SQL Server datetime
            // column holds; e.g. DateTime.MinValue gives "", which ToSqlString turns into ''.
            if (_Dt < new DateTime(1753, 1, 1))
            { return ""; }
            // Month, day and time parts are padded to two digits, and milliseconds are dropped, so
            // 09:07:02.750 is written as 09:07:02.
            return _Dt.Year.ToString().Trim() + "-" + _Dt.Month.ToString().Trim().PadLeft(2, '0') + "-" + _Dt.Day.ToString().Trim().PadLeft(2, '0') + "T" + _Dt.Hour.ToString().Trim().PadLeft(2, '0') + ":" + _Dt.Minute.ToString().Trim().PadLeft(2, '0') + ":" + _Dt.Second.ToString().Trim().PadLeft(2, '0');
        }
        /// <summary>
        /// Renders a value as a SQL literal for building command text by concatenation.
        /// </summary>
        public static String ToSqlString(Object Val)
        {
            // Single quotes are doubled so the text stays one literal, e.g. O'Neil becomes
            // 'O''Neil'.
            if (Val is String)
            { return "'" + ((String)Val).Replace("'", "''") + "'"; }
            if (Val is DateTime)
            { return "'" + TToCSQL((DateTime)Val) + "'"; }
            // Booleans become 1 or 0, the form a bit column accepts.
            if (Val is Boolean)
            { return (((Boolean)Val) ? "1" : "0"); }
            // Other types fall back to ToString, numbers with a '.' decimal point whatever the
            // culture; a null value throws here.
            return Val is IFormattable ? ((IFormattable)Val).ToString(null, CultureInfo.InvariantCulture) : Val.ToString();
        }
        /// <summary>
        /// Returns true when at least one row of _table satisfies Cond. Both arguments go into the
        /// SQL text exactly as given, so Cond must be a complete condition such as code='A1', with
        /// its literals already quoted, e.g. by ToSqlString.
        /// </summary>
        public static Boolean Exists(SqlConnection cn, String _table, String Cond)
        {
            using (SqlCommand cmd = new SqlCommand("Select Count(*) as CNT From " + _table + " Where " + Cond))
            using (DataTable ta = new DataTable())
            {
                cmd.CommandTimeout = 0;
                cmd.Connection = cn;
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.Fill(ta);
                    // Count(*) comes back as an int, so the cast holds; the column and row checks
                    // make an empty result read as false instead of throwing.
                    return (ta.Columns.IndexOf("CNT") >= 0 && ta.Rows.Count > 0 && ta.Rows[0]["CNT"] != null && (int)ta.Rows[0]["CNT"] > 0);
                }
            }
        }
        /// <summary>
        /// Creates each missing dataodyssey_* metadata table along with its indexes, and leaves
        /// existing tables untouched, so running it again changes nothing already present. With
        /// dbname "Shop", every statement names Shop.dbo.&lt;table&gt;.
        /// </summary>
        public static void CheckSystemTables(SqlConnection cn, String dbname = "")
        {
            if (dbname != "")
            { dbname += "."; }
            // TableExists gets dbname without its dot, so the check looks at that database.
            if (!TableExists(cn, "dataodyssey_roles", dbname.TrimEnd('.')))
            {
                // The ADMINISTRATORS role row is inserted only in the same batch that creates the
                // table, so deleting it later does not bring it back on the next call.
                Execute(cn, "Create table " + dbname + "dbo.dataodyssey_roles (role char(20) not null default '',name char(150) not null default '',isadmin bit,created datetime,created_by char(20),updated datetime,updated_by char(20), PRIMARY KEY CLUSTERED ([role] ASC));Create Index created on " + dbname + "dbo.dataodyssey_roles(created);Create Index updated on " + dbname + "dbo.dataodyssey_roles(updated);Insert Into " + dbname + "dbo.dataodyssey_roles (role,name,created,created_by) values ('ADMINISTRATORS','System Administrators','" + TToCSQL(DateTime.Now) + "','System')");
            }
            if (!TableExists(cn, "dataodyssey_groups", dbname.TrimEnd('.')))
            {
                // group and user are reserved words in SQL Server, which is why they are bracketed
                // wherever they appear as column or index names in these tables.
                Execute(cn, "Create table " + dbname + "dbo.dataodyssey_groups ([group] char(20) not null default '',name char(150) not null default '',created datetime,created_by char(20),updated datetime,updated_by char(20), PRIMARY KEY CLUSTERED ([group] ASC));Create Index created on " + dbname + "dbo.dataodyssey_groups(created);Create Index updated on " + dbname + "dbo.dataodyssey_groups(updated)");
            }
            if (!TableExists(cn, "dataodyssey_users", dbname.TrimEnd('.')))
            {
                Execute(cn, "Create table " + dbname + "dbo.dataodyssey_users ([user] char(20) not null default '',pcrypt varbinary(max),name char(150) not null default '',[role] char(20),token uniqueidentifier,token_time datetime,email char(50),phone char(15),site varchar(max),created datetime,created_by char(20),updated datetime,updated_by char(20), PRIMARY KEY CLUSTERED ([user] ASC));Create Index [role] on " + dbname + "dbo.dataodyssey_users([role]);Create Index created on " + dbname + "dbo.dataodyssey_users(created);Create Index updated on " + dbname + "dbo.dataodyssey_users(updated)");
            }
            if (!TableExists(cn, "dataodyssey_user_roles", dbname.TrimEnd('.')))
            {
                Execute(cn, "Create table " + dbname + "dbo.dataodyssey_user_roles (id uniqueidentifier not null default NewId(),[user] char(20),role char(20),created datetime,created_by char(20),updated datetime,updated_by char(20), PRIMARY KEY CLUSTERED ([id] ASC));Create Index [user] on " + dbname + "dbo.dataodyssey_user_roles([user]);Create Index role on " + dbname + "dbo.dataodyssey_user_roles(role);Create Index created on " + dbname + "dbo.dataodyssey_user_roles(created);Create Index updated on " + dbname + "dbo.dataodyssey_user_roles(updated)");

            }
            if (!TableExists(cn, "dataodyssey_user_groups", dbname.TrimEnd('.')))
            {
                Execute(cn, "Create table " + dbname + "dbo.dataodyssey_user_groups (id uniqueidentifier not null default NewId(),[user] char(20),[group] char(20),created datetime,created_by char(20),updated datetime,updated_by char(20), PRIMARY KEY CLUSTERED ([id] ASC));Create Index [user] on " + dbname + "dbo.dataodyssey_user_groups([user]);Create Index [group] on " + dbname + "dbo.dataodyssey_user_groups([group]);Create Index created on " + dbname + "dbo.dataodyssey_user_groups(created);Create Index updated on " + dbname + "dbo.dataodyssey_user_groups(updated)");

            }
            if (!TableExists(cn, "dataodyssey_schemas", dbname.TrimEnd('.')))
            {
                Execute(cn, "Create table " + dbname + "dbo.dataodyssey_schemas ([schema] char(20) not null default '',name char(150) not null default '',short_name char(50) not null default '',name_ru char(150) not null default '',short_name_ru char(50) not null default '',scripts varchar(max),type char(20),isadded bit,created datetime,created_by char(20),updated datetime,updated_by char(20), PRIMARY KEY CLUSTERED ([schema] ASC));Create Index type on " + dbname + "dbo.dataodyssey_schemas(type);Create Index created on " + dbname + "dbo.dataodyssey_schemas(created);Create Index updated on " + dbname + "dbo.dataodyssey_schemas(updated)");

            }
            if (!TableExists(cn, "dataodyssey_tables", dbname.TrimEnd('.')))
            {
                // ReadTableStructures and DTableStru.CheckTable look up rows by the table column,
                // which CheckTable fills with upper-case names.
                Execute(cn, "Create table " + dbname + "dbo.dataodyssey_tables ([schema] char(20),[table] char(100) not null default '',name char(150) not null default '',short_name char(50) not null default '',name_ru char(150) not null default '',short_name_ru char(50) not null default '',ismain bit,type char(20),primarykey char(100),code_expression varchar(max),name_expression varchar(max),short_expression varchar(max),new_class varchar(max),edit_class varchar(max),grid_class varchar(max),report_class varchar(max),scripts varchar(max),created datetime,isadded bit,created_by char(20),updated datetime,updated_by char(20), PRIMARY KEY CLUSTERED ([table] ASC));Create Index [schema] on " + dbname + "dbo.dataodyssey_tables([schema]);Create Index [table] on " + dbname + "dbo.dataodyssey_tables([table]);Create Index created on " + dbname + "dbo.dataodyssey_tables(created);Create Index type on " + dbname + "dbo.dataodyssey_tables(type);Create Index updated on " + dbname + "dbo.dataodyssey_tables(updated)");

            }
            if (!TableExists(cn, "dataodyssey_columns", dbname.TrimEnd('.')))
            {
                // displayorder defaults to 333 in the database; CheckTable and ReadTableStructures
                // overwrite it with the column's 1-based position.
                Execute(cn, "Create table " + dbname + "dbo.dataodyssey_columns (id uniqueidentifier not null default NewId(),[table] char(100),[column] char(100) not null default '',name char(150) not null default '',short_name char(50) not null default '',name_ru char(150) not null default '',short_name_ru char(50) not null default '',type char(15),displayorder int not null default 333,isadded bit,issystem bit,iskey bit,iscode bit,isname bit,isshort bit,isname_ru bit,isshort_ru bit,isnoadd bit,isnoedit bit,isnogrid bit,isnoreport bit,new_class varchar(max),edit_class varchar(max),grid_class varchar(max),report_class varchar(max),scripts varchar(max),created datetime,created_by char(20),updated datetime,updated_by char(20), PRIMARY KEY CLUSTERED ([id] ASC));Create Index [table] on " + dbname + "dbo.dataodyssey_columns([table]);Create Index [column] on " + dbname + "dbo.dataodyssey_columns([column]);Create Index created on " + dbname + "dbo.dataodyssey_columns(created);Create Index type on " + dbname + "dbo.dataodyssey_columns(type);Create Index updated on " + dbname + "dbo.dataodyssey_columns(updated)");

            }
            if (!TableExists(cn, "dataodyssey_associations", dbname.TrimEnd('.')))
            {
                Execute(cn, "Create table " + dbname + "dbo.dataodyssey_associations (id uniqueidentifier not null default NewId(),table1 char(100),column1 char(100),end1 char(20),table2 char(100),column2 char(100),end2 char(20),scripts varchar(max),created datetime,created_by char(20),updated datetime,updated_by char(20), PRIMARY KEY CLUSTERED ([id] ASC));Create Index table1 on " + dbname + "dbo.dataodyssey_associations(table1);Create Index column1 on " + dbname + "dbo.dataodyssey_associations(column1);Create Index table2 on " + dbname + "dbo.dataodyssey_associations(table2);Create Index column2 on " + dbname + "dbo.dataodyssey_associations(column2);Create Index created on " + dbname + "dbo.dataodyssey_associations(created);Create Index updated on " + dbname + "dbo.dataodyssey_associations(updated)");

            }
        }
        /// <summary>
        /// Syncs dataodyssey_columns with the live columns of every table that has a row in
        /// dataodyssey_tables, reading the current database only. Existing metadata rows keep their
        /// names and flags and get their type and display order refreshed. Missing rows are added
        /// with the column name as both name and short name and uid as creator. Rows for columns no
        /// longer present are left as they are.
        /// </summary>
        public static void ReadTableStructures(SqlConnection cn, String uid)
        {
            using (DataTable metaTables = Select(cn, "select * from dbo.dataodyssey_tables", ""))
            using (DataTable metaColumns = Select(cn, "select * from dbo.dataodyssey_columns", ""))
            {
                // Rows are keyed by id, the GUID primary key that the table is created with.
                metaColumns.PrimaryKey = new DataColumn[] { metaColumns.Columns["id"] };
                using (DataTable ta = Select(cn, "Select * from INFORMATION_SCHEMA.COLUMNS", ""))
                {
                    // Every INFORMATION_SCHEMA column row is loaded once, and each distinct table
                    // name is then handled in turn.
                    foreach (String tblnew in ta.AsEnumerable().Select(rw => rw["TABLE_NAME"]).Distinct())
                    {
                        // The four metadata tables describing schemas, tables, columns and
                        // associations are skipped; the user, group and role tables are not.
                        if (tblnew.Trim().ToLower() == "dataodyssey_schemas" || tblnew.Trim().ToLower() == "dataodyssey_tables" || tblnew.Trim().ToLower() == "dataodyssey_columns" || tblnew.Trim().ToLower() == "dataodyssey_associations")
                        { continue; }
                        // Only tables registered in dataodyssey_tables are processed; the name is
                        // upper-cased to match how CheckTable stores it.
                        DataRow[] rws = metaTables.Select("table='" + tblnew.Trim().ToUpper() + "'");
                        if (rws != null && rws.Count() > 0)
                        {
                            // Where 1=2 returns no rows but still fills the schema, which gives
                            // each column's .NET type.
                            using (DataTable shape = Select(cn, "Select * from " + tblnew.Trim() + " Where 1=2", ""))
                            {
                                String table = tblnew.Trim().ToUpper();
                                // Display order restarts at 1 for each table and follows the order
                                // in which the column rows come back.
                                int ordDisp = 1;
                                foreach (DataRow rw in ta.Select("TABLE_NAME='" + tblnew.Trim() + "'"))
                                {
                                    // Column names are stored in lower case; looking up the shape
                                    // column by that name relies on DataTable column lookup
                                    // ignoring case.
                                    String column = rw["COLUMN_NAME"].ToString().Trim().ToLower();

                                    rws = null;
                                    rws = metaColumns.Select("table='" + table + "' and column='" + column + "'");

                                    DataRow nrw = null;
                                    if (rws != null && rws.Count() > 0)
                                    { nrw = rws[0]; }
                                    else
                                    {
                                        nrw = metaColumns.NewRow();
                                        nrw["id"] = Guid.NewGuid();
                                        nrw["table"] = table;
                                        nrw["column"] = column;
                                        nrw["name"] = column;
                                        nrw["short_name"] = column;
                                        nrw["created"] = DateTime.Now;
                                        nrw["created_by"] = uid;
                                        metaColumns.Rows.Add(nrw);
                                    }
                                    // The type stored is the .NET type name; e.g. an int column
                                    // gives "Int32" and a varchar column gives "String".
                                    nrw["type"] = shape.Columns[column.Trim()].DataType.Name;
                                    nrw["displayorder"] = ordDisp;
                                    ordDisp++;
                                }
                            }
                        }
                    }
                }
                // One save after the loop writes the inserts and updates for all tables together;
                // an exception inside the loop leaves nothing saved.
                SaveChanges(cn, metaColumns);
            }
        }
        /// <summary>
        /// Turns a DataColumn's type into SQL Server column type text. When AllowDBNull is false,
        /// it appends " not null default X", using DefaultValue or else 0 or an empty string. For
        /// example, a non-null Int32 with no default gives "int not null default 0", and a Boolean
        /// defaulting to true gives "bit not null default 1".
        /// </summary>
        public static String MapCreateType(DataColumn cl)
        {
            Type tp = cl.DataType;
            if (tp.Equals(typeof(System.Int64)))
            { return "bigint" + (cl.AllowDBNull ? "" : " not null default " + (cl.DefaultValue != DBNull.Value ? cl.DefaultValue.ToString() : "0")); }
            else if (tp.Equals(typeof(System.Byte[])))
            { return "varbinary(max)" + (cl.AllowDBNull ? "" : " not null default '" + (cl.DefaultValue != DBNull.Value ? cl.DefaultValue.ToString() : "") + "'"); }
            else if (tp.Equals(typeof(System.Boolean)))
            { return "bit" + (cl.AllowDBNull ? "" : " not null default " + (cl.DefaultValue != DBNull.Value ? (((Boolean)cl.DefaultValue) ? "1" : "0") : "0")); }
            else if (tp.Equals(typeof(System.String)))
            {
                // Strings of 1 to 250 characters map to fixed char(n) with no null clause, e.g.
                // MaxLength 20 gives "char(20)"; any other length, including -1 when unset, gives
                // varchar(max).
                if (cl.MaxLength > 0 && cl.MaxLength < 251)
                { return "char(" + cl.MaxLength.ToString() + ")"; }
                else
                { return "varchar(max)" + (cl.AllowDBNull ? "" : " not null default '" + (cl.DefaultValue != DBNull.Value ? cl.DefaultValue.ToString() : "") + "'"); }
            }
            else if (tp.Equals(typeof(System.DateTime)))
            { return "datetime" + (cl.AllowDBNull ? "" : " not null default '" + (cl.DefaultValue != DBNull.Value ? DSql.TToCSQL((DateTime)cl.DefaultValue) : "") + "'"); }
            else if (tp.Equals(typeof(System.DateTimeOffset)))
            { return "datetimeoffset" + (cl.AllowDBNull ? "" : " not null default '" + (cl.DefaultValue != DBNull.Value ? cl.DefaultValue.ToString() : "") + "'"); }
            else if (tp.Equals(typeof(System.Decimal)))
            { return "decimal(18,3)" + (cl.AllowDBNull ? "" : " not null default " + (cl.DefaultValue != DBNull.Value ? ToSqlString(cl.DefaultValue) : "0")); }
            else if (tp.Equals(typeof(System.Double)))
            { return "float" + (cl.AllowDBNull ? "" : " not null default " + (cl.DefaultValue != DBNull.Value ? ToSqlString(cl.DefaultValue) : "0")); }
            else if (tp.Equals(typeof(System.Int32)))
            { return "int" + (cl.AllowDBNull ? "" : " not null default " + (cl.DefaultValue != DBNull.Value ? cl.DefaultValue.ToString() : "0")); }
            else if (tp.Equals(typeof(System.Char[])))
            { return "varchar(max)" + (cl.AllowDBNull ? "" : " not null default '" + (cl.DefaultValue != DBNull.Value ? cl.DefaultValue.ToString() : "") + "'"); }
            else if (tp.Equals(typeof(System.Single)))
            { return "real" + (cl.AllowDBNull ? "" : " not null default " + (cl.DefaultValue != DBNull.Value ? ToSqlString(cl.DefaultValue) : "0")); }
            else if (tp.Equals(typeof(System.Int16)))
            { return "smallint" + (cl.AllowDBNull ? "" : " not null default " + (cl.DefaultValue != DBNull.Value ? cl.DefaultValue.ToString() : "0")); }
            else if (tp.Equals(typeof(System.TimeSpan)))
            { return "time" + (cl.AllowDBNull ? "" : " not null default '" + (cl.DefaultValue != DBNull.Value ? cl.DefaultValue.ToString() : "") + "'"); }
            else if (tp.Equals(typeof(System.Byte)))
            { return "tinyint" + (cl.AllowDBNull ? "" : " not null default " + (cl.DefaultValue != DBNull.Value ? cl.DefaultValue.ToString() : "0")); }
            else if (tp.Equals(typeof(System.Guid)))
            { return "uniqueidentifier"; }
            // Any type not listed above, such as Object, falls back to char(10).
            return "char(10)";
        }

        public static String ConnString = "";
    }
}
