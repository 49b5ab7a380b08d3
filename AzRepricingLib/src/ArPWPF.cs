/*
 * A WPF document form for an Amazon repricing configuration, held as an ArPEntity and saved as XML
 * in .dtoarp files. The constructor builds the three tabs, binds the ERP source controls, and
 * hands the database controls delegates that list, test and browse tables through DMultiSrcWPF.
 * Assigning ArP moves the form onto a new entity, and ERP edits on that entity switch the visible
 * source panel. Open only stores the chosen path, and Load then reads it, so Open must come first.
 * Save and SaveAs check the window's required inputs before Write serialises the entity.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using Microsoft.Win32;
using FirebirdSql.Data.FirebirdClient;
using MySql.Data.MySqlClient;
using Oracle.ManagedDataAccess.Client;

using DTOData;
using DTOMultiSource;
using DTOMultiSourceWPF;
using LandaRex;
using SelveVia;
using SyleNo;
using WPFClasses;

namespace AzRepricingLib
{
    /// <summary>
    /// The document of ARP: shows an ArPEntity in three tabs (marketplace, ERP source, repricing)
    /// and does the .dtoarp file work through the WPF_Document hooks.
    /// </summary>
    public class ArPWPF : WPF_Document
    {
        /// <summary>
        /// Both file dialogs use this filter, and FilterIndex 1 picks its .dtoarp entry.
        /// </summary>
        public static string FileFilter = "Amazon-Repricing config (.dtoarp)|*.dtoarp|All Files (*.*)|*.*";

        public DTOTabControl Tabs = new DTOTabControl() { Margin = new Thickness(3) };
        public AmazonMWCProp MWCCtrl = new AmazonMWCProp() { Margin = new Thickness(7) };
        public Grid ERPGrid = new Grid() { Margin = new Thickness(7) };
        public DTORadioButton rbFlat = new DTORadioButton() { Content = "Flat files folder", GroupName = "ERPSOURCE" };
        public DTORadioButton rbDatabase = new DTORadioButton() { Content = "Database", GroupName = "ERPSOURCE", Margin = new Thickness(10, 0, 0, 0) };
        /// <summary>
        /// FlatCtrl and DBCtrl share row 1 of ERPGrid, and ShowERP collapses whichever one is not
        /// in use.
        /// </summary>
        public WPFFlatExchange FlatCtrl = new WPFFlatExchange() { OutputDirVisible = Visibility.Collapsed, InputDirCaption = "ERP folder" };
        public WPFDataBaseConnection DBCtrl = new WPFDataBaseConnection();
        public AmazonRepricingConfig RepricingCtrl = new AmazonRepricingConfig() { Margin = new Thickness(7) };

        /// <summary>
        /// Stays null until Blank, Load or an outside assignment sets ArP.
        /// </summary>
        ArPEntity arp;
        /// <summary>
        /// openfile holds the path picked by Open until Load reads it, while filename only changes
        /// once a load or save succeeds.
        /// </summary>
        string filename = "", openfile = "";
        /// <summary>
        /// False until the first Blank call, which lets that call keep an entity assigned before
        /// it.
        /// </summary>
        bool started;

        public ArPWPF() : base()
        {
            Children.Add(Tabs); Grid.SetRow(Tabs, 1); Grid.SetColumnSpan(Tabs, 30);
            Tabs.Items.Add(new DTOTabItem() { Header = "Amazon marketplace", Content = MWCCtrl });

            // Row 0 is a fixed 30-pixel strip for the source radio buttons, and row 1 takes the
            // remaining height for the flat or database panel.
            ERPGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });
            ERPGrid.RowDefinitions.Add(new RowDefinition());
            StackPanel spSource = new StackPanel() { Orientation = Orientation.Horizontal };
            spSource.Children.Add(new DTOLabel() { Content = "ERP source:" });
            spSource.Children.Add(rbFlat);
            spSource.Children.Add(rbDatabase);
            ERPGrid.Children.Add(spSource);
            ERPGrid.Children.Add(FlatCtrl); Grid.SetRow(FlatCtrl, 1);
            ERPGrid.Children.Add(DBCtrl); Grid.SetRow(DBCtrl, 1);
            Tabs.Items.Add(new DTOTabItem() { Header = "ERP source", Content = ERPGrid });
            Tabs.Items.Add(new DTOTabItem() { Header = "Repricing", Content = RepricingCtrl });

            // The ERP controls bind to the entity set as ERPGrid's DataContext (see ArP).
            rbFlat.SetBinding(RadioButton.IsCheckedProperty, new Binding("iERPSourceType") { Converter = new RadioBoolToIntConverter(), ConverterParameter = 1 });
            // ConverterParameter 2 marks the database choice, which is the same value ShowERP
            // tests for.
            rbDatabase.SetBinding(RadioButton.IsCheckedProperty, new Binding("iERPSourceType") { Converter = new RadioBoolToIntConverter(), ConverterParameter = 2 });
            FlatCtrl.SetBinding(WPFFlatExchange.InputDirProperty, new Binding("ERPInputDir") { Mode = BindingMode.TwoWay });
            FlatCtrl.SetBinding(WPFFlatExchange.ColumnDelimiterProperty, new Binding("ERPFlatColDelim") { Mode = BindingMode.TwoWay });
            DBCtrl.DBType.SetBinding(WPFDatabaseType.DBTypeIntProperty, new Binding("iERPDataType") { Mode = BindingMode.TwoWay });
            // No mode is given here, so TextBox.Text uses its WPF default, which is two-way and
            // updates on lost focus.
            DBCtrl.ConnString.SetBinding(TextBox.TextProperty, new Binding("ERPConnString"));

            DBCtrl.TestConnectionString = DMultiSrcWPF.TestConnection;
            DBCtrl.GetDatabaseList = DMultiSrcWPF.GetDBList;
            // Uses the type and connection string currently in the control rather than those in
            // ArP, so it browses what the user has entered.
            DBCtrl.BrowseTable = () =>
            {
                string tp = WPFDatabaseType.IntToString(DBCtrl.DBType.DBTypeInt), cs = DBCtrl.ConnString.Text;
                var lst = DMultiSrcWPF.GetTablesList(tp, cs);
                // A null list returns with no message, while an empty list reports that there are
                // no tables.
                if (lst == null) return;
                if (lst.Count == 0) { MessageBox.Show("No tables"); return; }
                var tab = dtowpf.SelectFromListOfStrings(lst, "Select a table to browse");
                // A cancelled or blank selection browses nothing.
                if (!string.IsNullOrWhiteSpace(tab)) DMultiSrcWPF.BrowseTable(tp, cs, tab);
            };

            // These lambdas read ArP each time they are called, so they always use the ERP source
            // of the entity shown at that moment.
            RepricingCtrl.GetTableList = () => DMultiSrcWPF.GetTablesList(ArP.ERPDataType, ArP.ERPConnString);
            RepricingCtrl.GetFieldsList = (tab) => DMultiSrcWPF.GetFieldsList(ArP.ERPDataType, ArP.ERPConnString, tab);
            RepricingCtrl.BrowseTable = (tab) => DMultiSrcWPF.BrowseTable(ArP.ERPDataType, ArP.ERPConnString, tab);
            RepricingCtrl.GetTableSource = GetTableSource;
            // arp is still null here, so ShowERP shows the flat-files panel.
            ShowERP();
        }

        /// <summary>
        /// The configuration shown. Setting it hands the ERP source on to the repricing settings
        /// (the source is not kept in the file) and binds the panels.
        /// </summary>
        public ArPEntity ArP
        {
            get { return arp; }
            set
            {
                // Unhooks the previous entity so that its later changes no longer drive this form.
                if (arp != null) arp.PropertyChanged -= ArP_PropertyChanged;
                arp = value;
                arp.PropertyChanged += ArP_PropertyChanged;
                arp.ERPSourcePropertiesChanged();
                MWCCtrl.Bind(arp.AmazonMWC);
                ERPGrid.DataContext = arp;
                RepricingCtrl.ctrDefFilter.Clear();
                RepricingCtrl.Bind(arp.Repricing);
                ShowERP();
                // Cleared only after every panel is bound to the new entity, so a freshly shown
                // configuration starts unchanged.
                HasChanges = false;
                ShowStatus();
            }
        }

        /// <summary>
        /// The .dtoarp file of the document; "" for a blank one.
        /// </summary>
        public string FileName
        {
            get { return filename; }
            set
            {
                // Null becomes "", which keeps the blank-document test in Save valid.
                filename = value ?? "";
                DocumentNameOrPath.Text = filename;
                Status = filename == "" ? InfoStatus.Blank : InfoStatus.Document;
            }
        }

        void ArP_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every ERP setter raises its ERP... name, so the repricing panel follows each edit.
            if (e.PropertyName.StartsWith("ERP"))
            {
                // Shows the right panel first, then hands the updated source on to the repricing
                // settings.
                ShowERP();
                arp.ERPSourcePropertiesChanged();
            }
        }

        public virtual void ShowERP()
        {
            // Only source type 2 shows the database panel; type 1, any other value or no entity
            // shows the flat panel.
            bool db = arp != null && arp.iERPSourceType == 2;
            FlatCtrl.Visibility = db ? Visibility.Collapsed : Visibility.Visible;
            DBCtrl.Visibility = db ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The structure (no rows) of a table of the current database source, with its source type.
        /// </summary>
        public virtual TableSourceTypeAndStructure GetTableSource(string table)
        {
            try
            {
                using (DbConnection cn = NewConnection(ArP.ERPDataType, ArP.ERPConnString))
                {
                    cn.Open();
                    // The condition 1=2 is false for every row, so the query returns only the
                    // column structure. The name is passed through TranTableName with the open
                    // connection.
                    DataTable dt = DMultiSrc.Select(cn, "Select * from " + DMultiSrc.TranTableName(cn, table) + " Where 1=2", "");
                    // The result keeps the table name as the caller gave it, not the translated
                    // one.
                    dt.TableName = table;
                    return new TableSourceTypeAndStructure() { Source = dt, SourceType = DMultiSrc.SourceTypeFromConnection(cn) };
                }
            }
            catch (Exception e)
            {
                // The caller gets null after the message; the using block has already disposed the
                // connection.
                MessageBox.Show("Couldn't read table structure! (" + DTOSys.dto.GetExceptionMessage(e) + ")");
                return null;
            }
        }

        static DbConnection NewConnection(string dbtp, string ConnStr)
        {
            // Trimmed and lower-cased, so " MySQL " matches "mysql". Any name not listed,
            // including an empty one, gets a SqlConnection.
            switch (dbtp.Trim().ToLower())
            {
                case "oracle": return new OracleConnection(ConnStr);
                case "mysql": return new MySqlConnection(ConnStr);
                case "msaccess": return new OleDbConnection(ConnStr);
                case "firebird": return new FbConnection(ConnStr);
                default: return new SqlConnection(ConnStr);
            }
        }

        /// <summary>
        /// A blank configuration with its repricing settings and the default expressions. The
        /// first call comes from Loaded: a configuration handed in before it is kept.
        /// </summary>
        public override bool Blank()
        {
            // keep is true only on the very first call and only if an entity is already set. For
            // example, if ArP is assigned before the window loads, the first Blank keeps it, but
            // any later Blank replaces it.
            bool keep = !started && arp != null;
            started = true;
            if (keep) return true;
            ArP = new ArPEntity() { Repricing = new AmazonRepricingConfigData() };
            // The default expressions are written into the text boxes, and the calls below push
            // them into the bound repricing data right away. The ?. skips a box that has no Text
            // binding.
            RepricingCtrl.SetDefaultExpressions();
            RepricingCtrl.txPriceExpression.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            RepricingCtrl.txMarginExpression.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            RepricingCtrl.txFinalPriceExpression.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            // An empty name also sets Status to Blank.
            FileName = "";
            return true;
        }

        public override bool Open()
        {
            OpenFileDialog dlg = new OpenFileDialog() { Filter = FileFilter, FilterIndex = 1, Multiselect = false };
            if (dlg.ShowDialog() != true) return false;
            // The current document is not touched here; the file is only read by Load.
            openfile = dlg.FileName;
            return true;
        }

        public override bool Load()
        {
            // The file is parsed into a fresh entity, so a failed load leaves the shown
            // configuration as it was.
            ArPEntity ent = new ArPEntity();
            try { ent.FromXElement(XDocument.Load(openfile).Root); }
            catch (Exception e)
            {
                MessageBox.Show("Couldn't load configuration from file " + openfile + " (" + e.Message + ")");
                return false;
            }
            // FileName is set before ArP, and the ArP setter then clears HasChanges for the loaded
            // document.
            FileName = openfile;
            ArP = ent;
            return true;
        }

        public override bool Save()
        {
            if (filename == "") return SaveAs();
            // Because && short-circuits, failed validation writes nothing.
            return Valid() && Write(filename);
        }

        public override bool SaveAs()
        {
            if (!Valid()) return false;
            // The dialog is prefilled with the current file's name only, or left empty for a blank
            // document.
            SaveFileDialog dlg = new SaveFileDialog() { Filter = FileFilter, FilterIndex = 1, DefaultExt = ".dtoarp", FileName = Path.GetFileName(filename) };
            // FileName changes only after a successful write, so a cancel or a failed write keeps
            // the old path.
            if (dlg.ShowDialog() != true || !Write(dlg.FileName)) return false;
            FileName = dlg.FileName;
            return true;
        }

        /// <summary>
        /// Asks, then deletes the document's file; WPF_Document blanks the form after it.
        /// </summary>
        public override bool Delete()
        {
            // Any answer other than Yes cancels the delete.
            if (MessageBox.Show("Delete configuration file " + filename + "?", "?", MessageBoxButton.YesNo) != MessageBoxResult.Yes) return false;
            try { File.Delete(filename); }
            catch (Exception e)
            {
                MessageBox.Show("Couldn't delete configuration file " + filename + " (" + e.Message + ")");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The window's check of the required inputs (all tabs); its errors box lists what fails.
        /// </summary>
        bool Valid()
        {
            // With no DTOWindow host, the input counts as valid.
            DTOWindow w = Window.GetWindow(this) as DTOWindow;
            return w == null || w.Validate();
        }

        bool Write(string file)
        {
            // Save overwrites an existing file at that path.
            try { ArP.ToXElement().Save(file); }
            catch (Exception e)
            {
                MessageBox.Show("Couldn't save configuration to file " + file + " (" + e.Message + ")");
                return false;
            }
            return true;
        }
    }
}
