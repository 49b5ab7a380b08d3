/*
 * A WPF grid control that browses one table of a database connection, stacking a filter editor, a
 * read-only data grid and a green status line in three rows. Init reads the table's columns
 * through a query that returns no rows and gives that empty table to the filter. It then binds the
 * filter's Where and WhereParms properties to this control's Where and Parms, and each assignment
 * to Where runs Select. Select builds either a dialect-specific first-1000-rows query or the
 * filtered query, and shows the result with its row count and elapsed time.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WPFClasses;
using WPFFilters;
using MySql.Data.MySqlClient;
using DTOSys;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using DTOMultiSource;
using FirebirdSql.Data.FirebirdClient;

namespace DTOMultiSourceWPF {
  public class FilterBrowseContainer : WPFClasses.WPF_UserControlGrid,  System.IDisposable {
    public FilterBrowseContainer() {
      // The filter and grid share the height 20 to 80, and the status row keeps a fixed 22 pixels.
      RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = new GridLength(20, GridUnitType.Star) });
      RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = new GridLength(80, GridUnitType.Star) });
      RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = new GridLength(22) });
      Children.Add(Filter);
      Children.Add(DGrid); Grid.SetRow(DGrid, 1);
      Children.Add(tbInfo); Grid.SetRow(tbInfo, 2);
      DGrid.AutoGeneratingColumn += AutoGeneratingColumn;
      Filter.EmptyDescription = "Top 1000 rows";
    }
    public virtual void AutoGeneratingColumn(Object sender, DataGridAutoGeneratingColumnEventArgs e) {
      // Only a column named exactly "id" is hidden, because the comparison is case-sensitive.
      if (e.PropertyName == "id") { e.Cancel = true; }
    }
    public DbConnection CN;
    public List<DataAccessParameter> AddParms;
    public bool Init(DbConnection cn, string table) {
      try {
        // The condition 1=2 matches no row, so the returned table carries only the column schema.
        DataTable dt = DMultiSrc.Select(cn, "Select * from " + DMultiSrc.TranTableName(cn, table) + " Where 1=2", "");
        dt.TableName = table;
        Filter.SType = DMultiSrc.SourceTypeFromConnection(cn);
        Filter.Source = dt;
        // CN and Table are set only after the schema read succeeds, and a failure returns false
        // before the bindings are attached.
        CN = cn; Table = table;
      } catch (Exception e) {
        System.Windows.MessageBox.Show("Couldn't read table structure! (" + DTOSys.dto.GetExceptionMessage(e));
        return false;
      }
      Filter.SetBinding(DTFilter_Control.WhereParmsProperty, new System.Windows.Data.Binding("Parms") { Source = this });
      Filter.SetBinding(DTFilter_Control.WhereProperty, new System.Windows.Data.Binding("Where") { Source = this });
      return true;
    }
    public List<DataAccessParameter> Parms { get; set; }
    string where = "";
    public string Where {
      get { return where; }
      // Every assignment reruns the query, even when the value is unchanged.
      set { where = value; Select();}
    }
    public string AddWhere = "";
    public virtual bool Select() {
      DateTime started = DateTime.Now;
      DataTable data = null; string SQL = "";
      // With no filter text, a capped default query is built for the connection's provider.
      if (string.IsNullOrWhiteSpace(where)) {
        string tb = Table ?? "";
        // Oracle caps with ROWNUM, so AddWhere joins with "and". MySQL uses Limit, OleDb and the
        // fallback use Top, and Firebird uses First. Embedded quote characters are doubled, so the
        // table a"b becomes "a""b".
        if (CN is Oracle.ManagedDataAccess.Client.OracleConnection) { SQL = "Select * from \"" + tb.Replace("\"", "\"\"") + "\" Where ROWNUM<=1000" + (string.IsNullOrWhiteSpace(AddWhere) ? "" : " and (" + AddWhere + ")"); }
        else if (CN is MySql.Data.MySqlClient.MySqlConnection)     { SQL = "Select * From `" + tb.Replace("`", "``") + "`" + (string.IsNullOrWhiteSpace(AddWhere) ? "" : " Where " + AddWhere) + " Limit 1000"; }
        else if (CN is System.Data.OleDb.OleDbConnection)          { SQL = "Select Top 1000 * From [" + tb.Replace("]", "]]") + "]" + (string.IsNullOrWhiteSpace(AddWhere) ? "" : " Where " + AddWhere); }
        else if (CN is FirebirdSql.Data.FirebirdClient.FbConnection){ SQL = "Select First 1000 * From \"" + tb.Replace("\"", "\"\"") + "\"" + (string.IsNullOrWhiteSpace(AddWhere) ? "" : " Where " + AddWhere); }
        else                                                       { SQL = "Select Top 1000 * from dbo.[" + tb.Replace("]", "]]") + "]" + (string.IsNullOrWhiteSpace(AddWhere) ? "" : " Where " + AddWhere); }
        try {
          // AddParms is passed only when it is non-null.
          if (AddParms == null) { data = DMultiSrc.Select(CN, SQL, ""); } else { data = DMultiSrc.Select(CN, SQL, AddParms, ""); }
        } catch (Exception e) { MessageBox.Show("Couldn't select data! (" + e.Message + ")"); return false; }
      } else {
        try {
          List<DTOSys.DataAccessParameter> dap = Parms;
          if (AddParms != null) {
            if (dap == null) { dap = AddParms; } else {
              // When both lists exist, the AddParms entries are appended to the list object held
              // in Parms.
              foreach (DTOSys.DataAccessParameter d in AddParms) { dap.Add(d); }
            }
          }
          string wh = Where;
          if (!string.IsNullOrWhiteSpace(AddWhere)) {
            // For example, a Where of x=1 and an AddWhere of y=2 give (x=1) and (y=2).
            if (string.IsNullOrWhiteSpace(wh)) { wh = AddWhere; } else { wh = "(" + wh + ") and (" + AddWhere + ")"; }
          }
          data = DMultiSrc.Select(CN, "Select * from " + DMultiSrc.TranTableName(CN, Table) + " Where " + wh, dap, "");
        } catch (Exception e) { MessageBox.Show("Couldn't select data! (" + e.Message + ")"); return false; }
      }
      // This line is reached only when a query succeeded, because each failure path returns false
      // first.
      DGrid.ItemsSource = data.AsDataView();
      // For example, 250 rows fetched in half a second show "250 rows selected in 0.5 seconds".
      tbInfo.Text = data.Rows.Count.ToString() + " rows selected in " + (DateTime.Now - started).TotalSeconds.ToString() + " seconds";
      return true;
    }
    public string Table = "";
    public DTFilter_Control Filter = new DTFilter_Control();
    public DTODataGrid DGrid = new DTODataGrid() { HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch, VerticalAlignment = System.Windows.VerticalAlignment.Stretch, IsReadOnly = true, RowHeight = 20 };
    public DTOTextBlock tbInfo = new DTOTextBlock() { Foreground = new SolidColorBrush(Colors.Green), HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
    public void Dispose() {
      // The connection passed to Init is closed here, so the control ends the caller's connection.
      if (CN != null) { CN.Close(); }
      if (Filter.Source != null) { Filter.Source.Dispose(); }
    }
  }
}
