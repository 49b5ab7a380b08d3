/*
 * Edits repricing settings for one AmazonRepricingConfigData object in a WPF form: which ERP table
 * or flat file to read, which columns hold the ASIN or SKU, cost price, minimal price and price, a
 * default filter, extra join and where clauses, a non-zero quantity flag and three pricing
 * expressions. The form never reads data itself; the host supplies table lists, field lists, table
 * browsing and table structure through the public delegates. Bind must run first so the bindings
 * exist, then DisplayControls switches labels, pickers and enabled states between flat-file
 * sources and table sources. Each picker or expression button writes its result into a text box,
 * pushes it to the bound property with UpdateSource and marks the container modified. Pushing a
 * new Table value runs the nested Validation rule, which blanks every column and filter property
 * that belonged to the old table.
 */
using DTOData;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System.IO;
using SyleNo;
using System.Resources;
using System.Reflection;

using DalveDor;
using SolrovexLib;
using WPFClasses;
using WPFFilters;

namespace SelveVia
{
    /// <summary>
    /// Lays itself out as a Grid with outer rows 0 to 8: FBA check box, ERP heading, ERPGrid,
    /// listings heading, LstGrid, expressions heading, then the price, margin and final price
    /// expression rows.
    /// </summary>
    public class AmazonRepricingConfig : SolrovexContainer
    {
        /// <summary>
        /// Supplied by the host for table sources; a null result makes the table picker return
        /// silently, and an empty list shows "No tables".
        /// </summary>
        public Func<List<string>> GetTableList;
        /// <summary>
        /// Called with the current txTable text; each returned entry may end in a " (" suffix,
        /// which the field pickers cut off before storing the name.
        /// </summary>
        public Func<string, List<string>> GetFieldsList;
        /// <summary>
        /// Passed to the table selection dialog as the action of its extra "Browse table" button.
        /// </summary>
        public Action<string> BrowseTable;
        /// <summary>
        /// Called by the default filter control, through its SetSource callback, with the current
        /// table text to get the table structure.
        /// </summary>
        public Func<string, TableSourceTypeAndStructure> GetTableSource;
        public DTOCheckBox ckFBA = new DTOCheckBox { Content = "Fulfillment by Amazon (FBA)", Padding = new Thickness(3,0,0,0)};
        /// <summary>
        /// Holds the eight ERP setting rows (seven of 21 px and one of 44 px, 191 px in all) beside
        /// a 200 px label column.
        /// </summary>
        public Grid ERPGrid = new Grid { Margin = new Thickness(15, 7, 7, 7) };
        public Grid LstGrid = new Grid { Margin = new Thickness(15, 7, 7, 7) };
        /// <summary>
        /// Read-only, so the text changes only through the matching expression button and
        /// Solrovex.EditExpression.
        /// </summary>
        public DTOTextBox txPriceExpression = new DTOTextBox { VerticalScrollBarVisibility = ScrollBarVisibility.Auto, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, IsReadOnly = true, VerticalContentAlignment = VerticalAlignment.Top };
        public DTOButton cmPriceExpression = new DTOButton { Content = "Price ...", Width = 140, HorizontalContentAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
        public DTOTextBox txMarginExpression = new DTOTextBox { VerticalScrollBarVisibility = ScrollBarVisibility.Auto, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, IsReadOnly = true, VerticalContentAlignment = VerticalAlignment.Top };
        public DTOButton cmMarginExpression = new DTOButton { Content = "Margin ...", Width = 140, HorizontalContentAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
        public DTOTextBox txFinalPriceExpression = new DTOTextBox { VerticalScrollBarVisibility = ScrollBarVisibility.Auto, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, IsReadOnly = true, VerticalContentAlignment = VerticalAlignment.Top };
        public DTOButton cmFinalPriceExpression = new DTOButton { Content = "Final price ...", Width = 140, HorizontalContentAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };

        public DTOLabel lbTable = new DTOLabel { Content = "Table / File", Padding = new Thickness(0, 0, 0, 0) };
        public DTOTextBox txTable = new DTOTextBox { Width = 200 };
        public DTOButton cmTable = new DTOButton { Margin = new Thickness(2, -4, 0, -4), Content = "...", Width = 20, VerticalAlignment = VerticalAlignment.Stretch };
        /// <summary>
        /// The shared GroupName set here is replaced in the constructor by a new Guid per instance.
        /// </summary>
        public DTORadioButton rbByASIN = new DTORadioButton { Content = "ASIN", GroupName = "ASINSKU", Margin = new Thickness(0), Padding = new Thickness(0) };
        public DTORadioButton rbBySKU = new DTORadioButton { Content = "SKU", GroupName = "ASINSKU", Margin = new Thickness(5, 0, 0, 0), Padding = new Thickness(0) };
        public DTOTextBox txASIN_SKU_Field = new DTOTextBox { Width = 200 };
        public DTOButton cmASIN_SKU_Field = new DTOButton { Margin = new Thickness(2, -4, 0, -4), Content = "...", Width = 20, VerticalAlignment = VerticalAlignment.Stretch };
        public DTOLabel lbCostPrice_Field = new DTOLabel { Content = "Cost price column name", Padding = new Thickness(0, 0, 0, 0) };
        public DTOTextBox txCostPrice_Field = new DTOTextBox { Width = 200 };
        public DTOButton cmCostPrice_Field = new DTOButton { Margin = new Thickness(2, -7, 0, -7), Content = "...", Width = 20, VerticalAlignment = VerticalAlignment.Stretch };
        public DTOLabel lbCostPrice_Field1 = new DTOLabel { Content = "Margin = Price - Fees - CostPrise", Foreground = new SolidColorBrush(Colors.Green), Padding = new Thickness(3, 0, 0, 0) };
        public DTOLabel lbMinPrice_Field = new DTOLabel { Content = "Minimal price column name", Padding = new Thickness(0, 0, 0, 0) };
        public DTOTextBox txMinPrice_Field = new DTOTextBox { Width = 200 };
        public DTOButton cmMinPrice_Field = new DTOButton { Margin = new Thickness(2, -7, 0, -7), Content = "...", Width = 20, VerticalAlignment = VerticalAlignment.Stretch };
        public DTOLabel lbMinPrice_Field1 = new DTOLabel { Content = "Additional sum to calculate(if needed)", Foreground = new SolidColorBrush(Colors.Green), Padding = new Thickness(3, 0, 0, 0) };
        public DTOLabel lbPrice_Field = new DTOLabel { Content = "Price column name", Padding = new Thickness(0, 0, 0, 0) };
        public DTOTextBox txPrice_Field = new DTOTextBox { Width = 200 };
        public DTOButton cmPrice_Field = new DTOButton { Margin = new Thickness(2, -7, 0, -7), Content = "...", Width = 20, VerticalAlignment = VerticalAlignment.Stretch };
        public DTOLabel lbPrice_Field1 = new DTOLabel { Content = "To save calculated", Foreground = new SolidColorBrush(Colors.Green), Padding = new Thickness(3, 0, 0, 0) };
        /// <summary>
        /// Default filter for the chosen table; its Source and Filter are dropped whenever the
        /// table no longer matches or no ERP source is set.
        /// </summary>
        public DTFilter_Control ctrDefFilter = new DTFilter_Control { };
        public DTOLabel lbJoin = new DTOLabel { Content = "Additional Join", Padding = new Thickness(0, 0, 0, 0) };
        public DTOTextBox txJoin = new DTOTextBox { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch };
        public DTOLabel lbWhere = new DTOLabel { Content = "Additional Where", Padding = new Thickness(0, 0, 0, 0) };
        public DTOTextBox txWhere = new DTOTextBox { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch };
        public DTOCheckBox ckNonZeroQuantity = new DTOCheckBox { Content = "Quantity greater than zero", Padding = new Thickness(3,0,0,0) };

        /// <summary>
        /// Builds every row in a fixed order and then wires the click handlers; ind tracks the
        /// ERPGrid row being filled until it is reset for the outer expression rows.
        /// </summary>
        public AmazonRepricingConfig()
        {
            int ind = 0;

            // A 200 px label column and a second column that takes the remaining width.
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(200) });
            ColumnDefinitions.Add(new ColumnDefinition());

            RowDefinitions.Add(new RowDefinition { Height = new GridLength(21) });
            Children.Add(ckFBA);
            // A span of 10 is more than the two defined columns, so the element covers all the
            // columns there are; the same span is used for every full-width child below.
            SetColumnSpan(ckFBA, 10);

            RowDefinitions.Add(new RowDefinition { Height = new GridLength(22) });
            var lbERP = new WPFLabelWithShadow { Text = "ERP products repricing settings:", Margin = new Thickness(-5,0,0,-5) };
            Children.Add(lbERP); SetRow(lbERP, 1);

            // Fixed 207 px outer row, enough for the 191 px of inner rows plus the 14 px vertical
            // margin of ERPGrid.
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(207) });
            Children.Add(ERPGrid); SetRow(ERPGrid, 2); SetColumnSpan(ERPGrid, 10);
            ERPGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(200) });
            ERPGrid.ColumnDefinitions.Add(new ColumnDefinition());

            // Row 0 holds the table label in column 0 by default and the text box with its picker
            // button in column 1.
            ind = 0;
            ERPGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(21) });
            ERPGrid.Children.Add(lbTable); 
            var wpTable = new StackPanel { Orientation = Orientation.Horizontal };
            ERPGrid.Children.Add(wpTable); Grid.SetColumn(wpTable, 1);
            wpTable.Children.Add(txTable);
            wpTable.Children.Add(cmTable);

            ind++;
            // A fresh group name per instance keeps the ASIN and SKU buttons of two open forms
            // from unchecking each other, since WPF groups radio buttons by name within one visual
            // root.
            var radioGroupName = Guid.NewGuid().ToString();
            rbByASIN.GroupName = radioGroupName;
            rbBySKU.GroupName = radioGroupName;
            ERPGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(21) });
            var wpAsinSku = new StackPanel { Orientation = Orientation.Horizontal };
            ERPGrid.Children.Add(wpAsinSku); Grid.SetRow(wpAsinSku, ind); 
            wpAsinSku.Children.Add(rbByASIN); wpAsinSku.Children.Add(rbBySKU); 
            var wpAsinSkuField = new StackPanel { Orientation = Orientation.Horizontal };
            ERPGrid.Children.Add(wpAsinSkuField); Grid.SetRow(wpAsinSkuField, ind); Grid.SetColumn(wpAsinSkuField, 1);
            wpAsinSkuField.Children.Add(txASIN_SKU_Field);
            wpAsinSkuField.Children.Add(cmASIN_SKU_Field);

            ind++;
            ERPGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(21) });
            ERPGrid.Children.Add(lbCostPrice_Field); Grid.SetRow(lbCostPrice_Field, ind);
            var wpcostField = new StackPanel { Orientation = Orientation.Horizontal };
            ERPGrid.Children.Add(wpcostField); Grid.SetRow(wpcostField, ind); Grid.SetColumn(wpcostField, 1);
            wpcostField.Children.Add(txCostPrice_Field);
            wpcostField.Children.Add(cmCostPrice_Field);
            wpcostField.Children.Add(lbCostPrice_Field1);

            ind++;
            ERPGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(21) });
            ERPGrid.Children.Add(lbMinPrice_Field); Grid.SetRow(lbMinPrice_Field, ind);
            var wpMinField = new StackPanel { Orientation = Orientation.Horizontal };
            ERPGrid.Children.Add(wpMinField); Grid.SetRow(wpMinField, ind); Grid.SetColumn(wpMinField, 1);
            wpMinField.Children.Add(txMinPrice_Field);
            wpMinField.Children.Add(cmMinPrice_Field);
            wpMinField.Children.Add(lbMinPrice_Field1);

            ind++;
            ERPGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(21) });
            ERPGrid.Children.Add(lbPrice_Field); Grid.SetRow(lbPrice_Field, ind);
            var wpPriceField = new StackPanel { Orientation = Orientation.Horizontal };
            ERPGrid.Children.Add(wpPriceField); Grid.SetRow(wpPriceField, ind); Grid.SetColumn(wpPriceField, 1);
            wpPriceField.Children.Add(txPrice_Field);
            wpPriceField.Children.Add(cmPrice_Field);
            wpPriceField.Children.Add(lbPrice_Field1);

            ind++;
            // The filter control gets a taller 44 px row and spans both columns.
            ERPGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(44) });
            ctrDefFilter.Margin = new Thickness(2);
            // Relabels the filter control's own button and aligns it to the left.
            ctrDefFilter.CMFilter.Content = "Default filter ...";
            ctrDefFilter.CMFilter.HorizontalContentAlignment = HorizontalAlignment.Left;
            (ctrDefFilter.CMFilter.Parent as StackPanel).Width = 200;
            // Sets the filter control's first column to 200 px so its button lines up with the
            // label column of ERPGrid.
            ctrDefFilter.ColumnDefinitions[0].Width = new GridLength(200);
            ERPGrid.Children.Add(ctrDefFilter); Grid.SetRow(ctrDefFilter, ind); Grid.SetColumnSpan(ctrDefFilter, 10);

            ind++;
            ERPGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(21) });
            ERPGrid.Children.Add(lbJoin); Grid.SetRow(lbJoin, ind);
            ERPGrid.Children.Add(txJoin); Grid.SetRow(txJoin, ind); Grid.SetColumn(txJoin, 1);

            ind++;
            ERPGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(21) });
            ERPGrid.Children.Add(lbWhere); Grid.SetRow(lbWhere, ind);
            ERPGrid.Children.Add(txWhere); Grid.SetRow(txWhere, ind); Grid.SetColumn(txWhere, 1);

            ind++;
            // Outer row 3 is the listings heading; outer rows 3 and 4 are set by literal index
            // rather than through ind.
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(22) });
            var lbLST = new WPFLabelWithShadow { Text = "Listings repricing settings:", Margin = new Thickness(-5, 0, 0, -5) };
            Children.Add(lbLST); Grid.SetRow(lbLST, 3);

            ind++;
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(33) });
            Children.Add(LstGrid); Grid.SetRow(LstGrid, 4); SetColumnSpan(LstGrid, 10);

            LstGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(21) });

            LstGrid.Children.Add(ckNonZeroQuantity); Grid.SetRow(ckNonZeroQuantity, 1);

            // From here ind counts outer rows again: 5 for the heading, then 6, 7 and 8 for the
            // three expression grids.
            ind = 5;
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            var lbPriceMargin = new WPFLabelWithShadow { Text = "Expressions for:", VerticalAlignment = VerticalAlignment.Bottom, Margin = new Thickness(-6, 0, 0, 0) };
            Children.Add(lbPriceMargin); Grid.SetRow(lbPriceMargin, ind);

            ind++;
            // Rows with no height are star-sized, so the three expression rows share the height
            // left after the fixed rows equally.
            RowDefinitions.Add(new RowDefinition { });
            Grid gPrice = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Margin = new Thickness(7, 1, 0, 0) };
            // Each expression grid puts its edit button in column 0 and the read-only text box in
            // column 1.
            gPrice.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(70) }); gPrice.ColumnDefinitions.Add(new ColumnDefinition());
            gPrice.Children.Add(cmPriceExpression);
            gPrice.Children.Add(txPriceExpression); Grid.SetColumn(txPriceExpression, 1);

            Children.Add(gPrice); Grid.SetRow(gPrice, ind); Grid.SetColumnSpan(gPrice, 10);

            ind++;
            RowDefinitions.Add(new RowDefinition { });
            Grid gMargin = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Margin = new Thickness(7, 1, 0, 0) };
            gMargin.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(70) }); gMargin.ColumnDefinitions.Add(new ColumnDefinition());
            gMargin.Children.Add(cmMarginExpression);
            gMargin.Children.Add(txMarginExpression); Grid.SetColumn(txMarginExpression, 1);

            Children.Add(gMargin); Grid.SetRow(gMargin, ind); Grid.SetColumnSpan(gMargin, 10);

            ind++;
            RowDefinitions.Add(new RowDefinition { });
            Grid gFinalPrice = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Margin = new Thickness(7, 1, 0, 0) };
            gFinalPrice.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(70) }); gFinalPrice.ColumnDefinitions.Add(new ColumnDefinition());
            gFinalPrice.Children.Add(cmFinalPriceExpression);
            gFinalPrice.Children.Add(txFinalPriceExpression); Grid.SetColumn(txFinalPriceExpression, 1);

            Children.Add(gFinalPrice); Grid.SetRow(gFinalPrice, ind); Grid.SetColumnSpan(gFinalPrice, 10);

            ind++;

            // The handlers are virtual methods, so a subclass can change how expressions are
            // edited.
            cmPriceExpression.Click += CmPriceExpression_Click;
            cmMarginExpression.Click += CmMarginExpression_Click;
            cmFinalPriceExpression.Click += CmFinalPriceExpression_Click;

            // Table picker: flat sources choose a file from the input folder, all other source
            // types choose a table from GetTableList.
            cmTable.Click += (s, a) =>
            {
                // Does nothing unless the data context is an AmazonRepricingConfigData with an ERP
                // source.
                if ((GetTableList == null && DataContext == null) || (!(DataContext is AmazonRepricingConfigData)) || 
                    ((AmazonRepricingConfigData)DataContext).ERPSource == null)
                    return;

                DalveDor.SolrovexERPDataSource erpSrc = ((AmazonRepricingConfigData)DataContext).ERPSource;

                // The exact string "flat" selects the file branch here.
                if (erpSrc.SourceType == "flat")
                {
                    // Each failed precondition shows a message and stops before any value changes.
                    if (string.IsNullOrWhiteSpace(erpSrc.InputFolder)) { MessageBox.Show("ERP source folder not set"); return; }
                    if (!Directory.Exists(erpSrc.InputFolder)) { MessageBox.Show("ERP source folder does not exist (" + erpSrc.InputFolder + ")"); return; }
                    List<string> fileList = new List<string>();
                    // Lists only file names, without their folder, from the top level of the input
                    // folder; subfolders are not searched.
                    foreach (string filePath in Directory.EnumerateFiles(erpSrc.InputFolder)) fileList.Add(Path.GetFileName(filePath));
                    if (fileList.Count == 0) { MessageBox.Show("There are no files in ERP source directory " + erpSrc.InputFolder); return; }
                    // An empty or whitespace result means the pick was cancelled, and the handler
                    // then returns without touching txTable.
                    var file = dtowpf.SelectFromListOfStrings(fileList, "Select file");
                    // UpdateSource pushes the new name to Table at once, which runs the Validation
                    // rule and clears the old column and filter settings.
                    if (!string.IsNullOrWhiteSpace(file)) { txTable.Text = file; txTable.GetBindingExpression(TextBox.TextProperty)?.UpdateSource(); } else return;
                }
                else
                {
                    // Table sources need a connection string before the host is asked for tables.
                    if (string.IsNullOrWhiteSpace(erpSrc.ConnString)) { MessageBox.Show("Connection string not set"); return; }
                    List<string> tabList = GetTableList();
                    if (tabList == null) return;
                    if (tabList.Count == 0) { MessageBox.Show("No tables"); return; }
                    // Opens a 300 by 500 dialog with an extra browse button that calls
                    // BrowseTable.
                    var tab = dtowpf.SelectFromListOfStrings(tabList, "Select a table", 300, 500, BrowseTable, "Browse table", "pack://application:,,,/WPFClasses;component/Images/BROWSE.png");
                    // The chosen table name is trimmed before it is stored.
                    if (!string.IsNullOrWhiteSpace(tab)) { txTable.Text = tab.Trim(); txTable.GetBindingExpression(TextBox.TextProperty)?.UpdateSource(); } else return;
                }

                // A cancelled pick returned above, so this repeat runs only after a table was picked.
                txTable.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                // Marks the whole container as modified, not only the text box.
                SetModified(this);
            };
            // The four column pickers below share this shape and differ only in the text box they
            // fill.
            cmASIN_SKU_Field.Click += (s, a) =>
            {
                // With no field provider the button does nothing; with no table it asks for one
                // first.
                if (GetFieldsList == null) return; 
                if (string.IsNullOrWhiteSpace(txTable.Text)) { MessageBox.Show("Select or enter a table!"); return; }
                var field = dtowpf.SelectFromListOfStrings(GetFieldsList(txTable.Text), "Select a field");
                if (!string.IsNullOrWhiteSpace(field))
                {
                    // Cuts at the last " (", so an entry "Cost (money)" gives pos 4 and the stored
                    // name "Cost"; an entry without " (" is kept whole.
                    int pos = field.LastIndexOf(" (");
                    if (pos >= 0) field = field.Substring(0, pos);
                    txASIN_SKU_Field.Text = field.Trim();
                    txASIN_SKU_Field.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                    // Only a non-empty pick is stored, pushed to the source and flagged as
                    // modified.
                    SetModified(txASIN_SKU_Field);
                }
            };
            cmCostPrice_Field.Click += (s, a) =>
            {
                if (GetFieldsList == null) return;
                if (string.IsNullOrWhiteSpace(txTable.Text)) { MessageBox.Show("Select or enter a table!"); return; }
                var field = dtowpf.SelectFromListOfStrings(GetFieldsList(txTable.Text), "Select a field");
                if (!string.IsNullOrWhiteSpace(field))
                {
                    int pos = field.LastIndexOf(" (");
                    if (pos >= 0) field = field.Substring(0, pos);
                    txCostPrice_Field.Text = field.Trim();
                    txCostPrice_Field.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                    SetModified(txCostPrice_Field);
                }
            };
            cmPrice_Field.Click += (s, a) =>
            {
                if (GetFieldsList == null) return;
                if (string.IsNullOrWhiteSpace(txTable.Text)) { MessageBox.Show("Select or enter a table!"); return; }
                var field = dtowpf.SelectFromListOfStrings(GetFieldsList(txTable.Text), "Select a field");
                if (!string.IsNullOrWhiteSpace(field))
                {
                    int pos = field.LastIndexOf(" (");
                    if (pos >= 0) field = field.Substring(0, pos);
                    txPrice_Field.Text = field.Trim();
                    txPrice_Field.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                    SetModified(txPrice_Field);
                }
            };
            cmMinPrice_Field.Click += (s, a) =>
            {
                if (GetFieldsList == null) return;
                if (string.IsNullOrWhiteSpace(txTable.Text)) { MessageBox.Show("Select or enter a table!"); return; }
                var field = dtowpf.SelectFromListOfStrings(GetFieldsList(txTable.Text), "Select a field");
                if (!string.IsNullOrWhiteSpace(field))
                {
                    int pos = field.LastIndexOf(" (");
                    if (pos >= 0) field = field.Substring(0, pos);
                    txMinPrice_Field.Text = field.Trim();
                    txMinPrice_Field.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                    SetModified(txMinPrice_Field);
                }
            };

            // Returns the structure the filter control builds its filter from; it gives null,
            // after a message and focusing txTable, when no table is entered, and also null when
            // no GetTableSource is supplied.
            ctrDefFilter.SetSource = () =>
            {
                if (string.IsNullOrWhiteSpace(txTable.Text)) { MessageBox.Show("Select a table!"); txTable.Focus(); return null; }
                if (GetTableSource == null) return null;
                return GetTableSource(txTable.Text);
            };
        }

        /// <summary>
        /// Builds sample variable assignments given to the expression editor; mrg or final adds the
        /// NewPrice and Fees lines and final alone adds Margin, so each editor sees the values
        /// produced by the earlier steps. The sample Margin 0.48 equals NewPrice 2.98 minus Fees
        /// 0.5 minus CostPrice 2.0, and CurrentPriceLanded 4.22 is CurrentPrice 3.00 plus
        /// CurrentShipping 1.22.
        /// </summary>
        protected static string _GetInitExpr(bool mrg, bool final) =>
$@"ASIN=""1840226994"";
SKU=""635191245307638790"";
Title=""Capital: Volumes One and Two (Wordsworth Classics of World Literature) (Karl Marx)"";
Brand=""Classic"";
SalesRank=""6076"";
Condition=""Good"";
MinPrice=2.5;
CostPrice=2.0;
CurrentPrice=3.00;
CurrentShipping=1.22;
CurrentPriceLanded=4.22;
LowestPriceNew=3.99;
LowestPriceUsed=2.99;
LowestPrice=2.99;
LowestPriceNewLanded=5.0;
LowestPriceUsedLanded=4.0;
LowestPriceLanded=4.0;
CompetitivePriceNew=4.33;
CompetitivePriceUsed=3.44;
CompetitivePrice=3.44;
CompetitivePriceNewLanded=5.22;
CompetitivePriceUsedLanded=4.55;
CompetitivePriceLanded=4.55;
{((mrg | final) ? "NewPrice=2.98;\r\n" : "")}{((mrg | final) ? "Fees=0.5;\r\n" : "")}{(final ? "Margin=0.48;\r\n" : "")}Height=2.52;
Length=7.72;
Weight=1.59;
Width=4.96;";

        /// <summary>
        /// The price expression gets samples without NewPrice, Fees or Margin, since it is the step
        /// that produces NewPrice.
        /// </summary>
        public virtual void CmPriceExpression_Click(object sender, RoutedEventArgs e)
        {
            // A null result means the editor was cancelled, which leaves the text, the source and
            // the modified flag unchanged.
            var expr = Solrovex.EditExpression(txPriceExpression.Text, _GetInitExpr(false, false));
            if (expr != null)
            {
                txPriceExpression.Text = expr;
                txPriceExpression.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                SetModified(this);
            }
        }
        /// <summary>
        /// The margin expression gets NewPrice and Fees in its samples, as a margin is computed
        /// from the new price.
        /// </summary>
        public virtual void CmMarginExpression_Click(object sender, RoutedEventArgs e)
        {
            var expr = Solrovex.EditExpression(txMarginExpression.Text, _GetInitExpr(true, false));
            if (expr != null)
            {
                txMarginExpression.Text = expr;
                txMarginExpression.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                SetModified(this);
            }
        }
        /// <summary>
        /// The final price expression also gets Margin, so it can act on the result of the margin
        /// step.
        /// </summary>
        public virtual void CmFinalPriceExpression_Click(object sender, RoutedEventArgs e)
        {
            var expr = Solrovex.EditExpression(txFinalPriceExpression.Text, _GetInitExpr(true, true));
            if (expr != null)
            {
                txFinalPriceExpression.Text = expr;
                txFinalPriceExpression.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                SetModified(this);
            }
        }
        /// <summary>
        /// Fills all three expression boxes with defaults; with the sample values the price
        /// expression gives 4.0 - 1.22 - 0.01 = 2.77, one cent under the lowest landed price with
        /// current shipping taken off.
        /// </summary>
        public virtual void SetDefaultExpressions()
        {
            txPriceExpression.Text = "return LowestPriceLanded-CurrentShipping-0.01;";
            // When CostPrice is 0 the default margin expression assumes a 25% mark-up, so a
            // CurrentPrice of 3.00 gives CostPrice 3.00 / 1.25 = 2.40.
            txMarginExpression.Text =
@"if CostPrice==0.0;
	CostPrice=Decimal.Round(CurrentPrice/1.25,2); // If cost price not set then assume our mark-up is 25%;
end;
return NewPrice-Fees-CostPrice;";
            // The default final price step returns NewPrice unchanged.
            txFinalPriceExpression.Text = "return NewPrice;";
        }
        /// <summary>
        /// Reads the text resource "txt/" plus the trimmed, lower-cased name from the
        /// "AmazonRepricingLib.g" resources of the executing assembly; any exception, including a
        /// missing stream, gives an empty string.
        /// </summary>
        string GetTxtFromLibsRes(string fname)
        {
            try
            {
                ResourceManager resx = new ResourceManager("AmazonRepricingLib.g", Assembly.GetExecutingAssembly());
                using (StreamReader rd = new StreamReader(resx.GetStream("txt/" + fname.Trim().ToLower()))) return rd.ReadToEnd();
            }
            catch (Exception) { }
            return "";
        }

        /// <summary>
        /// Switches labels, picker visibility, enabled states and required-field messages to match
        /// the current ERP source type, after the base class has done its own display work.
        /// </summary>
        public override void DisplayControls()
        {
            base.DisplayControls();
            // The form is enabled only for an AmazonRepricingConfigData with an ERP source;
            // otherwise it is disabled and the filter is cleared.
            if (DataContext is AmazonRepricingConfigData cnf && cnf.ERPSource != null)
            {
                IsEnabled = true;
                // Here the source type is trimmed and lower-cased before comparison, so " FLAT"
                // also counts as flat.
                string st = cnf.ERPSource.SourceType.Trim().ToLower();

                // Flat files are addressed by column number, so the field pickers are hidden and
                // the price column, default filter, join and where boxes are disabled.
                if (st == "flat")
                {
                    lbTable.Content = "File";
                    rbBySKU.Content = "SKU column No";
                    cmASIN_SKU_Field.Visibility = Visibility.Collapsed;
                    txPrice_Field.IsEnabled = false;
                    cmPrice_Field.Visibility = Visibility.Collapsed;
                    lbCostPrice_Field.Content = "Cost price column No";
                    cmCostPrice_Field.Visibility = Visibility.Collapsed;
                    lbMinPrice_Field.Content = "Minimal price column No";
                    cmMinPrice_Field.Visibility = Visibility.Collapsed;
                    ctrDefFilter.IsEnabled = false;
                    txJoin.IsEnabled = false;
                    txWhere.IsEnabled = false;
                    txTable.SetIsRequiredMsg("File");
                    txASIN_SKU_Field.SetIsRequiredMsg("ASIN / SKU column No");
                }
                else
                {
                    // Table sources use column names, so every picker and the filter, join and
                    // where boxes are shown and enabled.
                    lbTable.Content = "Table";
                    rbBySKU.Content = "SKU column name";
                    cmASIN_SKU_Field.Visibility = Visibility.Visible;
                    txPrice_Field.IsEnabled = true;
                    cmPrice_Field.Visibility = Visibility.Visible;
                    lbCostPrice_Field.Content = "Cost price column name";
                    cmCostPrice_Field.Visibility = Visibility.Visible;
                    lbMinPrice_Field.Content = "Minimal price column name";
                    cmMinPrice_Field.Visibility = Visibility.Visible;
                    ctrDefFilter.IsEnabled = true;
                    txJoin.IsEnabled = true;
                    txWhere.IsEnabled = true;
                    txTable.SetIsRequiredMsg("Table");
                    txASIN_SKU_Field.SetIsRequiredMsg("ASIN / SKU column name");
                    // A filter built for another table is dropped; the comparison ignores case and
                    // surrounding spaces, so "Items" and "ITEMS " match.
                    if (ctrDefFilter.Source != null && ctrDefFilter.Source.TableName.Trim().ToUpper() != txTable.Text.Trim().ToUpper())
                    {
                        ctrDefFilter.Source = null;
                        ctrDefFilter.Filter = null;
                    }
                }
                // Raises a change for the filter control's ClearVisibility property so anything
                // bound to it re-reads its value after Source or Filter changed.
                ctrDefFilter.NotifyPropertyChanged("ClearVisibility");
            }
            else
            {
                IsEnabled = false;
                ctrDefFilter.Source = null;
                ctrDefFilter.Filter = null;
            }
        }
        /// <summary>
        /// Sets all bindings as relative paths and assigns ent as DataContext last; ent is used
        /// only as the DataContext.
        /// </summary>
        public void Bind(AmazonRepricingConfigData ent)
        {
            // Binds the container's ERPSrcProperty to ERPSource on the data context.
            SetBinding(ERPSrcProperty, new Binding("ERPSource"));
            ckFBA.SetBinding(DTOCheckBox.IsCheckedProperty, new Binding("FBA"));
            Binding bndTable = new Binding("Table");
            // At the UpdatedValue step the rule runs after Table has been written to the source
            // and receives the BindingExpression instead of the raw text.
            bndTable.ValidationRules.Add(new Validation { ValidationStep = ValidationStep.UpdatedValue });
            txTable.SetBinding(TextBox.TextProperty, bndTable); 
            txTable.SetIsRequiredMsg("Table/File");
            txTable.SetIsRequired(true);
            // The converter maps the integer AsinSku to the radio buttons: parameter 1 checks ASIN
            // and parameter 2 checks SKU.
            rbByASIN.SetBinding(DTORadioButton.IsCheckedProperty, new Binding("AsinSku") { Converter = new RadioBoolToIntConverter(), ConverterParameter = 1 });
            rbBySKU.SetBinding(DTORadioButton.IsCheckedProperty, new Binding("AsinSku") { Converter = new RadioBoolToIntConverter(), ConverterParameter = 2 });
            // The ASIN/SKU field, table and three expressions are marked required; the cost, price
            // and minimal price columns are not.
            txASIN_SKU_Field.SetBinding(TextBox.TextProperty, new Binding("AsinSkuField"));
            txASIN_SKU_Field.SetIsRequiredMsg("ASIN/SKU field");
            txASIN_SKU_Field.SetIsRequired(true);
            txCostPrice_Field.SetBinding(TextBox.TextProperty, new Binding("CostPriceField"));
            txPrice_Field.SetBinding(TextBox.TextProperty, new Binding("PriceField"));
            txMinPrice_Field.SetBinding(TextBox.TextProperty, new Binding("MinPriceField"));
            ctrDefFilter.SetBinding(DTFilter_Control.WhereProperty, new Binding("Filter"));
            ctrDefFilter.SetBinding(DTFilter_Control.WhereXMLProperty, new Binding("FilterXML"));
            ctrDefFilter.SetBinding(DTFilter_Control.DescriptionProperty, new Binding("FilterDescr"));
            txJoin.SetBinding(TextBox.TextProperty, new Binding("Join"));
            txWhere.SetBinding(TextBox.TextProperty, new Binding("Where"));
            ckNonZeroQuantity.SetBinding(DTOCheckBox.IsCheckedProperty, new Binding("NonZeroQnt"));
            // The expression boxes use the SetBinding overload that takes a path string.
            txPriceExpression.SetBinding(TextBox.TextProperty, "PriceExpression");
            txPriceExpression.SetIsRequiredMsg("Price expression");
            txPriceExpression.SetIsRequired(true);
            txMarginExpression.SetBinding(TextBox.TextProperty, "MarginExpression");
            txMarginExpression.SetIsRequiredMsg("Margin expression");
            txMarginExpression.SetIsRequired(true);
            txFinalPriceExpression.SetBinding(TextBox.TextProperty, "FinalPriceExpression");
            txFinalPriceExpression.SetIsRequiredMsg("Final price expression");
            txFinalPriceExpression.SetIsRequired(true);

            this.DataContext = ent;
        }

        /// <summary>
        /// Validation rule on Table whose work is a side effect: it clears the dependent settings
        /// and always reports the value as valid.
        /// </summary>
        public class Validation : ValidationRule
        {
            public override ValidationResult Validate(object value, CultureInfo cultureInfo)
            {
                // Only a BindingExpression value is handled, which is what the UpdatedValue step
                // passes; any other value is simply valid.
                if (value is BindingExpression)
                {
                    BindingExpression be = (BindingExpression)value;
                    if (be.ResolvedSource != null && !string.IsNullOrWhiteSpace(be.ResolvedSourcePropertyName))
                    {
                        AmazonRepricingConfigData ent = (AmazonRepricingConfigData)be.ResolvedSource;
                        string pn = be.ResolvedSourcePropertyName.Trim().ToLower();
                        // Only a change to the Table property clears settings, and only while
                        // dtowpf.TotalValidation is false.
                        if (pn == "table" && !dtowpf.TotalValidation)
                        {
                            // Blanks each column and filter setting of the old table and raises
                            // change notifications so the bound boxes show the empty values.
                            ent.AsinSkuField = ""; ent.PriceField = ""; ent.CostPriceField = "";
                            ent.MinPriceField = ""; ent.Filter = ""; ent.FilterXML = ""; ent.FilterDescr = "";
                            ent.NotifyPropertyChanged("AsinSkuField");
                            ent.NotifyPropertyChanged("PriceField");
                            ent.NotifyPropertyChanged("CostPriceField");
                            ent.NotifyPropertyChanged("MinPriceField");
                            ent.NotifyPropertyChanged("ShippingCostField");
                            ent.NotifyPropertyChanged("Filter");
                            ent.NotifyPropertyChanged("FilterXML");
                            ent.NotifyPropertyChanged("FilterDescr");
                            // Finds the enclosing AmazonRepricingConfig of the bound element and
                            // clears its filter control as well.
                            if (be.Target != null && be.Target is FrameworkElement) 
                            {
                                var win = dtowpf.GetParentOfType(be.Target, typeof(AmazonRepricingConfig));
                                if (win != null) ((AmazonRepricingConfig)win).ctrDefFilter.Clear();
                            }
                        }
                        // Calls RemObjErrors with this rule on the binding target for any resolved
                        // source property, not only Table.
                        be.Target.RemObjErrors(this);
                    }
                }
                // Always valid, so this rule never blocks an update of Table.
                return ValidationResult.ValidResult;
            }
        }        
    }
}
