/*
 * A bracket group that is itself a filter node, holding single conditions and nested groups in
 * SPConditions. "Add Condition" opens a dialog over a tree of the entity's properties and appends
 * a condition control chosen by property type; "Add Brackets" appends a nested group.
 * GetExpression and GetConditionDescription fold the visible children with the group's AND/OR.
 * Accept commits by dropping hidden children and snapshotting the operation, while Reject rolls
 * back by dropping children flagged Added and unhiding the rest, both recursing into the children.
 * PickOut colours and indents a group by how deeply it is nested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Expression = System.Linq.Expressions.Expression;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WPFClasses
    {
    public class Filter_Brackets : Filter_Base
        {
        public DTOComboBox LogOpCombo = new DTOComboBox() { ToolTip = "Logical operation for all conditions inside brackets" };

        public DTOButton CMAddCondition = new DTOButton() { Content = "Add Condition ...", Width = 100, Height = 22, Margin = new Thickness(2), ToolTip = "Add single condition into current brackets" };

        public DTOButton CMAddBrackets = new DTOButton() { Content = "Add Brackets", Width = 100, Height = 22, Margin = new Thickness(2), ToolTip = "Add nested brackets inside current brackets" };

        /// <summary>
        /// Built on the first Add Condition click and reused by every later dialog of this group,
        /// so expanded folders and the selection carry over between them.
        /// </summary>
        public TreeView ConditionsTree;

        /// <summary>
        /// Children iterated by the expression, description, Accept and Reject methods; only
        /// Filter_Base entries are considered.
        /// </summary>
        public StackPanel SPConditions = new StackPanel();

        /// <summary>
        /// "AND" or "OR"; PickOut, GetExpression and GetConditionDescription treat any value other
        /// than "AND" as OR.
        /// </summary>
        public string LogicalOperation { get; set; }

        /// <summary>
        /// Channel value at the start of the group's gradient: 200 is the light shade, and PickOut
        /// lowers it to 77 for a group sitting directly inside a 200 group, so shades alternate
        /// with depth.
        /// </summary>
        public byte bgc = 200;

        public Filter_Brackets(Type etp) : base(etp)
            {
            LogOpCombo.Items.Add("AND");
            LogOpCombo.Items.Add("OR");

            SPControls.Children.Add(
                new Label() { Content = "( ... ", Foreground = new SolidColorBrush(Colors.Blue) }
            );
            SPControls.Children.Add(LogOpCombo);
            SPControls.Children.Add(
                new Label() { Content = " ... )", Foreground = new SolidColorBrush(Colors.Blue) }
            );
            SPControls.Children.Add(CMAddCondition);
            SPControls.Children.Add(CMAddBrackets);
            Children.Add(SPConditions);
            SetRow(SPConditions, 1);
            // Set before the binding is made so the combo starts on AND.
            LogicalOperation = "AND";
            LogOpCombo.SetBinding(ComboBox.TextProperty,new Binding("LogicalOperation") { Mode = BindingMode.TwoWay });
            // Recolours the group whenever the operation changes, since AND and OR use different
            // gradients. The event comes before the binding writes the text back, so the picked
            // operation is taken from the selection.
            LogOpCombo.SelectionChanged += (s, a) => { if (a.AddedItems.Count > 0) LogicalOperation = (string)a.AddedItems[0]; PickOut(); };

            // The header row gets a fixed gradient independent of the operation; PickOut colours
            // the group's own background.
            VerticalAlignment = VerticalAlignment.Top;
            LinearGradientBrush gbrush = new LinearGradientBrush();
            gbrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 200, 255, 255), 0.0));
            gbrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 1.0));
            SPControls.Background = gbrush;
            CMAddCondition.Click += CMAddCondition_Click;
            CMAddBrackets.Click += CMAddBrackets_Click;
            }

        /// <summary>
        /// Asks for confirmation, then appends an empty nested group flagged Added so a Reject on
        /// this group removes it again.
        /// </summary>
        private void CMAddBrackets_Click(object sender, RoutedEventArgs e)
            {
            if (MessageBox.Show("Add nested brackets into current level?", "Confirm!", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                return;
                }
            var ch = new Filter_Brackets(EntityType) { Added = true };
            SPConditions.Children.Add(ch);
            // The shade depends on the enclosing group, so it is picked once the new group has
            // loaded.
            ch.Loaded += (s, a) => { ch.PickOut(); };
            }


        /// <summary>
        /// Recomputes this group's indent and background from its enclosing group and current
        /// operation; called at creation, on operation change and on Reject.
        /// </summary>
        public void PickOut()
            {
            if (Parent == null)
                return;
            // A nested group's immediate parent is the SPConditions panel, so the search starts
            // above it and stops at the first Filter_Brackets or when the chain ends.
            var ancestor = Parent;
            while (ancestor is FrameworkElement)
                {
                ancestor = ((FrameworkElement)(ancestor)).Parent;
                if (ancestor == null || ancestor is Filter_Brackets)
                    break;
                }
            // Only a nested group gets the indent and may switch to the darker shade; the root
            // finds no enclosing group and keeps 200 with no margin.
            if (ancestor != null)
                {
                if (((Filter_Brackets)(ancestor)).bgc == 200)
                    {
                    bgc = 77;
                    }
                Margin = new Thickness(20, 7, 0, 7);
                }
            LinearGradientBrush gbrush = null;
            gbrush = new LinearGradientBrush();
            // AND fades from (255,255,bgc) and OR from (bgc,255,bgc) to white, e.g. an OR group
            // nested in a light group starts at (77,255,77).
            if (LogicalOperation == "AND")
                {
                gbrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 255, bgc), 0.0));
                gbrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 1.0));
                }
            else
                {
                gbrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, bgc, 255, bgc), 0.0));
                gbrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 1.0));
                }
            Background = gbrush;
            }

        /// <summary>
        /// Fills a tree or tree item with one PropertyListItem per public property, sorted by name.
        /// If the type has public methods named GetHeader or CanFilter, each is invoked as a static
        /// method with the property name: CanFilter returning false drops the property, and
        /// GetHeader supplies the caption. Without GetHeader the property name is the caption.
        /// </summary>
        private static void ReadTypeProperties(ItemsControl TreeOrItem, Type EntityType)
            {
            bool bhead = false;
            bool bfilter = false;
            const BindingFlags BNDFLG = BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod;
            // Only whether the names exist is recorded here; the methods are invoked per property
            // below.
            foreach (MethodInfo m in EntityType.GetMethods())
                {
                if (m.Name == "GetHeader")
                    {
                    bhead = true;
                    continue;
                    }
                if (m.Name == "CanFilter")
                    {
                    bfilter = true;
                    continue;
                    }
                }
            foreach (PropertyInfo pp in EntityType.GetProperties().OrderBy(o => o.Name))
                {
                string pname = pp.Name;
                // Guid and Guid? properties are never offered.
                if (pp.PropertyType.Equals(typeof(Guid)) || pp.PropertyType.Equals(typeof(Guid?)))
                    continue;
                if (bfilter)
                    {
                    bool flt = (bool)EntityType.InvokeMember("CanFilter", BNDFLG, null, null, new object[] { pname });
                    if (!flt)
                        continue;
                    }
                string capt = pname;
                if (bhead)
                    {
                    capt = EntityType.InvokeMember("GetHeader", BNDFLG, null, null, new object[] { pname }).ToString();
                    }
                PropertyListItem lit = new PropertyListItem(pname, capt);
                // An empty or blank caption also hides the property.
                if (capt.Trim() != "")
                    TreeOrItem.Items.Add(lit);
                }
            return;
            }

        /// <summary>
        /// Tree entry that can find the window it is shown in.
        /// </summary>
        private class FilterItem : TreeViewItem
            {

            public System.Windows.Window GetWindow()
                {
                ItemsControl owner = ItemsControl.GetItemsOwner(this);
                ItemsControl outermost = owner;
                // Follows ItemsControl.GetItemsOwner as long as it returns an owner, keeping the
                // last one; if the first call returns none, the item itself goes to
                // dtowpf.GetForm.
                for (; owner != null; owner=ItemsControl.GetItemsOwner(owner))
                    {
                    outermost = owner;
                    }
                if (outermost != null)
                    return dtowpf.GetForm(outermost);
                return dtowpf.GetForm(this);
                }
            }

        /// <summary>
        /// Leaf entry for a filterable property: Prop is the property name and Capt the caption
        /// shown and later used in the condition label.
        /// </summary>
        private class PropertyListItem : FilterItem
            {
            public string Prop = "";

            public string Capt = "";

            public PropertyListItem(string prop, string capt)
                {
                Prop = prop;
                Capt = capt;
                StackPanel sp = new StackPanel() { Orientation = Orientation.Horizontal };
                TextBlock tbk = new TextBlock() { Text = capt };
                Image img = new Image() { Source = new BitmapImage(new Uri("pack://application:,,,/WPFClasses;component/Images/Field.png")), Stretch = Stretch.None, Margin = new Thickness(0, 0, 3, 0) };
                sp.Children.Add(img);
                RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
                sp.Children.Add(tbk);
                Header = sp;

                // Double-click selects the entry and closes the dialog with DialogResult true, the
                // same outcome as clicking Add with it selected.
                PreviewMouseDoubleClick += (s, a) =>
                                                {
                                                    IsSelected = true;
                                                    var w=GetWindow();
                                                    if (w != null)
                                                        {
                                                        w.DialogResult = true;
                                                        w.Close();
                                                        }
                                                };
                }
            }

        /// <summary>
        /// Folder entry for a property of another entity type; its child properties are read from
        /// EntityType the first time it is pressed.
        /// </summary>
        private class NavigationPropertyItem : FilterItem
            {
            public Type EntityType;

            public string Prop = "";

            public string Capt = "";

            public bool expanded = false;

            public NavigationPropertyItem(string prop, string capt, Type EType)
                {
                Prop = prop;
                Capt = capt;
                EntityType = EType;
                StackPanel sp = new StackPanel() { Orientation = Orientation.Horizontal };
                TextBlock tbk = new TextBlock() { Text = capt };
                Image img = new Image() { Source = new BitmapImage(new Uri("pack://application:,,,/WPFClasses;component/Images/Folder16.png")), Stretch = Stretch.None, Margin = new Thickness(0, 0, 3, 0) };
                sp.Children.Add(img);
                RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
                sp.Children.Add(tbk);
                Header = sp;
                PreviewMouseLeftButtonDown += (s, a) =>
                                                {
                                                    // The flag keeps later presses from appending the
                                                    // same properties again.
                                                    if (!expanded)
                                                        {
                                                        ReadTypeProperties(this, EntityType);
                                                        expanded = true;
                                                        IsExpanded = true;
                                                        }
                                        };
                }

            }

        /// <summary>
        /// Shows a modal property picker and, on Add, creates the condition control matching the
        /// picked property's type inside this group.
        /// </summary>
        private void CMAddCondition_Click(object sender, RoutedEventArgs e)
            {
            if (ConditionsTree == null)
                {
                ConditionsTree = new TreeView() { HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch, VerticalAlignment = System.Windows.VerticalAlignment.Stretch };
                ReadTypeProperties(ConditionsTree, EntityType);
                } 
            DTODialogWindow dlg = new DTODialogWindow() { Width = 400, Height = 600, Title = "Add filter condition ..." };
            Grid rt = new Grid() { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Margin = new Thickness(3) };
            rt.RowDefinitions.Add(new RowDefinition());
            rt.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(33) });

            DTOButton bok = new DTOButton() { Height = 27, Width = 70, VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment = System.Windows.HorizontalAlignment.Left, Margin = new Thickness(30, 0, 0, 0), Content = "Add" };
            DTOButton bnop = new DTOButton() { Height = 27, Width = 70, VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment = System.Windows.HorizontalAlignment.Right, Margin = new Thickness(0, 0, 30, 0), Content = "Cancel" };

            // The shared tree fills the first row; both buttons share the 33-pixel second row, one
            // left and one right.
            rt.Children.Add(ConditionsTree);
            rt.Children.Add(bok);
            SetRow(bok, 1);
            rt.Children.Add(bnop);
            SetRow(bnop, 1);
            dlg.Content = rt;
            bnop.Click += (s, a) => { dlg.Close(); };
            bok.Click += (s, a) =>
                            {
                            // Add needs a selection; without one the dialog stays open.
                            if (ConditionsTree.SelectedItem == null)
                                {
                                MessageBox.Show("Select column!");
                                return;
                                }
                            dlg.DialogResult = true;
                            dlg.Close();
                            };
            dlg.ShowDialog();
            // Detaching the tree from the closed dialog's grid lets the next dialog's grid take
            // it, as a WPF element can have only one logical parent.
            dlg.Owner = null;
            dlg.Content = null;
            rt.Children.Clear();
            // Cancel or closing the window leaves DialogResult not true, and nothing is added.
            if (dlg.DialogResult != true)
                {
                return;
                }
            Filter_Base cnd = null;
            string sprop = ((PropertyListItem)ConditionsTree.SelectedItem).Prop;
            var pnref = EntityType.GetProperty(sprop);
            string scapt = ((PropertyListItem)ConditionsTree.SelectedItem).Capt;
            string spath = "";
            string spathdesc = "";
            // Inside a folder the property belongs to that folder's EntityType, so the lookup on
            // the root type is replaced.
            object par = ((PropertyListItem)ConditionsTree.SelectedItem).Parent;
            if (par is NavigationPropertyItem)
                pnref = ((NavigationPropertyItem)par).EntityType.GetProperty(sprop);
            // Walks up through the folders, prepending each, e.g. City under folders Customer then
            // Address gives spath "Customer.Address." and spathdesc built the same way from
            // captions with " => " separators.
            while (par is NavigationPropertyItem)
                {
                spath = ((NavigationPropertyItem)par).Prop + "." + spath;
                spathdesc = ((NavigationPropertyItem)par).Capt + " => " + spathdesc;
                par = ((NavigationPropertyItem)par).Parent;
                }

            // Chooses the control by property type, plain and nullable forms alike; it is labelled
            // with the path description plus caption and appended here. A type matching no branch,
            // such as float or an enum, adds nothing.
            if (pnref.PropertyType.Equals(typeof(Boolean)) || pnref.PropertyType.Equals(typeof(Boolean?)))
                {
                Filter_Bool cr = new Filter_Bool(EntityType, sprop) { Path = spath, PathDescription = spathdesc };
                cr.Label.Text = spathdesc + scapt;
                SPConditions.Children.Add(cr);
                cnd = cr;
                }
            else
                if (pnref.PropertyType.Equals(typeof(String)))
                    {
                    Filter_String cr = new Filter_String(EntityType, sprop) { Path = spath, PathDescription = spathdesc };
                    cr.Label.Text = spathdesc + scapt;
                    SPConditions.Children.Add(cr);
                    cnd = cr;
                    }
                else
                    if (pnref.PropertyType.Equals(typeof(Int16)) || pnref.PropertyType.Equals(typeof(Int16?)))
                        {
                        Filter_Integer16 cr = new Filter_Integer16(EntityType, sprop) { Path = spath, PathDescription = spathdesc };
                        cr.Label.Text = spathdesc + scapt;
                        SPConditions.Children.Add(cr);
                        cnd = cr;
                        }
                    else
                        if (pnref.PropertyType.Equals(typeof(Int32)) || pnref.PropertyType.Equals(typeof(Int32?)))
                            {
                            Filter_Integer cr = new Filter_Integer(EntityType, sprop) { Path = spath, PathDescription = spathdesc };
                            cr.Label.Text = spathdesc + scapt;
                            SPConditions.Children.Add(cr);
                            cnd = cr;
                            }
                        else
                            if (pnref.PropertyType.Equals(typeof(Int64)) || pnref.PropertyType.Equals(typeof(Int64?)))
                                {
                                Filter_Integer64 cr = new Filter_Integer64(EntityType, sprop) { Path = spath, PathDescription = spathdesc };
                                cr.Label.Text = spathdesc + scapt;
                                SPConditions.Children.Add(cr);
                                cnd = cr;
                                }
                            else
                                if (pnref.PropertyType.Equals(typeof(Decimal)) || pnref.PropertyType.Equals(typeof(Decimal?)))
                                    {
                                    Filter_Decimal cr = new Filter_Decimal(EntityType, sprop) { Path = spath, PathDescription = spathdesc };
                                    cr.Label.Text = spathdesc + scapt;
                                    SPConditions.Children.Add(cr);
                                    cnd = cr;
                                    }
                                else
                                    if (pnref.PropertyType.Equals(typeof(Double)) || pnref.PropertyType.Equals(typeof(Double?)))
                                        {
                                        Filter_Double cr = new Filter_Double(EntityType, sprop) { Path = spath, PathDescription = spathdesc };
                                        cr.Label.Text = spathdesc + scapt;
                                        SPConditions.Children.Add(cr);
                                        cnd = cr;
                                        }
                                    else
                                        if (pnref.PropertyType.Equals(typeof(DateTime)) || pnref.PropertyType.Equals(typeof(DateTime?)))
                                            {
                                            Filter_Date cr = new Filter_Date(EntityType, sprop) { Path = spath, PathDescription = spathdesc };
                                            cr.Label.Text = spathdesc + scapt;
                                            SPConditions.Children.Add(cr);
                                            cnd = cr;
                                            }
            // Flagged Added so Reject on this group removes it.
            if (cnd != null)
                cnd.Added = true;
            }

        /// <summary>
        /// Folds the visible children left to right, e.g. three conditions under AND give (c1
        /// AndAlso c2) AndAlso c3. Hidden children are left out, and with no visible child the
        /// result is null.
        /// </summary>
        public override Expression GetExpression(Expression parme)
            {
            Expression ppath = null;
            foreach (object o in SPConditions.Children)
                {
                if ((o is Filter_Base) && ((Filter_Base)o).Visibility == Visibility.Visible)
                    {
                    Expression pexp = ((Filter_Base)o).GetExpression(parme);
                    // A nested group with no visible conditions has no expression and adds nothing.
                    if (pexp == null)
                        continue;
                    if (ppath == null)
                        ppath = pexp;
                    else
                    if (LogicalOperation == "AND")
                        ppath = Expression.AndAlso(ppath, pexp);
                    else
                        ppath = Expression.OrElse(ppath, pexp);
                    }
                }
            return ppath;
            }

        /// <summary>
        /// Joins the visible children's texts with the operation word; nested groups add their own
        /// parentheses, and an empty group yields "(  )".
        /// </summary>
        public override string GetConditionDescription()
            {
            string d = "";
            foreach (object o in SPConditions.Children)
                {
                if ((o is Filter_Base) && ((Filter_Base)o).Visibility == Visibility.Visible)
                    {
                    string s = ((Filter_Base)o).GetConditionDescription();
                    if (d == "")
                        d = s;
                    else
                        if (LogicalOperation == "AND")
                            d = d + " AND " + s;
                        else
                            d = d + " OR " + s;
                    }
                }
            return "( " + d + " )";
            }

        /// <summary>
        /// Operation as of the last Accept; starting as AND matches the constructor, so a Reject
        /// before any Accept restores AND.
        /// </summary>
        string _LogOp = "AND";
        /// <summary>
        /// Commits the group: hidden children are removed for good, visible ones accept
        /// recursively, then the operation is snapshotted.
        /// </summary>
        public override void Accept()
            {
            base.Accept();
            // Removals are collected first because Children cannot change while it is being
            // enumerated.
            List<FrameworkElement> rfl = new List<FrameworkElement>();
            foreach (object o in SPConditions.Children)
                {
                if (o is Filter_Base)
                    {
                    Filter_Base fb = (Filter_Base)o;
                    if (fb.Visibility != Visibility.Visible)
                        rfl.Add(fb);
                    else
                        fb.Accept();
                    }
                }
            foreach (var fr in rfl)
                SPConditions.Children.Remove(fr);

            _LogOp = LogicalOperation;
            }


        /// <summary>
        /// Rolls the group back: children flagged Added are removed, the others are made visible
        /// again and reject recursively.
        /// </summary>
        public override void Reject()
            {
            base.Reject();
            List<FrameworkElement> rfl = new List<FrameworkElement>();
            foreach (object o in SPConditions.Children)
                {
                if (o is Filter_Base)
                    {
                    Filter_Base fb = (Filter_Base)o;
                    if (fb.Added)
                        {
                        rfl.Add(fb);
                        }
                    else
                        {
                        if (fb.Visibility != Visibility.Visible)
                            {
                            fb.Visibility = Visibility.Visible;
                            }
                        fb.Reject();
                        }
                    }
                }
            foreach (var fr in rfl)
                SPConditions.Children.Remove(fr);

            // Restores the operation, recolours to match it and raises the change notification so
            // the bound combo shows the restored value.
            LogicalOperation = _LogOp;
            PickOut();
            NotifyPropertyChanged("LogicalOperation");
            }
        }
    }
