/*
 * Gives a WPF front end one set of database tools over five back ends: a connection test,
 * database, table and column lists, a 1000-row table browser, a filtered row picker and a
 * free-form SQL command window. The back end is chosen by a type string ("mssql", "oracle",
 * "mysql", "msaccess" or "firebird"), which is trimmed and lower-cased before matching. Each
 * provider branch opens its own connection from the given connection string inside a using block
 * and runs one query or schema call through that provider's Select or Execute helper. The using
 * block then closes the connection before the method returns. Two error conventions coexist:
 * TestConnection and ExecuteSqlCommand return the error text, with an empty string meaning
 * success, while the list and browse methods show the error in a message box and return null.
 * BrowseTable is built on browse, and ExecSqlCmd is built on ExecuteSqlCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using Oracle.ManagedDataAccess.Client;
using MySql.Data.MySqlClient;
using FirebirdSql.Data.FirebirdClient;

using DTOMySql;
using DTOSql;
using DTOOracle;
using DTOOleDb;
using DTOFirebird;

using DTOSys;
using DTOMultiSource;

using WPFClasses;


namespace DTOMultiSourceWPF
{
    /// <summary>
    /// Stateless helper class with no fields, so no data is shared between calls and the methods
    /// can be called in any order.
    /// </summary>
    public static class DMultiSrcWPF
    {
        /// <summary>
        /// Returns an empty string when the connection opens, otherwise the text to show the user.
        /// The connection is closed again as soon as the check ends, so nothing is left open.
        /// </summary>
        public static string TestConnection(string dbtp, string ConnStr)
        {
            // Normalising the type string means " MySQL " and "mysql" pick the same branch. A null
            // type string throws here instead of being reported as text.
            switch (dbtp.Trim().ToLower())
            {
                case "mssql":
                    using (SqlConnection cn = new SqlConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { return ex.Message; }

                        // Open normally either succeeds or throws, so this state check only covers
                        // an Open that returns without error but leaves the connection not open.
                        if (cn.State != ConnectionState.Open) return "Can not connect. Unknown problem.";
                    }
                    break;
                case "oracle":
                    using (OracleConnection cn = new OracleConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { return ex.Message; }

                        if (cn.State != ConnectionState.Open) return "Can not connect. Unknown problem.";
                    }
                    break;
                case "mysql":
                    using (MySqlConnection cn = new MySqlConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { return ex.Message; }

                        if (cn.State != ConnectionState.Open) return "Can not connect. Unknown problem.";
                    }
                    break;
                case "msaccess":
                    using (OleDbConnection cn = new OleDbConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { return ex.Message; }

                        if (cn.State != ConnectionState.Open) return "Can not connect. Unknown problem.";
                    }
                    break;
                case "firebird":
                    using (FbConnection cn = new FbConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { return ex.Message; }

                        if (cn.State != ConnectionState.Open) return "Can not connect. Unknown problem.";
                    }
                    break;
            }

            return "";
        }


        /// <summary>
        /// Lists the database (schema) names visible to the connection's login. On any connection
        /// or query failure it shows a message box and returns null, so callers must tell null
        /// (error) apart from an empty list. Only the SQL Server and MySQL types have a branch, and
        /// any other type falls through the switch and yields an empty list rather than null.
        /// </summary>
        public static List<string> GetDBList(string dbtp, string ConnStr)
        {
            List<string> retlst = new List<string>();

            switch (dbtp.Trim().ToLower())
            {
                case "mssql":
                    using (SqlConnection cn = new SqlConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        DataTable dt = null;
                        // Reads names from sys.databases, aliased to nm so the loop below can use
                        // a fixed column name.
                        try { dt = DSql.Select(cn, "select name as nm from sys.databases", ""); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                        // The table is needed only long enough to copy the names into the string
                        // list, so it is disposed right after.
                        using (dt)
                        {
                            foreach (DataRow r in dt.Rows) retlst.Add(r["nm"].ToString());
                        }
                    }
                    break;
                case "mysql":
                    using (MySqlConnection cn = new MySqlConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        DataTable dt = null;
                        // SHOW SCHEMAS returns its single column under the header "Database",
                        // which is why the loop reads that name instead of an alias.
                        try { dt = DMySql.Select(cn, "SHOW SCHEMAS", ""); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                        using (dt)
                        {
                            foreach (DataRow r in dt.Rows) retlst.Add(r["Database"].ToString());
                        }
                    }
                    break;
            }

            // Reached only on success; holds one entry per returned row, possibly none.
            return retlst;
        }

        /// <summary>
        /// Returns the table names of the database reached by the connection string, one string per
        /// table. Failures show a message box and return null, and an unknown type also returns
        /// null through the default branch. The SQL Server, Oracle and MySQL queries sort by name,
        /// while Access and Firebird keep the order their source returns.
        /// </summary>
        public static List<string> GetTablesList(string dbtp, string ConnStr)
        {
            List<string> retlst = new List<string>();

            switch (dbtp.Trim().ToLower())
            {
                case "mssql":
                    using (SqlConnection cn = new SqlConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        DataTable dt = null;
                        // sys.tables holds only tables of the current database, so views are not
                        // listed.
                        try { dt = DSql.Select(cn, "select name as nm from sys.tables order by nm", ""); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                        using (dt)
                        {
                            foreach (DataRow r in dt.Rows) retlst.Add(r["nm"].ToString());
                        }
                    }
                    break;
                case "oracle":
                    using (OracleConnection cn = new OracleConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        DataTable dt = null;
                        // USER_TABLES holds only the tables owned by the connected user.
                        try { dt = DOracle.Select(cn, "Select table_name as nm from USER_TABLES order by nm", ""); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                        using (dt)
                        {
                            foreach (DataRow r in dt.Rows) retlst.Add(r["nm"].ToString());
                        }
                    }
                    break;
                case "mysql":
                    using (MySqlConnection cn = new MySqlConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        DataTable dt = null;
                        // Aliasing table_name to nm lets this branch share the same row loop as
                        // the other SQL branches.
                        try { dt = DMySql.Select(cn, "Select table_name as nm from information_schema.tables order by nm", ""); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                        using (dt)
                        {
                            foreach (DataRow r in dt.Rows) retlst.Add(r["nm"].ToString());
                        }
                    }
                    break;
                case "msaccess":
                    using (OleDbConnection cn = new OleDbConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        DataTable dt = null;
                        // Access is read through the OLE DB schema API instead of a query. The
                        // restriction array is catalog, schema, table name and table type, and
                        // "TABLE" leaves out views and system tables.
                        try { dt = cn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" }); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                        using (dt)
                        {
                            foreach (DataRow r in dt.Rows) retlst.Add(r["TABLE_NAME"].ToString());
                        }
                    }

                    break;
                case "firebird":
                    using (FbConnection cn = new FbConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        DataTable dt = null;
                        // A null view BLR marks a table rather than a view, and the system flag
                        // test keeps only user objects (flag null or 0).
                        try { dt = DFirebird.Select(cn, "select rdb$relation_name from rdb$relations where rdb$view_blr is null and(rdb$system_flag is null or rdb$system_flag = 0)", ""); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                        using (dt)
                        {
                            // This query gives no alias, so the loop reads the relation name field
                            // itself.
                            foreach (DataRow r in dt.Rows) retlst.Add(r["RDB$RELATION_NAME"].ToString());
                        }
                    }

                    break;
                // Unlike GetDBList, an unrecognised type is reported as null, the same value used
                // for errors.
                default:
                    return null;
            }

            return retlst;
        }

        /// <summary>
        /// Returns the columns of one table as "name (type)" strings; for example, a SQL Server
        /// column Price of type money becomes "Price (money)". The Firebird branch returns bare
        /// names instead. Connection or query errors show a message box and return null, while an
        /// unknown type returns null without one. The table name is put into the query text as a
        /// quoted literal with its single quotes doubled, so O'Hara becomes 'O''Hara'.
        /// </summary>
        public static List<string> GetFieldsList(string dbtp, string ConnStr, string table)
        {
            List<string> retlst = new List<string>();

            switch (dbtp.Trim().ToLower())
            {
                case "mssql":
                    using (SqlConnection cn = new SqlConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        DataTable dt = null;
                        // Joining to sys.types through user_type_id reports user-defined types by
                        // their own name. The table name is trimmed and matched by name alone.
                        try { dt = DSql.Select(cn, "select a.name as nm,c.name as tp from sys.columns a join sys.tables b on a.object_id=b.object_id join sys.types c on a.user_type_id=c.user_type_id where b.name='" + table.Trim().Replace("'", "''") + "'", ""); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                        using (dt)
                        {
                            foreach (DataRow r in dt.Rows) retlst.Add(r["nm"].ToString() + " (" + r["tp"].ToString() + ")");
                        }
                    }
                    break;
                case "oracle":
                    using (OracleConnection cn = new OracleConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        DataTable dt = null;
                        // user_tab_cols covers only tables of the connected user. The trimmed name
                        // is compared case-sensitively with the stored name.
                        try { dt = DOracle.Select(cn, "SELECT column_name as nm, data_type as tp FROM user_tab_cols WHERE table_name = '" + table.Trim().Replace("'", "''") + "'", ""); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                        using (dt)
                        {
                            foreach (DataRow r in dt.Rows) retlst.Add(r["nm"].ToString() + " (" + r["tp"].ToString() + ")");
                        }
                    }
                    break;
                case "mysql":
                    using (MySqlConnection cn = new MySqlConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        DataTable dt = null;
                        // database() limits the match to the connection's current schema.
                        // Backslashes are doubled as well as quotes, so a name a\b'c is sent as
                        // 'a\\b''c'.
                        try { dt = DMySql.Select(cn, "Select column_name as nm,data_type as tp from information_schema.columns where table_schema=database() and table_name='" + table.Trim().Replace("\\", "\\\\").Replace("'", "''") + "'", ""); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                        using (dt)
                        {
                            foreach (DataRow r in dt.Rows) retlst.Add(r["nm"].ToString() + " (" + r["tp"].ToString() + ")");
                        }
                    }
                    break;
                case "msaccess":
                    using (OleDbConnection cn = new OleDbConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        DataTable dt = null;
                        // Here the restriction array is catalog, schema, table name and column
                        // name, so only the table is filtered. The name is passed as a restriction
                        // value rather than SQL text, so no quoting is applied.
                        try { dt = cn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, table, null }); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                        using (dt)
                        {
                            foreach (DataRow r in dt.Rows)
                            {
                                string tp = r["DATA_TYPE"].ToString();
                                // Access reports DATA_TYPE as a numeric code, and only three codes
                                // are mapped to readable names. For example, a column Notes with
                                // code 130 is listed as "Notes (String)", while a column with an
                                // unmapped code keeps the digits.
                                switch (tp)
                                {
                                    case "3": tp = "Numeric"; break;
                                    case "7": tp = "DateTime"; break;
                                    case "130": tp = "String"; break;
                                }
                                retlst.Add(r["COLUMN_NAME"].ToString() + " (" + tp + ")");
                            }
                        }
                    }

                    break;
                case "firebird":
                    using (FbConnection cn = new FbConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        DataTable dt = null;
                        // Unlike the other branches, the name is not trimmed and a null table
                        // becomes an empty literal. No type column is selected, so the entries
                        // carry no " (type)" suffix.
                        try { dt = DFirebird.Select(cn, "select rdb$field_name as nm from rdb$relation_fields where rdb$relation_name='" + (table ?? "").Replace("'", "''") + "'", ""); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        using (dt)
                        {
                            foreach (DataRow r in dt.Rows) retlst.Add(r["nm"].ToString());
                        }
                    }

                    break;
                default:
                    return null;
            }

            return retlst;
        }

        /// <summary>
        /// Loads up to 1000 rows through browse and opens them with Show in a window titled with
        /// the table name, so the call returns without waiting for that window. If browse returned
        /// null, because of an error it has already shown or an unknown type, nothing is displayed.
        /// </summary>
        public static void BrowseTable(string dbtp, string ConnStr, string table)
        {
            using (DataTable dt = browse(dbtp, ConnStr, table))
            {
                if (dt != null)
                {
                    DTOWindow frm = dtowpfdata.Browse(dt.AsDataView());
                    frm.Title = table;
                    // Fully opaque, near-white background; only the blue channel is below 255.
                    frm.Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 244));

                    frm.Show();
                }
            }
        }
        /// <summary>
        /// Returns at most 1000 rows of a table, using each dialect's own row limit: TOP for SQL
        /// Server and Access, ROWNUM for Oracle, LIMIT for MySQL and FIRST for Firebird. The table
        /// name is wrapped in that dialect's identifier quotes, with each closing quote character
        /// inside it doubled. The filled DataTable is returned after the using block has closed the
        /// connection. Errors show a message box and return null, and an unknown type returns null.
        /// </summary>
        static DataTable browse(string dbtp, string ConnStr, string table)
        {
            switch (dbtp.Trim().ToLower())
            {
                case "mssql":
                    using (SqlConnection cn = new SqlConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        // Brackets quote the name, so a name such as Order]X is sent as
                        // [Order]]X].
                        try { return DSql.Select(cn, "Select Top 1000 * from [" + table.Replace("]", "]]") + "]", ""); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                    }
                case "oracle":
                    using (OracleConnection cn = new OracleConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        // Double quotes make Oracle match the name case-sensitively, so the stored
                        // case must be passed, as GetTablesList returns it. No ORDER BY is given,
                        // so which rows fall under the limit is up to the server.
                        try { return DOracle.Select(cn, "Select * from \"" + table.Replace("\"", "\"\"") + "\" Where ROWNUM<=1000", ""); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                    }
                case "mysql":
                    using (MySqlConnection cn = new MySqlConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        // Backticks quote the name, and each backtick inside it is doubled.
                        try { return DMySql.Select(cn, "Select * From `" + table.Replace("`", "``") + "` Limit 1000", ""); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                    }
                case "msaccess":
                    using (OleDbConnection cn = new OleDbConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        // Access uses the same bracket quoting and TOP syntax as SQL Server but
                        // runs through the OleDb helper.
                        try { return DOleDb.Select(cn, "Select Top 1000 * From [" + table.Replace("]", "]]") + "]", ""); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                    }

                case "firebird":
                    using (FbConnection cn = new FbConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }

                        if (cn.State != ConnectionState.Open)
                        {
                            MessageBox.Show("Can not connect. Unknown problem.");
                            return null;
                        }

                        // FIRST n comes right after SELECT in Firebird. The double-quoted name is
                        // matched case-sensitively.
                        try { return DFirebird.Select(cn, "Select First 1000 * From \"" + table.Replace("\"", "\"\"") + "\"", ""); }
                        catch (Exception ex) { MessageBox.Show(ex.Message); return null; }
                    }

                default:
                    return null;
            }
        }


        /// <summary>
        /// Shows a modal 800×600 dialog around a FilterBrowseContainer for the given table and
        /// returns the item selected in its grid. It returns null when Init fails, when Cancel is
        /// pressed or when the window is closed without Ok. The extra WHERE text and parameters are
        /// set on the container before Init is called. With nochose set, Cancel is left out and Ok
        /// is accepted without a selection, so the result can be null even after Ok.
        /// </summary>
        public static object BrowseFilterSelect(DbConnection cn, string table, string title = "Select row", string AddWhere = "", List<DataAccessParameter> AddParms = null, bool nochose = false)
        {
            FilterBrowseContainer FB = new FilterBrowseContainer();
            FB.AddWhere = AddWhere;
            FB.AddParms = AddParms;

            // If Init returns false, the call ends before any window is created.
            if (!FB.Init(cn, table)) return null;

            // Appends a fixed 30-pixel row below the container's own rows to hold the button bar.
            // Its index is used below to place the bar.
            FB.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(30D)
            });

            DTOButton bt = new DTOButton()
            {
                Content = "Ok",
                Width = 70,
                HorizontalAlignment = HorizontalAlignment.Center,
                IsDefault = true
            };

            DTOButton btcanc = new DTOButton()
            {
                Content = "Cancel",
                
                Width = 70,
                HorizontalAlignment = HorizontalAlignment.Center,
                IsCancel = true
            };

            Grid grd = new Grid()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            grd.ColumnDefinitions.Add(new ColumnDefinition());
            grd.ColumnDefinitions.Add(new ColumnDefinition());
            grd.Children.Add(bt);
            // Normally Ok sits in column 0 and Cancel in column 1, each centred in its half. With
            // nochose, Cancel is never added and Ok gets a span of 10, which Grid limits to the
            // two existing columns, so Ok is centred across the whole bar.
            if (!nochose)
            {
                grd.Children.Add(btcanc);
                Grid.SetColumn(btcanc, 1);
            }
            else Grid.SetColumnSpan(bt, 10);

            FB.Children.Add(grd);
            // Count - 1 is the row appended above, because it was the last one added.
            Grid.SetRow(grd, FB.RowDefinitions.Count - 1);

            DTODialogWindow form = new DTODialogWindow()
            {
                Width = 800,
                Height = 600,
                Title = title,
                Content = FB
            };
            // FB.Select is deferred until the window has loaded, that is, until its content is
            // part of the shown window.
            form.Loaded += (s, a) => { FB.Select(); };

            // Ok is captured by both click handlers and read after ShowDialog returns. It starts
            // false, so closing the window any other way counts as cancel.
            Boolean Ok = false;
            bt.Click += (s, a) =>
            {
                // Without nochose, Ok is refused while no row is selected. Focus moves back to the
                // grid and the dialog stays open.
                if (!nochose && FB.DGrid.SelectedItem == null)
                {
                    MessageBox.Show("Select row in table!");
                    FB.DGrid.Focus();
                    return;
                }
                Ok = true;
                form.Close();
            };

            btcanc.Click += (s, a) =>
            {
                Ok = false;
                form.Close();
            };
            form.ShowDialog();

            // Any exit other than a successful Ok click ends here with null.
            if (!Ok) return null;

            // The selection is read from the grid after the dialog has closed.
            return FB.DGrid.SelectedItem;
        }


        /// <summary>
        /// Opens a modal 500×300 window with a multi-line text box and an Execute button that runs
        /// the entered text as one command through ExecuteSqlCommand. The window stays open after
        /// each run, so several commands can be run in turn, each on a fresh connection.
        /// </summary>
        public static void ExecSqlCmd(string dbtp, string ConnStr)
        {
            DTODialogWindow form = new DTODialogWindow()
            {
                Width = 500,
                Height = 300,
                Title = "SQL command"
            };

            Grid grd = new Grid()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Margin = new Thickness(7)
            };
            grd.RowDefinitions.Add(new RowDefinition());
            // The first row takes the remaining height for the text box, and the second is fixed
            // at 33 pixels for the button.
            grd.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(33D) });

            DTOTextBox Cmd = new DTOTextBox()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Top,
                AcceptsReturn = true,
                TextWrapping = TextWrapping.Wrap
            };
            grd.Children.Add(Cmd);

            DTOButton bt = new DTOButton()
            {
                Content = "Execute",
                HorizontalAlignment = HorizontalAlignment.Center,
                Width = 100
            };
            grd.Children.Add(bt);
            Grid.SetRow(bt, 1);

            // Blank or whitespace-only text is refused before any connection is opened, and focus
            // returns to the text box.
            bt.Click += (s, a) =>
            {
                if (String.IsNullOrWhiteSpace(Cmd.Text))
                {
                    MessageBox.Show("Enter command!");
                    Cmd.Focus();
                    return;
                }

                // The text is trimmed and sent as one command. An empty result means success and
                // shows "Ok"; anything else is error text shown to the user.
                String ret = ExecuteSqlCommand(dbtp, ConnStr, Cmd.Text.Trim());
                if (!String.IsNullOrWhiteSpace(ret))
                {
                    MessageBox.Show(ret);
                    return;
                }

                MessageBox.Show("Ok");
            };

            form.Content = grd;
            // ShowDialog blocks until the user closes the window, and nothing is returned to the
            // caller.
            form.ShowDialog();
        }

        /// <summary>
        /// Opens a connection of the given type and runs Command through that provider's Execute
        /// helper. It returns an empty string on success or the exception message on failure, so
        /// open and execution errors never reach the caller as exceptions.
        /// </summary>
        public static string ExecuteSqlCommand(string dbtp, string ConnStr, string Command)
        {
            // Uses the same branch selection as TestConnection. Each branch closes its connection
            // when leaving the using block, including on the early error returns.
            switch (dbtp.Trim().ToLower())
            {
                case "mssql":
                    using (SqlConnection cn = new SqlConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { return ex.Message; }

                        if (cn.State != ConnectionState.Open)
                        {
                            return "Can not connect. Unknown problem.";
                        }

                        // An exception thrown by the helper becomes the returned message, and the
                        // using block still closes the connection.
                        try { DSql.Execute(cn, Command); }
                        catch (Exception ex) { return ex.Message; }
                    }
                    break;
                case "oracle":
                    using (OracleConnection cn = new OracleConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { return ex.Message; }

                        if (cn.State != ConnectionState.Open)
                        {
                            return "Can not connect. Unknown problem.";
                        }

                        try { DOracle.Execute(cn, Command); }
                        catch (Exception ex) { return ex.Message; }
                    }
                    break;
                case "mysql":
                    using (MySqlConnection cn = new MySqlConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { return ex.Message; }

                        if (cn.State != ConnectionState.Open)
                        {
                            return "Can not connect. Unknown problem.";
                        }

                        try { DMySql.Execute(cn, Command); }
                        catch (Exception ex) { return ex.Message; }
                    }
                    break;

                case "msaccess":
                    using (OleDbConnection cn = new OleDbConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { return ex.Message; }

                        if (cn.State != ConnectionState.Open)
                        {
                            return "Can not connect. Unknown problem.";
                        }

                        try { DOleDb.Execute(cn, Command); }
                        catch (Exception ex) { return ex.Message; }
                    }

                    break;
                case "firebird":
                    using (FbConnection cn = new FbConnection(ConnStr))
                    {
                        try { cn.Open(); }
                        catch (Exception ex) { return ex.Message; }

                        if (cn.State != ConnectionState.Open)
                        {
                            return "Can not connect. Unknown problem.";
                        }

                        try { DFirebird.Execute(cn, Command); }
                        catch (Exception ex) { return ex.Message; }
                    }

                    break;
            }

            return "";
        }

    }
}
