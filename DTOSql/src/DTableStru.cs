/*
 * Describes one application table, its columns and its display metadata in memory, and brings the
 * database in line with that description. CheckTable first creates the table if it is missing, or
 * else adds each column the live table lacks, using the DDL fields of DTableColumn. It then
 * upserts the table's row in dataodyssey_tables and one row per column in dataodyssey_columns
 * through DSql.Select and DSql.SaveChanges. DSql.CheckSystemTables must therefore have created
 * those metadata tables first. Table names are stored upper-case and column names lower-case in
 * the metadata.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Data;
using System.Data.SqlClient;

namespace DTOSql
{
    public class DTableStru
    {
        /// <summary>
        /// One column: the fields down to scripts are written to its dataodyssey_columns row, while
        /// sqltype, anull, def, len, dec and index only shape the CREATE or ALTER text.
        /// </summary>
        public class DTableColumn
        {
            public Guid id = Guid.NewGuid();
            public String column = "";
            public String name = "";
            public String short_name = "";
            public String name_ru = "";
            public String short_name_ru = "";
            /// <summary>
            /// CheckTable writes type.Name to the metadata, so this must be set before CheckTable
            /// is called.
            /// </summary>
            public Type type;
            public int displayorder = 333;
            public Boolean isadded;
            public Boolean issystem;
            public Boolean iskey;
            public Boolean iscode;
            public Boolean isname;
            public Boolean isshort;
            public Boolean isname_ru;
            public Boolean isshort_ru;
            public Boolean isnoadd;
            public Boolean isnoedit;
            public Boolean isnogrid;
            public Boolean isnoreport;
            public String new_class = "";
            public String edit_class = "";
            public String grid_class = "";
            public String report_class = "";
            public String scripts = "";

            public String sqltype = "";
            public Boolean anull = true;
            /// <summary>
            /// Raw SQL placed after Default exactly as written, so text defaults carry their own
            /// quotes, e.g. "''" or "0"; null means no default clause.
            /// </summary>
            public String def;
            /// <summary>
            /// len and dec become a size suffix: sqltype "decimal" with len 18 and dec 3 gives
            /// decimal(18,3); dec is ignored when len is null.
            /// </summary>
            public int? len;
            public int? dec;
            /// <summary>
            /// Requests an index named after the lower-case column name.
            /// </summary>
            public Boolean index;
            
            public String ForeignKeyTo = "";
        }

        public String schema = "";
        public String table = "";
        public String name = "";
        public String short_name = "";
        public String name_ru = "";
        public String short_name_ru = "";
        public Boolean ismain;
        public String type = "";
        public String code_expression = "";
        public String name_expression = "";
        public String short_expression = "";
        public String new_class = "";
        public String edit_class = "";
        public String grid_class = "";
        public String report_class = "";
        public String scripts = "";
        
        /// <summary>
        /// Name of the single key column, emitted as PRIMARY KEY CLUSTERED; an empty value adds no
        /// key.
        /// </summary>
        public String PRIMARYKEY = "";
        public String TType = "";
        public List<DTableColumn> Columns = new List<DTableColumn>();
        public List<DTableStru> ChildrenTables = new List<DTableStru>();


        public XmlSchemaElement XSDElement;
        public XmlSchemaElement XSDRef;

        /// <summary>
        /// Ensures the physical table and its metadata rows exist for this description, recording
        /// uid as creator or updater. Columns are only ever added, never dropped or retyped, and
        /// the table name is upper-cased in every statement.
        /// </summary>
        public void CheckTable(SqlConnection cn, String uid, String dbname = "")
        {
            if (dbname != "")
            { dbname += "."; }
            // The existence check looks for this exact table in dbname.
            if (!DSql.TableExists(cn, table, dbname.TrimEnd('.')))
            {
                String cls = "";
                foreach (DTableColumn col in Columns)
                {
                    if (cls != "")
                    { cls += ","; }
                    // Column names go into CREATE TABLE trimmed but in their given case, while
                    // ALTER and CREATE INDEX use lower case.
                    cls += "[" + col.column.Trim() + "] " + col.sqltype.Trim();
                    if (col.len != null)
                    {
                        cls += "(" + col.len.ToString();
                        if (col.dec != null)
                        { cls += "," + col.dec.ToString(); }
                        cls += ")";
                    }
                    if (!col.anull)
                    { cls += " NOT NULL"; }
                    if (col.def != null)
                    { cls += " Default " + col.def; }
                }
                if (PRIMARYKEY != null && PRIMARYKEY.Trim() != "")
                {
                    cls += ",PRIMARY KEY CLUSTERED ([" + PRIMARYKEY + "])";
                }
                // For example, with dbname "Shop", table "orders" and one non-null int key column
                // id, this gives Create Table Shop.dbo.[ORDERS] ([id] int NOT NULL,PRIMARY KEY
                // CLUSTERED ([id])).
                cls = "Create Table " + dbname + "dbo.[" + table.Trim().ToUpper() + "] (" + cls + ")";
                // Index statements are appended with ';' so the table and its indexes are created
                // by a single Execute call.
                foreach (DTableColumn col in Columns)
                {
                    if (col.index)
                    { cls += ";Create Index [" + col.column.Trim().ToLower() + "] On " + dbname + "dbo.[" + table.Trim().ToUpper() + "] ([" + col.column.Trim().ToLower() + "])"; }
                }
                DSql.Execute(cn, cls);
            }
            else
            {
                // The zero-row select only reads the live column list; each listed column not
                // found there is added with the same type, size, null and default rules as above.
                using (DataTable ta = DSql.Select(cn, "Select * from " + dbname + "dbo.[" + table.Trim().ToUpper() + "] Where 1=2"))
                {
                    foreach (DTableColumn col in Columns)
                    {
                        if (ta.Columns.IndexOf(col.column.Trim().ToLower()) < 0)
                        { DSql.Execute(cn, "Alter Table " + dbname + "dbo.[" + table.Trim().ToUpper() + "] Add [" + col.column.Trim().ToLower() + "] " + col.sqltype + ((col.len != null) ? "(" + col.len.ToString() + ((col.dec != null) ? "," + col.dec.ToString() : "") + ")" : "") + ((col.anull) ? "" : " NOT NULL") + ((col.def != null) ? " Default " + col.def : "") + ((col.index) ? ";Create Index [" + col.column.Trim().ToLower() + "] on " + dbname + "dbo.[" + table.Trim().ToUpper() + "]([" + col.column.Trim().ToLower() + "])" : "")); }
                    }
                }
            }
            // The metadata row is looked up by the upper-cased name, passed as a parameter; that
            // parameter stays on the DataTable so SaveChanges can rebuild the same query.
            using (DataTable ta = DSql.Select(cn, "Select * from " + dbname + "dbo.dataodyssey_tables Where [table]=@table", new Object[][] { new Object[] { "@table", table.Trim().ToUpper() } }, "table"))
            {
                DataRow rw = null;
                // No row means a first registration, stamped as created; otherwise the existing
                // row is stamped as updated. Either way, all descriptive fields below are
                // overwritten.
                if (ta.Rows.Count < 1)
                {
                    rw = ta.NewRow();
                    rw["table"] = table.Trim().ToUpper();
                    rw["created"] = DateTime.Now;
                    rw["created_by"] = uid;
                    ta.Rows.Add(rw);
                }
                else
                {
                    rw = ta.Rows[0];
                    rw["updated"] = DateTime.Now;
                    rw["updated_by"] = uid;
                }

                rw["schema"] = schema;
                rw["name"] = name;
                rw["short_name"] = short_name;
                rw["name_ru"] = name_ru;
                rw["short_name_ru"] = short_name_ru;
                rw["ismain"] = ismain;
                rw["type"] = type;
                rw["code_expression"] = code_expression;
                rw["name_expression"] = name_expression;
                rw["short_expression"] = short_expression;
                rw["new_class"] = new_class;
                rw["edit_class"] = edit_class;
                rw["grid_class"] = grid_class;
                rw["report_class"] = report_class;
                rw["scripts"] = scripts;
                rw["primarykey"] = PRIMARYKEY;
                DSql.SaveChanges(cn, ta);
            }
            using (DataTable ta = DSql.Select(cn, "Select * from " + dbname + "dbo.dataodyssey_columns Where [table]=@table", new Object[][] { new Object[] { "@table", table.Trim().ToUpper() } }, "id"))
            {
                // Incremented before use, so the first column in Columns gets display order 1, the
                // second 2, and so on.
                int ordDisp = 0;
                foreach (DTableColumn col in Columns)
                {
                    String column = col.column.Trim().ToLower();
                    DataRow rw = null;
                    // Rows are matched by lower-case column name among this table's metadata rows;
                    // a column no longer in Columns keeps its old row.
                    DataRow[] rws = ta.Select("column='" + column + "'");
                    if (rws.Count() > 0)
                    {
                        rw = rws[0];
                        rw["updated"] = DateTime.Now;
                        rw["updated_by"] = uid;
                    }
                    else
                    {
                        rw = ta.NewRow();
                        rw["id"] = Guid.NewGuid();
                        rw["table"] = table.Trim().ToUpper();
                        rw["column"] = col.column.Trim().ToLower();
                        rw["created"] = DateTime.Now;
                        rw["created_by"] = uid;
                        ta.Rows.Add(rw);
                    }
                    ordDisp++;
                    // Names are cut to the char(150) and char(50) sizes of the metadata columns,
                    // e.g. a 160-character name keeps its first 150.
                    rw["name"] = (col.name.Length > 150 ? col.name.Substring(0, 150) : col.name);
                    rw["short_name"] = (col.short_name.Length > 50 ? col.short_name.Substring(0, 50) : col.short_name);
                    rw["name_ru"] = (col.name_ru.Length > 150 ? col.name_ru.Substring(0, 150) : col.name_ru);
                    rw["short_name_ru"] = (col.short_name_ru.Length > 50 ? col.short_name_ru.Substring(0, 50) : col.short_name_ru);
                    rw["type"] = col.type.Name;
                    rw["displayorder"] = ordDisp;
                    rw["isadded"] = col.isadded;
                    rw["issystem"] = col.issystem;
                    rw["iskey"] = col.iskey;
                    rw["iscode"] = col.iscode;
                    rw["isname"] = col.isname;
                    rw["isshort"] = col.isshort;
                    rw["isname_ru"] = col.isname_ru;
                    rw["isshort_ru"] = col.isshort_ru;
                    rw["isnoadd"] = col.isnoadd;
                    rw["isnoedit"] = col.isnoedit;
                    rw["isnogrid"] = col.isnogrid;
                    rw["isnoreport"] = col.isnoreport;
                    rw["new_class"] = col.new_class;
                    rw["edit_class"] = col.edit_class;
                    rw["grid_class"] = col.grid_class;
                    rw["report_class"] = col.report_class;
                    rw["scripts"] = col.scripts;
                }
                // One save writes every new and changed column row.
                DSql.SaveChanges(cn, ta);
            }
        }
    }
}
