/*
 * Hosts a two-row grid where the user picks a database type, edits a connection string, checks it
 * and can name a table. The host plugs in behaviour through three delegate fields:
 * TestConnectionString takes a type key and a connection string and returns error text, with blank
 * meaning success; GetDatabaseList supplies database names; BrowseTable runs on Browse table.
 * Build opens a modal dialog chosen by DBType.DBTypeInt at click time. Its Ok handler builds a
 * string, tests it when a tester is set, and only on success writes ConnString, pushes the binding
 * and calls SetModified.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Win32;
using DTOSys;

namespace WPFClasses
{
    /// <summary>
    /// DataBase Connection user control
    /// </summary>
    public partial class WPFDataBaseConnection : WPF_UserControlGrid
    {
        /// <summary>
        /// Test ConnectionString.
        /// </summary>
        public Func<string, string, string> TestConnectionString = null; //dbType and connection string
        /// <summary>
        /// List of databases
        /// </summary>
        public Func<string, string, System.Collections.Generic.List<string>> GetDatabaseList = null; //dbType and connection string
        /// <summary>
        /// Browse Table button click.
        /// </summary>
        public Action BrowseTable = null;
        /// <summary>
        /// Dependency property for TableVisibility.
        /// </summary>
        public static readonly DependencyProperty TableVisibleProperty = DependencyProperty.Register("TableVisible", typeof(Visibility), typeof(WPFDataBaseConnection), new PropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// Database type.
        /// </summary>
        public WPFDatabaseType DBType = new WPFDatabaseType();
        /// <summary>
        /// Connection string.
        /// </summary>
        public WPFConnectionString ConnString = new WPFConnectionString() { VerticalAlignment = VerticalAlignment.Top };
        /// <summary>
        /// Build connection button
        /// </summary>
        public DTOImageTextButton CMBuild = new DTOImageTextButton("pack://application:,,,/WPFClasses;component/Images/Connect.png", "Build") { Margin = new Thickness(10, 0, 0, 0), ToolTip = "Build connection", HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom };
        /// <summary>
        /// Check button
        /// </summary>
        public DTOImageTextButton CMCheck = new DTOImageTextButton("pack://application:,,,/WPFClasses;component/Images/Test.png", "Check") { Margin = new Thickness(3, 0, 0, 0), ToolTip = "Check connection", HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom };
        /// <summary>
        /// Browse table button
        /// </summary>
        public DTOImageTextButton CMBrowse = new DTOImageTextButton("pack://application:,,,/WPFClasses;component/Images/BROWSE.png", "Browse table") { HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom };
        /// <summary>
        /// Database type selection label
        /// </summary>
        public DTOTextBlock lbType = new DTOTextBlock() { Text = "Type" };
        /// <summary>
        /// Connection string text label
        /// </summary>
        public DTOTextBlock lbCS = new DTOTextBlock() { Text = "Connection String:" };
        /// <summary>
        /// Table control
        /// </summary>
        public DTOTextBox Table = new DTOTextBox() { Width = 200 };
        /// <summary>
        /// Table select button
        /// </summary>
        public DTOButton CMTable = new DTOButton() { Width = 25, Content = "..." };
        /// <summary>
        /// String properties strip panel
        /// </summary>
        public StackPanel SPConnStr = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom };
        /// <summary>
        /// Buttons strip panel
        /// </summary>
        public StackPanel SPButtons = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom };
        /// <summary>
        /// Visibility
        /// </summary>
        public Visibility TableVisible
        {
            // Reads the value stored through TableVisibleProperty, which starts as Collapsed, so
            // the table strip built in the constructor stays hidden until a host sets Visible.
            get { return (Visibility)GetValue(TableVisibleProperty); }
            // Writing here updates the table strip at once, because that strip's Visibility is
            // bound to this property with the control itself as source.
            set { SetValue(TableVisibleProperty, value); }
        }
        /// <summary>
        /// Starts DataBase Connection user control
        /// </summary>
        public WPFDataBaseConnection()
        {
            // Row 0 is a fixed 30-pixel header strip for the labels and the Build and Check
            // buttons; row 1 takes the remaining height for the type selector and the connection
            // string.
            this.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });
            this.RowDefinitions.Add(new RowDefinition());
            // Column 0 is 140 pixels wide for the type label and selector; column 1 stretches for
            // the connection-string area.
            this.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(140) });
            this.ColumnDefinitions.Add(new ColumnDefinition());

            // With no row or column set, the type label lands in the default cell, row 0, column
            // 0.
            this.Children.Add(lbType);

            // The connection-string label and the Build and Check buttons share one horizontal
            // strip placed in row 0, column 1.
            SPConnStr.Children.Add(lbCS);
            SPConnStr.Children.Add(CMBuild);
            SPConnStr.Children.Add(CMCheck);
            this.Children.Add(SPConnStr);
            Grid.SetColumn(SPConnStr, 1);

            // The type selector sits under its label in row 1, column 0.
            this.Children.Add(DBType);
            Grid.SetRow(DBType, 1);

            // ConnString, the table strip and the button strip all occupy row 1, column 1; they
            // are kept apart only by alignment, with ConnString at the top, the table strip
            // bottom-left and SPButtons bottom-right.
            this.Children.Add(ConnString);
            Grid.SetRow(ConnString, 1);
            Grid.SetColumn(ConnString, 1);

            // This strip holds the Table caption, the Table box and its "..." button, and is kept
            // only as a local because its visibility is driven through the binding below.
            StackPanel sp = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom };
            sp.Children.Add(new DTOTextBlock() { Text = "Table", Margin = new Thickness(0, 0, 3, 0) });
            sp.Children.Add(Table);
            sp.Children.Add(CMTable);
            SPButtons.Children.Add(CMBrowse);
            // Setting Source to this control rather than relying on DataContext ties the strip to
            // TableVisible whatever DataContext the control inherits.
            sp.SetBinding(VisibilityProperty, new Binding() { Path = new PropertyPath("TableVisible"), Source = this });
            this.Children.Add(sp);
            Grid.SetRow(sp, 1);
            Grid.SetColumn(sp, 1);

            this.Children.Add(SPButtons);
            Grid.SetRow(SPButtons, 1);
            Grid.SetColumn(SPButtons, 1);

            // Build goes through the virtual handler so a derived control can replace the dialogs;
            // Check and Browse use inline handlers.
            CMBuild.Click += CMBuild_Click;

            CMCheck.Click += (s, a) =>
            {
                // A blank or whitespace-only string is rejected before any delegate runs, and
                // focus returns to the box so the user can type.
                if (string.IsNullOrWhiteSpace(ConnString.Text))
                {
                    MessageBox.Show("Enter connection string!");
                    ConnString.Focus();
                    return;
                }
                // With no TestConnectionString supplied the click does nothing further and shows
                // no result.
                if (TestConnectionString != null)
                {
                    // Unlike the builder dialogs, which pass fixed keys, this passes the key that
                    // WPFDatabaseType.IntToString gives for the current selection, together with
                    // the text exactly as typed.
                    string error = TestConnectionString(WPFDatabaseType.IntToString(DBType.DBTypeInt), ConnString.Text);
                    // Null or blank means the connection worked; any other text is shown to the
                    // user as the error and no Ok message follows.
                    if (!string.IsNullOrWhiteSpace(error))
                    {
                        MessageBox.Show(error);
                        return;
                    }
                    MessageBox.Show("Ok");
                }
            };

            CMBrowse.Click += (s, a) =>
            {
                // Browse applies the same non-blank check as Check, so BrowseTable is only invoked
                // when some connection string is present.
                if (string.IsNullOrWhiteSpace(ConnString.Text))
                {
                    System.Windows.MessageBox.Show("Enter connection string!");
                    ConnString.Focus();
                    return;
                }
                // BrowseTable receives no arguments, so the handler it runs has to read
                // ConnString, DBType or Table from this control itself.
                if (BrowseTable != null) BrowseTable();
            };

        }
        /// <summary>
        /// Build connection button click
        /// </summary>
        public virtual void CMBuild_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The selector's integer is read at click time: 4 opens an Access file dialog, 5 a
            // Firebird/Interbase dialog, and every other value falls to the server-based builder,
            // which itself treats 2 as Oracle, 3 as MySQL and anything else as SQL Server.
            switch (DBType.DBTypeInt)
            {
                case 4:
                    // Each dialog is built fresh in code on every click, so values entered in an
                    // earlier opening are not kept.
                    DTODialogWindow dlg4 = new DTODialogWindow() { Width = 590, Height = 220, ResizeMode = ResizeMode.NoResize, Title = "OLE DB Connection" };
                    Grid gr4 = new Grid()
                    {
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Margin = new Thickness(5)
                    };
                    // Row 0 stretches to hold the tab control; row 1 is a 30-pixel band for Ok in
                    // column 0 and Cancel in column 1.
                    gr4.RowDefinitions.Add(new RowDefinition());
                    gr4.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });

                    gr4.ColumnDefinitions.Add(new ColumnDefinition());
                    gr4.ColumnDefinitions.Add(new ColumnDefinition());

                    // The tab control spans both columns and holds a single Access tab.
                    DTOTabControl tx = new DTOTabControl() { Width = 560 };

                    DTOTabItem ssa = new DTOTabItem()
                    {
                        Header = "MS Access",
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch
                    };
                    Grid gra = new Grid() { Margin = new Thickness(7), VerticalAlignment = VerticalAlignment.Stretch, HorizontalAlignment = HorizontalAlignment.Stretch };
                    // Columns of 110, 400 and 25 pixels hold the label, the wrapping file path box
                    // and the browse button.
                    gra.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(110) });
                    gra.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(400) });
                    gra.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(25) });

                    DTOLabel lbMDB = new DTOLabel() { Content = "ACCDB/MDB file" };
                    gra.Children.Add(lbMDB);
                    DTOTextBox MDB = new DTOTextBox()
                    {
                        Height = 50,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        TextWrapping = TextWrapping.Wrap
                    };
                    DTOButton cmdMDB = new DTOButton()
                    {
                        Content = "...",
                        Width = 25
                    };
                    gra.Children.Add(MDB);
                    Grid.SetColumn(MDB, 1);
                    gra.Children.Add(cmdMDB);
                    Grid.SetColumn(cmdMDB, 2);

                    ssa.Content = gra;
                    tx.Items.Add(ssa);
                    gr4.Children.Add(tx);
                    Grid.SetColumnSpan(tx, 2);

                    // IsDefault lets Enter trigger Ok, and IsCancel on the Cancel button lets
                    // Escape trigger Cancel.
                    DTOButton cmd4 = new DTOButton()
                    {
                        IsDefault = true,
                        Content = "Ok",
                        Width = 70,
                        HorizontalAlignment = HorizontalAlignment.Center
                    };
                    gr4.Children.Add(cmd4);
                    Grid.SetRow(cmd4, 1);

                    DTOButton cmd5 = new DTOButton()
                    {
                        IsCancel = true,
                        Content = "Cancel",
                        Width = 70,
                        HorizontalAlignment = HorizontalAlignment.Center
                    };
                    gr4.Children.Add(cmd5);
                    Grid.SetRow(cmd5, 1);
                    Grid.SetColumn(cmd5, 1);

                    // The file picker overwrites the path only when the user confirms and a
                    // non-blank name comes back; cancelling leaves whatever was typed.
                    cmdMDB.Click += (s, a) =>
                    {
                        OpenFileDialog dlgm = new OpenFileDialog();
                        dlgm.Title = "Select MS Access database file";
                        dlgm.Filter = "MS Access database files (.accdb, .mdb)|*.accdb; *.mdb|All Files (*.*)|*.*";
                        if (dlgm.ShowDialog() == true)
                        {
                            if (!string.IsNullOrWhiteSpace(dlgm.FileName)) MDB.Text = dlgm.FileName;
                        }

                    };

                    dlg4.Content = gr4;

                    // Cancel just closes the window; ConnString is left untouched.
                    cmd5.Click += (s, a) => { dlg4.Close(); };

                    cmd4.Click += (s, a) =>
                    {
                        // A path is the only required input for Access.
                        if (string.IsNullOrWhiteSpace(MDB.Text))
                        {
                            System.Windows.MessageBox.Show("Select or enter ACCDB/MDB file name!"); MDB.Focus();
                            return;
                        }
                        // The trimmed path is dropped into a fixed template; for example
                        // C:\Data\Shop.accdb gives Provider=Microsoft.ACE.OLEDB.12.0;Data
                        // Source=C:\Data\Shop.accdb;Persist Security Info=False;.
                        string cs = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + MDB.Text.Trim() + ";Persist Security Info=False;";
                        // The string is tested under the fixed key msaccess; a non-blank error is
                        // shown and the handler returns early, leaving the dialog open so the path
                        // can be corrected.
                        if (TestConnectionString != null)
                        {
                            string error = TestConnectionString("msaccess", cs);
                            if (!string.IsNullOrWhiteSpace(error))
                            {
                                System.Windows.MessageBox.Show(error);
                                return;
                            }
                        }
                        // Reached only when the test passed or no tester is set.
                        ConnString.Text = cs;
                        // Setting Text from code may not reach the bound source at once, since a
                        // TextBox's Text binding updates on lost focus by default, so UpdateSource
                        // forces it; be is null when Text is unbound, and the check lets the
                        // control work without a binding.
                        var be = ConnString.GetBindingExpression(TextBox.TextProperty);//updates binding
                        if (be != null) be.UpdateSource();
                        // SetModified runs only after the new string is in place, and the dialog
                        // closes last, so Cancel or a failed test never reaches it.
                        SetModified(this);
                        dlg4.Close();
                    };

                    // ShowDialog blocks until one of the handlers closes the window, so the click
                    // handler returns only after the user is done.
                    dlg4.ShowDialog();
                    break;
                ///////////////////////////////
                case 5:
                    DTODialogWindow dlg5 = new DTODialogWindow() { Width = 540, Height = 250, ResizeMode = ResizeMode.NoResize, Title = "Firebird/Interbase DB Connection" };
                    Grid gr5 = new Grid()
                    {
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Margin = new Thickness(5)
                    };
                    gr5.RowDefinitions.Add(new RowDefinition());
                    gr5.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });

                    gr5.ColumnDefinitions.Add(new ColumnDefinition());
                    gr5.ColumnDefinitions.Add(new ColumnDefinition());

                    Grid grf = new Grid() { Margin = new Thickness(7), VerticalAlignment = VerticalAlignment.Stretch, HorizontalAlignment = HorizontalAlignment.Stretch };
                    // Three 30-pixel rows hold server, user and password; the fourth, 60 pixels
                    // tall, holds the wrapping database file path and its browse button.
                    grf.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });
                    grf.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });
                    grf.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });
                    grf.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(60) });
                    grf.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(80) });
                    grf.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(400) });
                    grf.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(25) });

                    grf.Children.Add(new DTOLabel() { Content = "Server name or IP" });
                    DTOTextBox sn5 = new DTOTextBox() { Width = 130 };
                    grf.Children.Add(sn5);
                    Grid.SetColumn(sn5, 1);

                    DTOLabel lbuid5 = new DTOLabel() { Content = "User name" };
                    grf.Children.Add(lbuid5);
                    Grid.SetRow(lbuid5, 1);
                    // The user name and password boxes start pre-filled, so often only the file
                    // has to be chosen.
                    DTOTextBox UID5 = new DTOTextBox() { Width = 130, Text = "SYSDBA" };
                    grf.Children.Add(UID5);
                    Grid.SetRow(UID5, 1);
                    Grid.SetColumn(UID5, 1);

                    DTOLabel lbpwd5 = new DTOLabel() { Content = "Password" };
                    grf.Children.Add(lbpwd5);
                    Grid.SetRow(lbpwd5, 2);
                    // A PasswordBox exposes its text only through Password, which is what the Ok
                    // handler reads and checks.
                    PasswordBox PWD5 = new PasswordBox()
                    {
                        Width = 130,
                        Password = "masterkey",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    grf.Children.Add(PWD5);
                    Grid.SetColumn(PWD5, 1);
                    Grid.SetRow(PWD5, 2);

                    DTOLabel lbgdb5 = new DTOLabel() { Content = "FDB/GDB file" };
                    grf.Children.Add(lbgdb5);
                    Grid.SetRow(lbgdb5, 3);
                    DTOTextBox GDB = new DTOTextBox()
                    {
                        Height = 50,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        TextWrapping = TextWrapping.Wrap
                    };
                    DTOButton cmdGDB = new DTOButton()
                    {
                        Content = "...",
                        Width = 25
                    };
                    grf.Children.Add(GDB);
                    Grid.SetColumn(GDB, 1);
                    Grid.SetRow(GDB, 3);
                    grf.Children.Add(cmdGDB);
                    Grid.SetColumn(cmdGDB, 2);
                    Grid.SetRow(cmdGDB, 3);

                    gr5.Children.Add(grf);
                    Grid.SetColumnSpan(grf, 2);

                    DTOButton cmd52 = new DTOButton()
                    {
                        IsDefault = true,
                        Content = "Ok",
                        Width = 70,
                        HorizontalAlignment = HorizontalAlignment.Center
                    };
                    gr5.Children.Add(cmd52);
                    Grid.SetRow(cmd52, 1);

                    DTOButton cmd53 = new DTOButton()
                    {
                        IsCancel = true,
                        Content = "Cancel",
                        Width = 70,
                        HorizontalAlignment = HorizontalAlignment.Center
                    };
                    gr5.Children.Add(cmd53);
                    Grid.SetRow(cmd53, 1);
                    Grid.SetColumn(cmd53, 1);

                    // Same picker rule as for Access: only a confirmed, non-blank file name
                    // replaces the path box.
                    cmdGDB.Click += (s, a) =>
                    {
                        OpenFileDialog dlgg = new OpenFileDialog();
                        dlgg.Title = "Select Firebird/Interbase database file";
                        dlgg.Filter = "Firebird/Interbase files (.fdb, .gdb)|*.gdb; *.fdb|All Files (*.*)|*.*";
                        if (dlgg.ShowDialog() == true)
                        {
                            if (!string.IsNullOrWhiteSpace(dlgg.FileName)) GDB.Text = dlgg.FileName;
                        }

                    };

                    dlg5.Content = gr5;

                    // Cancel closes without touching ConnString.
                    cmd53.Click += (s, a) => { dlg5.Close(); };

                    cmd52.Click += (s, a) =>
                    {
                        // Checks run in the order user, password, file; the first blank one stops
                        // the click with a message and puts focus on that box.
                        if (string.IsNullOrWhiteSpace(UID5.Text))
                        {
                            System.Windows.MessageBox.Show("Enter user name !"); UID5.Focus();
                            return;
                        }
                        if (string.IsNullOrWhiteSpace(PWD5.Password))
                        {
                            System.Windows.MessageBox.Show("Enter password !"); PWD5.Focus();
                            return;
                        }
                        if (string.IsNullOrWhiteSpace(GDB.Text))
                        {
                            System.Windows.MessageBox.Show("Select or enter FDB/GDB file name!"); GDB.Focus();
                            return;
                        }
                        // Fields are trimmed and joined as User, Password, Database and
                        // DataSource; for example user U, password P, file C:\fb\a.fdb and server
                        // srv1 give User=U;Password=P;Database=C:\fb\a.fdb;DataSource=srv1.
                        string cs = "User=" + UID5.Text.Trim() + ";Password=" + PWD5.Password.Trim() + ";Database="
                            + GDB.Text.Trim() + ";DataSource=" + sn5.Text.Trim();
                        // Tested under the fixed key firebird; as for Access, an error keeps the
                        // dialog open, while success stores the string, pushes the binding, calls
                        // SetModified and closes.
                        if (TestConnectionString != null)
                        {
                            string error = TestConnectionString("firebird", cs);
                            if (!string.IsNullOrWhiteSpace(error))
                            {
                                System.Windows.MessageBox.Show(error);
                                return;
                            }
                        }
                        ConnString.Text = cs;
                        var be = ConnString.GetBindingExpression(TextBox.TextProperty);//updates binding
                        if (be != null) be.UpdateSource();
                        SetModified(this);
                        dlg5.Close();
                    };

                    dlg5.ShowDialog();
                    break;

                ///////////////////////////////
                default:
                    /// SQL Server, MySQL, Oracle Connection builder
                    DTODialogWindow dlg = new DTODialogWindow() { Width = 350, Height = 180, ResizeMode = ResizeMode.NoResize };
                    // Only the title depends on the type here; the same grid serves Oracle, MySQL
                    // and SQL Server.
                    switch (DBType.DBTypeInt)
                    {
                        case 2:
                            dlg.Title = "Oracle connection builder";
                            break;
                        case 3:
                            dlg.Title = "MySQL connection builder";
                            break;
                        default:
                            dlg.Title = "SQL Server connection builder";
                            break;
                    }
                    Grid gr = new Grid()
                    {
                        Margin = new Thickness(7),
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                    };
                    // Rows 0 to 3 share the free height for server, user, password and database;
                    // row 4 is a fixed 33-pixel band for the buttons.
                    gr.RowDefinitions.Add(new RowDefinition());
                    gr.RowDefinitions.Add(new RowDefinition());
                    gr.RowDefinitions.Add(new RowDefinition());
                    gr.RowDefinitions.Add(new RowDefinition());
                    gr.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(33) });

                    gr.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(110) });
                    gr.ColumnDefinitions.Add(new ColumnDefinition());

                    gr.Children.Add(new DTOLabel() { Content = "Server name or IP" });
                    DTOTextBox ServerName = new DTOTextBox() { Width = 180 };
                    gr.Children.Add(ServerName);
                    Grid.SetColumn(ServerName, 1);

                    DTOLabel lbuid = new DTOLabel() { Content = "User name" };
                    gr.Children.Add(lbuid);
                    Grid.SetRow(lbuid, 1);
                    DTOTextBox UID = new DTOTextBox() { Width = 180 };
                    gr.Children.Add(UID);
                    Grid.SetRow(UID, 1);
                    Grid.SetColumn(UID, 1);

                    DTOLabel lbpwd = new DTOLabel() { Content = "Password" };
                    gr.Children.Add(lbpwd);
                    Grid.SetRow(lbpwd, 2);
                    PasswordBox PWD = new PasswordBox()
                    {
                        Width = 180,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    gr.Children.Add(PWD);
                    Grid.SetRow(PWD, 2);
                    Grid.SetColumn(PWD, 1);

                    // The database box and its picker button are always created but placed in the
                    // grid only for non-Oracle types; for Oracle DB stays detached and its text is
                    // never read.
                    DTOTextBox DB = new DTOTextBox()
                    {
                        Width = 180
                    };
                    DTOButton cmdDB = new DTOButton()
                    {
                        Content = "...",
                        ToolTip = "Select database",
                        Width = 20
                    };
                    // Oracle gets no database row because its connection string names only the
                    // server, as Data Source.
                    if (DBType.DBTypeInt != 2)
                    {
                        DTOLabel lbDB = new DTOLabel() { Content = "Database" };
                        gr.Children.Add(lbDB);
                        Grid.SetRow(lbDB, 3);
                        StackPanel sp2 = new StackPanel() { Orientation = Orientation.Horizontal };
                        sp2.Children.Add(DB);
                        // The picker button is added only when GetDatabaseList is supplied, so its
                        // click handler, which calls the delegate without a null check, can run
                        // only when the delegate exists.
                        if(GetDatabaseList!=null) sp2.Children.Add(cmdDB);
                        gr.Children.Add(sp2);
                        Grid.SetRow(sp2, 3);
                        Grid.SetColumn(sp2, 1);

                        cmdDB.Click += (s, a) =>
                        {
                            // A server is needed even to list databases.
                            if (string.IsNullOrWhiteSpace(ServerName.Text))
                            {
                                System.Windows.MessageBox.Show("Enter server name or IP !");
                                ServerName.Focus();
                                return;
                            }
                            string conn = "", cc = "";
                            // Listing for MySQL needs both user and password, while for SQL Server
                            // credentials are optional; neither listing string has a Database
                            // part, since the database is what is being chosen.
                            if (DBType.DBTypeInt == 3) /// MySQL connection
                            {
                                if (string.IsNullOrWhiteSpace(UID.Text))
                                {
                                    System.Windows.MessageBox.Show("Enter user name !");
                                    UID.Focus();
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(PWD.Password))
                                {
                                    System.Windows.MessageBox.Show("Enter password !");
                                    PWD.Focus();
                                    return;
                                }
                                // For example server srv1, user root and password P give Data
                                // Source=srv1;User Id=root;Password=P.
                                conn = "Data Source=" + ServerName.Text.Trim() + ";User Id=" + UID.Text.Trim() + ";Password=" + PWD.Password.Trim();
                                cc = "mysql";
                            }
                            else /// MS SQL connection
                            {
                                conn = "Server=" + ServerName.Text.Trim();
                                // Credentials are used only when both user and password are
                                // non-blank; if either is blank the listing falls back to
                                // Integrated Security, so server srv1 with no user gives
                                // Server=srv1;Integrated Security=true.
                                if (!string.IsNullOrWhiteSpace(UID.Text) && !string.IsNullOrWhiteSpace(PWD.Password))
                                {
                                    conn += ";User Id=" + UID.Text.Trim() + ";Password=" + PWD.Password.Trim();
                                }
                                else
                                {
                                    conn += ";Integrated Security=true";
                                }
                                cc = "mssql";
                            }
                            // GetDatabaseList receives the key mysql or mssql plus the
                            // server-level string built above.
                            var lst = GetDatabaseList(cc, conn);
                            // A null list is ignored silently, an empty one is reported, and
                            // anything else is offered in a selection dialog.
                            if (lst != null)
                            {
                                if (lst.Count == 0)
                                {
                                    MessageBox.Show("No databases found!"); return;
                                }
                                string ss = dtowpf.SelectFromListOfStrings(lst, "Select DATABASE in list", 300, 500, null);
                                // Only a non-blank selection replaces the database box, trimmed;
                                // otherwise the box keeps its current text.
                                if (!string.IsNullOrWhiteSpace(ss))
                                {
                                    DB.Text = ss.Trim();
                                }
                            }
                        };

                    }
                    else
                    {
                        // Collapsing row 3 to zero height removes its share of the star-sized
                        // space so the remaining rows close up for Oracle.
                        gr.RowDefinitions[3].Height = new GridLength(0);
                    }

                    DTOButton cmd = new DTOButton()
                    {
                        IsDefault = true,
                        Content = "Ok",
                        Width = 70,
                        HorizontalAlignment = HorizontalAlignment.Center
                    };
                    gr.Children.Add(cmd);
                    Grid.SetRow(cmd, 4);

                    DTOButton cmd2 = new DTOButton()
                    {
                        IsCancel = true,
                        Content = "Cancel",
                        Width = 70,
                        HorizontalAlignment = HorizontalAlignment.Center
                    };
                    gr.Children.Add(cmd2);
                    Grid.SetRow(cmd2, 4);
                    Grid.SetColumn(cmd2, 1);

                    // Default user names are filled in for Oracle and MySQL only; SQL Server
                    // starts blank, which leads to Integrated Security unless the user enters both
                    // user and password.
                    switch (DBType.DBTypeInt)
                    {
                        case 2: UID.Text = "SYSTEM";
                            break;
                        case 3: UID.Text = "root";
                            break;
                    }

                    // Cancel closes without touching ConnString.
                    cmd2.Click += (s, a) => { dlg.Close(); };

                    // Focus is requested once the window has loaded, so the server box is ready
                    // for typing when the dialog appears.
                    dlg.Loaded += (s, a) => { ServerName.Focus(); };

                    dlg.Content = gr;

                    cmd.Click += (s, a) =>
                    {
                        // A server name is required for every type handled by this dialog.
                        if (string.IsNullOrWhiteSpace(ServerName.Text))
                        {
                            System.Windows.MessageBox.Show("Enter server name or IP !"); ServerName.Focus();
                            return;
                        }
                        string cs = "", cc = "";
                        switch (DBType.DBTypeInt)
                        {
                            // For Oracle, user and password are required and the server box
                            // supplies Data Source; user SYSTEM, password P and server orcl give
                            // User Id=SYSTEM;Password=P;Data Source=orcl.
                            case 2:
                                if (string.IsNullOrWhiteSpace(UID.Text))
                                {
                                    System.Windows.MessageBox.Show("Enter user name !"); UID.Focus();
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(PWD.Password))
                                {
                                    System.Windows.MessageBox.Show("Enter password !"); PWD.Focus();
                                    return;
                                }
                                cs = "User Id=" + UID.Text.Trim() + ";Password=" + PWD.Password.Trim() + ";Data Source=" + ServerName.Text.Trim();
                                cc = "oracle";
                                break;
                            // MySQL also requires a database name; database Shop, server srv1,
                            // user root and password P give Database=Shop;Data Source=srv1;User
                            // Id=root;Password=P.
                            case 3:
                                if (string.IsNullOrWhiteSpace(UID.Text))
                                {
                                    System.Windows.MessageBox.Show("Enter user name !"); UID.Focus();
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(PWD.Password))
                                {
                                    System.Windows.MessageBox.Show("Enter password !"); PWD.Focus();
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(DB.Text))
                                {
                                    System.Windows.MessageBox.Show("Enter database name !"); DB.Focus();
                                    return;
                                }
                                cs = "Database=" + DB.Text.Trim() + ";Data Source=" + ServerName.Text.Trim() + ";User Id=" + UID.Text.Trim() + ";Password=" + PWD.Password.Trim();
                                cc = "mysql";
                                break;
                            // Every other type value is built as SQL Server: the database is
                            // required, and credentials follow the same both-or-neither rule as
                            // the listing, so server srv1, database Shop and a blank password give
                            // Server=srv1;Database=Shop;Integrated Security=true.
                            default:
                                if (string.IsNullOrWhiteSpace(DB.Text))
                                {
                                    System.Windows.MessageBox.Show("Enter database name !"); DB.Focus();
                                    return;
                                }
                                cs = "Server=" + ServerName.Text.Trim() + ";Database=" + DB.Text.Trim();
                                if (!string.IsNullOrWhiteSpace(UID.Text) && !string.IsNullOrWhiteSpace(PWD.Password))
                                {
                                    cs += ";User Id=" + UID.Text.Trim() + ";Password=" + PWD.Password.Trim();
                                }
                                else
                                {
                                    cs += ";Integrated Security=true";
                                }
                                cc = "mssql";
                                break;
                        }
                        // The tester gets the fixed key chosen above, not the
                        // WPFDatabaseType.IntToString key used by Check; an error keeps the dialog
                        // open for correction.
                        if (TestConnectionString != null)
                        {
                            string error = TestConnectionString(cc, cs);
                            if (!string.IsNullOrWhiteSpace(error))
                            {
                                System.Windows.MessageBox.Show(error);
                                return;
                            }
                        }
                        // Same finishing order as the other dialogs: text, binding push,
                        // SetModified, then close.
                        ConnString.Text = cs;
                        var be = ConnString.GetBindingExpression(TextBox.TextProperty);//updates binding
                        if (be != null) be.UpdateSource();
                        SetModified(this);
                        dlg.Close();
                    };

                    // Blocks until Ok succeeds or Cancel closes the window.
                    dlg.ShowDialog();
                    break;
            }
        }
    }
}
