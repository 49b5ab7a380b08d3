/*
 * Builds a bracketed group of filter conditions as a WPF panel. A combo box picks AND or OR for
 * the group, and two buttons add either nested groups or single column conditions, the latter
 * chosen from a tree of the table's columns in a modal dialog. Child filters live in SPConditions,
 * and GetExpression, GetConditionDescription, ToXElement, Accept and Reject each walk that list,
 * recursing into nested groups. Hidden children are left out of output and dropped on Accept,
 * children flagged Added are dropped on Reject, and _LogOp holds the committed operation that
 * Reject restores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WPFClasses;
using System.Reflection;
using System.Xml.Linq;
using DTOSys;

namespace WPFFilters
{
    public class DTFilter_Brackets : DTFilter_Base
    {
        /// <summary>
        /// Set to "AND" or "OR" by the constructor and the combo box, while FromXElement copies
        /// whatever the XML holds; any value other than "AND" is joined and coloured as OR.
        /// </summary>
        public  string LogicalOperation
        {
            get;
            set;
        }
        /// <summary>
        /// Bound two-way to LogicalOperation in the constructor, and recolours the group on each
        /// selection change.
        /// </summary>
        public DTOComboBox LogOpCombo = new DTOComboBox() { ToolTip = "Logical operation for all conditions inside brackets"  };
        public DTOButton CMAddCondition = new DTOButton() { Content = "Add Condition ...",  Width = 100, Height = 22, Margin = new Thickness(2), ToolTip = "Add single condition into current brackets"};
        public DTOButton CMAddBrackets = new DTOButton() { Content = "Add Brackets", Width = 100, Height = 22, Margin = new Thickness(2), ToolTip = "Add nested brackets inside current brackets" };
        /// <summary>
        /// Holds the child filters in display order; only DTFilter_Base children take part in
        /// expressions, descriptions, saving, Accept and Reject.
        /// </summary>
        public StackPanel SPConditions = new StackPanel();
        /// <summary>
        /// Built on the first Add Condition click and reused by every later dialog, so its column
        /// list is read from DT only once.
        /// </summary>
        public TreeView ConditionsTree;
        //-------------------------------------------------------------------------------------------------------------
        class FilterItem : TreeViewItem
        {
            /// <summary>
            /// Climbs the GetItemsOwner chain as far as it goes and asks dtowpf.GetForm for the
            /// window of the last owner found, or of this item itself when no owner is found.
            /// </summary>
            public Window GetWindow()
            {
                ItemsControl item = ItemsControl.GetItemsOwner(this);
                ItemsControl res = item;
                while (item != null)
                {
                    res = item;
                    item = ItemsControl.GetItemsOwner(item);
                }
                if (res != null)
                    return dtowpf.GetForm(res);
                return dtowpf.GetForm(this);
            }
        }
        //-------------------------------------------------------------------------------------
        class PropertyListItem : FilterItem
        {
            public string Prop = "";
            //-------------------------------------------------
            public string Capt = "";
            //---------------------------------------------------------------------------------------------
            public PropertyListItem(string prop, string capt)
            {
                Prop = prop;
                Capt = capt;
                StackPanel stack = new StackPanel() { Orientation = Orientation.Horizontal };
                TextBlock txt = new TextBlock() { Text = capt };
                Image img;
                stack.Children.Add(img = new Image()
                {
                    Source = new BitmapImage(new Uri("pack://application:,,,/WPFClasses;component/Images/Field.png", UriKind.Absolute)), Stretch = Stretch.None, Margin = new Thickness(0,0,3,0)
                });
                RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
                stack.Children.Add(txt);
                Header = stack;
                // A double click selects the column and closes the dialog with DialogResult true,
                // the same outcome as pressing Add; selecting first makes this item the tree's
                // SelectedItem, which CMAddCondition_Click reads afterwards.
                PreviewMouseDoubleClick += (s, a) =>
                  {
                      IsSelected = true;
                      Window Wind = GetWindow();
                      if (Wind != null)
                      {
                          Wind.DialogResult = true;
                          Wind.Close();
                      }
                  };
            }
        }
        //---------------------------------------------------------------------------------------
        class NavigationPropertyItem : FilterItem
        {
            public DTFilter_DT DT;
            /// <summary>
            /// Set after the first click has filled this node with its table's columns, so later
            /// clicks do not add the same columns again.
            /// </summary>
            public bool expanded;
            public string Prop = "";
            public string Capt = "";
            //-----------------------------------------------------------------------------------------
            public NavigationPropertyItem(string prop, string capt, DTFilter_DT EType)
            {
                Prop = prop;
                Capt = capt;
                DT = EType;
                StackPanel stack = new StackPanel() { Orientation = Orientation.Horizontal };
                TextBlock txt = new TextBlock() { Text = capt };
                Image img;
                stack.Children.Add(img = new Image()
                {
                    Source = new BitmapImage(new Uri("pack://application:,,,/WPFClasses;component/Images/Folder16.png", UriKind.Absolute)),
                    Stretch = Stretch.None,
                    Margin = new Thickness(0, 0, 3, 0)
                });
                RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
                stack.Children.Add(txt);
                Header = stack;
                // Children are read lazily, on the first left button press rather than when the
                // node is created.
                PreviewMouseLeftButtonDown += (s, a) =>
                  {
                      if (expanded == false)
                      {
                          ReadTypeProperties(this, DT);
                          expanded = true;
                          IsExpanded = true;
                      }
                  };
            }
        }
        /// <summary>
        /// Tint strength for the first gradient stop; it stays 200 unless PickOut finds an
        /// enclosing group whose bgc is 200, in which case it becomes 77, so nesting levels
        /// alternate.
        /// </summary>
        public byte bgc = 200;
        /// <summary>
        /// Committed logical operation; Accept and FromXElement store it and Reject puts it back.
        /// </summary>
        private string _LogOp = "AND";
        //-------------------------------------------------------------------------------------
        public DTFilter_Brackets(DTFilter_DT etp) : base(etp)
        {
            LogOpCombo.Items.Add("AND");
            LogOpCombo.Items.Add("OR");
            // The two blue labels frame the combo box so the row reads "( ... AND ... )".
            SPControls.Children.Add(new Label() { Content = "( ... ", Foreground = new SolidColorBrush(Colors.Blue) });
            SPControls.Children.Add(LogOpCombo);
            SPControls.Children.Add(new Label() { Content = " ... )", Foreground = new SolidColorBrush(Colors.Blue) });
            SPControls.Children.Add(CMAddCondition);
            SPControls.Children.Add(CMAddBrackets);
            Children.Add(SPConditions);
            // SPConditions sits in grid row 1, below the row of controls.
            SetRow(SPConditions, 1);
            LogicalOperation = "AND";
            LogOpCombo.SetBinding(ComboBox.TextProperty, new Binding("LogicalOperation") { Mode = BindingMode.TwoWay });
            // The event comes before the binding writes the text back, so the picked operation is
            // taken from the selection.
            LogOpCombo.SelectionChanged += (s, a) => { if (a.AddedItems.Count > 0) LogicalOperation = (string)a.AddedItems[0]; PickOut(); };
            VerticalAlignment = VerticalAlignment.Top;
            LinearGradientBrush brush = new LinearGradientBrush();
            // Fixed light cyan to white gradient behind the control row; the group body gets its
            // own tint from PickOut.
            brush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 200, 255, 255), 0));
            brush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 1));
            SPControls.Background = brush;
            CMAddCondition.Click += CMAddCondition_Click;
            CMAddBrackets.Click += CMAddBrackets_Click;
        }
        //------------------------------------------------------------------------------------------------------
        private void CMAddBrackets_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is added unless the user answers Yes.
            if (MessageBox.Show("Add nested brackets into current level?", "Confirm!", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;
            // The new group shares this group's DT and is flagged Added, so Reject removes it
            // until Accept commits it.
            DTFilter_Brackets br1 = new DTFilter_Brackets(DT) { Added = true };
            SPConditions.Children.Add(br1);
            // PickOut runs on Loaded, once the new group sits in the tree under this group, so it
            // can find this group as its enclosing brackets and pick the nested colour and indent.
            br1.Loaded += (s, a) =>
              {
                  br1.PickOut();
              };
        }
        //-----------------------------------------------------------------------------------------------------
        public void PickOut()
        {
            // Recolours and, when nested, indents this group. A group without a parent is left
            // unchanged.
            if (Parent == null)
                return;
            object brc = Parent;
            // Starts one level above Parent, since the direct parent is the enclosing group's
            // SPConditions panel, and climbs logical parents until it finds a DTFilter_Brackets or
            // runs out.
            while (brc is FrameworkElement)
            {
                brc = (brc as FrameworkElement).Parent;
                if (brc is DTFilter_Brackets)
                    break;
                if (brc == null)
                    break;
            }
            if (brc != null)
            {
                // With an enclosing group at 200 this group switches to 77; one level deeper the
                // enclosing bgc is 77, so that group keeps 200. Nested groups are also indented 20
                // pixels.
                if ((brc as DTFilter_Brackets).bgc == 200)
                    bgc = 77;
                Margin = new Thickness(20, 7, 0, 7);
            }
            LinearGradientBrush brush = null;
            brush = new LinearGradientBrush();
            // AND lowers only the blue channel, giving (255,255,200) or (255,255,77), a yellow
            // tint; OR lowers red and blue, giving (200,255,200) or (77,255,77), a green tint.
            // Both fade to white.
            if (LogicalOperation == "AND")
            {
                brush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 255, bgc), 0));
                brush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 1));
            }
            else
            {
                brush.GradientStops.Add(new GradientStop(Color.FromArgb(255, bgc, 255, bgc), 0));
                brush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 1));
            }
            Background = brush;
        }
        /// <summary>
        /// Fills a missing DT from the nearest enclosing DTFilter_Brackets or DTFilter_Container
        /// that has one; an existing DT is kept.
        /// </summary>
        private void CheckDT()
        {
            if (DT == null)
            {
                // Each step climbs the logical Parent, and the loop ends at the first ancestor
                // holding a DT or at the top of the tree.
                for (DependencyObject par = Parent; par != null; par = (par as FrameworkElement).Parent)
                {
                    if (par is DTFilter_Brackets)
                    {
                        if ((par as DTFilter_Brackets).DT != null)
                        {
                            DT = (par as DTFilter_Brackets).DT;
                            break;
                        }
                    }
                    else if (par is DTFilter_Container)
                    {
                        if ((par as DTFilter_Container).DT != null)
                        {
                            DT = (par as DTFilter_Container).DT;
                            break;
                        }
                    }
                }
            }
        }
        //------------------------------------------------------------------------------------------------------------------
        static void ReadTypeProperties(ItemsControl TreeOrItem, DTFilter_DT DT)
        {
            // Adds one selectable leaf per column, labelled with its caption, or with the column
            // name when the caption is blank; items are appended to whatever the target already
            // holds.
            foreach (DTFilter_DTColumn item in DT.Columns)
            {
                PropertyListItem lis = new PropertyListItem(item.ColumnName, string.IsNullOrWhiteSpace(item.Caption) ? item.ColumnName : item.Caption);
                TreeOrItem.Items.Add(lis);
            }
        }
        private void CMAddCondition_Click(object sender, RoutedEventArgs e)
        {
            if (ConditionsTree == null)
            {
                // The tree is filled once; CheckDT runs first so a group created without a table
                // can inherit one before the columns are read.
                ConditionsTree = new TreeView() { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
                //----------------------
                CheckDT();
                //----------------------------
                ReadTypeProperties(ConditionsTree, DT);
            }
            //---------------------------------------------
            DTODialogWindow dlg = new DTODialogWindow() { Width = 400, Height = 600, Title = "Add filter condition ..." };
            // Row 0 holds the column tree and row 1, 33 pixels high, holds the Add and Cancel
            // buttons.
            Grid graph = new Grid() { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Margin = new Thickness(3) };
            graph.RowDefinitions.Add(new RowDefinition());
            graph.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(33) });
            DTOButton Add = new DTOButton()
            {
                Height = 27,
                Width = 70,

                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(30, 0, 0, 0),
                Content = "Add"
            };
            DTOButton Cancel = new DTOButton()
            {
                Height = 27,
                Width = 70,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 0, 30, 0),
                Content = "Cancel"
            };
            // The shared tree is placed in this dialog's grid; it is removed again after the
            // dialog closes so a later dialog can host it.
            graph.Children.Add(ConditionsTree);
            //--------------------------------------------------------
            graph.Children.Add(Add);
            SetRow(Add, 1);
            //--------------------------------------------------------
            graph.Children.Add(Cancel);
            SetRow(Cancel, 1);
            dlg.Content = graph;
            Cancel.Click += (s, a) =>
              {
                  dlg.Close();
              };
            Add.Click += (s, a) =>
              {
                  // Add refuses to close without a selected column, so a true DialogResult implies
                  // a selection.
                  if (ConditionsTree.SelectedItem == null)
                  {
                      MessageBox.Show("Select column!");
                      return;
                  }
                  dlg.DialogResult = true;
                  dlg.Close();
              };
            dlg.ShowDialog();
            // Detaches the dialog's content and clears the grid, freeing the shared tree from this
            // grid before the next dialog adds it to a new one.
            dlg.Owner = null;
            dlg.Content = null;
            graph.Children.Clear();
            if (dlg.DialogResult != true)
                return;
            //---------------------------------------------------------------
            DTFilter_Base brnew = null;
            // The column is first looked up in this group's DT by its name.
            string Prop = (ConditionsTree.SelectedItem as PropertyListItem).Prop;
            DTFilter_DTColumn pr = DT.Columns.Where(w => w.ColumnName == Prop).FirstOrDefault();
            string caption = (ConditionsTree.SelectedItem as PropertyListItem).Capt;
            string path = "";
            string pathcap = "";
            object nprop = (ConditionsTree.SelectedItem as PropertyListItem).Parent;
            // When the column sits under a navigation node, its description is taken from that
            // node's table instead.
            if (nprop is NavigationPropertyItem)
            {
                pr = (nprop as NavigationPropertyItem).DT.Columns.Where(w => w.ColumnName == Prop).FirstOrDefault();
            }
            // Climbs navigation ancestors, prepending each one, so the nearest ends last. City
            // under Address under Customer gives path "Customer.Address." and, with captions
            // Client and Address, pathcap "Client => Address => ".
            while (nprop is NavigationPropertyItem)
            {
                path = (nprop as NavigationPropertyItem).Prop + "." + path;
                pathcap = (nprop as NavigationPropertyItem).Capt + " => " + pathcap;
                nprop = (nprop as NavigationPropertyItem).Parent;
            }
            // The filter class follows the column's DataType string by exact match: bool, String,
            // Int16, int, Int64, Decimal, double or DateTime. Any other type adds nothing.
            if (pr.DataType == "bool")
            {
                DTFilter_Bool nw = new DTFilter_Bool(DT, Prop) { Path = path, PathDescription = pathcap };
                // The label shows the navigation captions followed by the column caption, such as
                // "Client => Address => City".
                nw.Label.Text = pathcap + caption;
                SPConditions.Children.Add(nw);
                brnew = nw;
            }
            if (pr.DataType == "String")
            {
                DTFilter_String nw = new DTFilter_String(DT, Prop) { Path = path, PathDescription = pathcap };
                nw.Label.Text = pathcap + caption;
                SPConditions.Children.Add(nw);
                brnew = nw;
            }
            if (pr.DataType == "Int16")
            {
                DTFilter_Integer16 nw = new DTFilter_Integer16(DT, Prop) { Path = path, PathDescription = pathcap };
                nw.Label.Text = pathcap + caption;
                SPConditions.Children.Add(nw);
                brnew = nw;
            }
            if (pr.DataType == "int")
            {
                DTFilter_Integer nw = new DTFilter_Integer(DT, Prop) { Path = path, PathDescription = pathcap };
                nw.Label.Text = pathcap + caption;
                SPConditions.Children.Add(nw);
                brnew = nw;
            }
            if (pr.DataType == "Int64")
            {
                DTFilter_Integer64 nw = new DTFilter_Integer64(DT, Prop) { Path = path, PathDescription = pathcap };
                nw.Label.Text = pathcap + caption;
                SPConditions.Children.Add(nw);
                brnew = nw;
            }
            if (pr.DataType == "Decimal")
            {
                DTFilter_Decimal nw = new DTFilter_Decimal(DT, Prop) { Path = path, PathDescription = pathcap };
                nw.Label.Text = pathcap + caption;
                SPConditions.Children.Add(nw);
                brnew = nw;
            }
            if (pr.DataType == "double")
            {
                DTFilter_Double nw = new DTFilter_Double(DT, Prop) { Path = path, PathDescription = pathcap };
                nw.Label.Text = pathcap + caption;
                SPConditions.Children.Add(nw);
                brnew = nw;
            }
            if (pr.DataType == "DateTime")
            {
                DTFilter_Date nw = new DTFilter_Date(DT, Prop) { Path = path, PathDescription = pathcap };
                nw.Label.Text = pathcap + caption;
                SPConditions.Children.Add(nw);
                brnew = nw;
            }
            // Flagging the new condition as Added lets Reject remove it until Accept commits it.
            if (brnew != null)
                brnew.Added = true;
        }
        //-------------------------------------------------------------------------
        public override string GetExpression(string alias, List<DataAccessParameter> parms)
        {
            // Joins the expressions of the visible children, each in parentheses, with lowercase "
            // and " or " or "; blank child expressions are skipped and an empty group returns "".
            string res = "";
            foreach (UIElement item in SPConditions.Children)
            {
                // Hidden children are pending removals, so they are left out.
                if (item is DTFilter_Base && (item as DTFilter_Base).Visibility == Visibility.Visible)
                {
                    string exp = (item as DTFilter_Base).GetExpression(alias, parms);
                    if (!string.IsNullOrWhiteSpace(exp))
                    {
                        // With children giving "a = @p1" and "b = @p2" under OR, the result is "(a
                        // = @p1) or (b = @p2)".
                        if (res == "")
                            res = "(" + exp + ")";
                        else
                        {
                            if (LogicalOperation == "AND")
                                res += " and (" + exp + ")";
                            else
                                res += " or (" + exp + ")";
                        }
                    }
                }
            }
            return res;
        }
        //---------------------------------------------------------------------------------
        public override string GetConditionDescription()
        {
            // Unlike GetExpression, blank child descriptions are still joined, the operators are
            // uppercase, and the whole result is wrapped in "( " and " )", so an empty group gives
            // "(  )".
            string res = "";
            foreach (UIElement item in SPConditions.Children)
            {
                if (item is DTFilter_Base && (item as DTFilter_Base).Visibility == Visibility.Visible)
                {
                    string ef = (item as DTFilter_Base).GetConditionDescription();
                    if (res == "")
                        res = ef;
                    else
                    {
                        if (LogicalOperation == "AND")
                            res += " AND " + ef;
                        else
                            res += " OR " + ef;
                    }
                }
            }
            return "( " + res + " )";
        }
        //-------------------------------------------------------------------
        public override XElement ToXElement()
        {
            // The element records the class name and the logical operation, which FromXElement
            // reads back.
            XElement res = new XElement("___Brackets", new XAttribute("class", GetType().FullName), new XAttribute("LogicalOperation", LogicalOperation));
            // CheckDT runs first so an inherited table can be written into the element as "Table".
            CheckDT();
            XElement dtx = DT.ToXElement();
            dtx.Name = "Table";
            res.Add(dtx);
            // Only visible children are saved, so pending removals are not written.
            foreach (UIElement item in SPConditions.Children)
            {
                if (item is DTFilter_Base && (item as DTFilter_Base).Visibility == Visibility.Visible)
                {
                    res.Add((item as DTFilter_Base).ToXElement());
                }
            }
            return res;
        }
        //----------------------------------------------------------------------------
        public override void FromXElement(XElement XEl)
        {
            // Loading replaces the current state: the table is reset and all children are dropped
            // before reading.
            DT = null;
            SPConditions.Children.Clear();
            XAttribute xatr = XEl.Attribute("LogicalOperation");
            if (xatr != null)
            {
                // The combo box text follows through the binding once NotifyPropertyChanged is
                // raised, and PickOut recolours for the loaded operation.
                LogicalOperation = xatr.Value;
                // The loaded operation is the one Reject returns to.
                _LogOp = LogicalOperation;
                NotifyPropertyChanged("LogicalOperation");
                PickOut();
            }
            // Children are read only when a Table element exists, and each child is built on that
            // table.
            XElement xtbl = XEl.Element("Table");
            if (xtbl != null)
            {
                DT = new DTFilter_DT(xtbl);
                // Every child element carrying a class attribute is instantiated by reflection
                // from the full type name it holds.
                foreach (XElement item in XEl.Elements())
                {
                    XAttribute xa = item.Attribute("class");
                    if (xa != null)
                    {
                        try
                        {
                            DTFilter_Base br = null;
                            // Nested groups take only the table; any other class needs all five
                            // attributes Prop, Path, PathDescription, PropName and CompOp, and is
                            // built with the table and the Prop value.
                            if (xa.Value.Contains("DTFilter_Brackets"))
                                br = (DTFilter_Base)Assembly.GetCallingAssembly().CreateInstance(xa.Value, false, BindingFlags.CreateInstance, null, new object[] { DT }, null, null);
                            else
                            {
                                XAttribute xprop = item.Attribute("Prop");
                                XAttribute xpath = item.Attribute("Path");
                                XAttribute xpathdescr = item.Attribute("PathDescription");
                                XAttribute xpropn = item.Attribute("PropName");
                                XAttribute xcomp = item.Attribute("CompOp");
                                if (xprop != null && xpath != null && xpathdescr != null && xpropn != null && xcomp != null)
                                {
                                    br = (DTFilter_Base)Assembly.GetCallingAssembly().CreateInstance(xa.Value, false, BindingFlags.CreateInstance, null, new object[] { DT, xprop.Value }, null, null);
                                    br.Path = xpath.Value;
                                    br.PathDescription = xpathdescr.Value;
                                    if (br is DTFilter_Condition)
                                    {
                                        (br as DTFilter_Condition).Label.Text = xpropn.Value;
                                        (br as DTFilter_Condition).CompOpCombo.SelectedItem = xcomp.Value;
                                    }
                                }
                            }
                            // Loaded children are flagged not Added so Reject keeps them, and each
                            // child then reads the rest of its own element.
                            SPConditions.Children.Add(br);
                            br.Added = false;
                            br.FromXElement(item);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
        //---------------------------------------------------------------------------
        public void Clear()
        {
            // Nested groups are cleared first, so every level down the tree is emptied before this
            // group's own list is.
            foreach (UIElement item in SPConditions.Children)
            {
                if (item is DTFilter_Brackets)
                    (item as DTFilter_Brackets).Clear();
            }
            SPConditions.Children.Clear();
        }
        //-----------------------------------------------------------------------------
        public override void Accept()
        {
            // Commits edits: hidden children are removed for good and visible ones commit their
            // own state recursively.
            base.Accept();
            List<FrameworkElement> lst = new List<FrameworkElement>();
            foreach (UIElement item in SPConditions.Children)
            {
                if (item is DTFilter_Base)
                {
                    DTFilter_Base item1 = item as DTFilter_Base;
                    if (item1.Visibility != Visibility.Visible)
                    {
                        lst.Add(item1);
                    }
                    else
                    {
                        item1.Accept();
                    }
                }
            }
            // Removal happens after the loop because the children collection cannot change while
            // it is being enumerated.
            foreach (FrameworkElement item in lst)
            {
                SPConditions.Children.Remove(item);
            }
            // The current operation becomes the one a later Reject returns to.
            _LogOp = LogicalOperation;
        }
        //-----------------------------------------------------------------------------------------
        public override void Reject()
        {
            // Undoes edits since the last Accept: children flagged Added are removed, and the rest
            // are shown again and reject their own changes.
            base.Reject();
            List<FrameworkElement> lst = new List<FrameworkElement>();
            foreach (UIElement item in SPConditions.Children)
            {
                if (item is DTFilter_Base)
                {
                    DTFilter_Base item1 = item as DTFilter_Base;
                    if (item1.Added == true)
                    {
                        lst.Add(item1);
                    }
                    else
                    {
                        // Making a hidden child visible again undoes its pending removal.
                        if (item1.Visibility != Visibility.Visible)
                            item1.Visibility = Visibility.Visible;
                        item1.Reject();
                    }
                }
            }
            foreach (FrameworkElement item in lst)
            {
                SPConditions.Children.Remove(item);
            }
            // Restores the committed operation, recolours the group and notifies the binding so
            // the combo box shows it again.
            LogicalOperation = _LogOp;
            PickOut();
            NotifyPropertyChanged("LogicalOperation");
        }
    }
}
