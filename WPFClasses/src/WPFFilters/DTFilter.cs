/*
 * Opens a modal dialog that holds a DTFilter_Container, so the user can build a filter over a
 * DataTable. Once the condition is accepted, it becomes a where string, a parameter list, a
 * readable description and an XML snapshot. DTFilter_Control keeps these as two-way dependency
 * properties and pushes each one to its binding source after an edit or a clear. The XML snapshot
 * is what rebuilds the container when none is held. DTFilters.GetFilter runs the same dialog flow
 * without a control and returns its results through ref parameters.
 */
using DTOData;
using DTOSys;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Data;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using System.IO;
using System.Windows.Media;
using WPFClasses;

namespace WPFFilters
{
    #region DTFilter_Control

    /// <summary>
    /// Grid with a filter button, a clear button and a description block. It keeps the filter
    /// container between dialog openings, so the conditions the user built are still there the next
    /// time.
    /// </summary>
    public class DTFilter_Control : WPF_UserControlGrid
    {
        public string SType
        {
            get { return (string)GetValue(STypeProperty); }
            set { SetValue(STypeProperty, value); }
        }

        /// <summary>
        /// Passed with Source to DTFilter_DT each time SetFilter builds the model.
        /// </summary>
        public static readonly DependencyProperty STypeProperty =
            DependencyProperty.Register("SType", typeof(string), typeof(DTFilter_Control),
                new FrameworkPropertyMetadata("",
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public DataTable Source
        {
            get { return (DataTable)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// Table handed to DTFilter_DT. SetSource can replace it before each dialog opens.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(DataTable), typeof(DTFilter_Control),
                new PropertyMetadata(null));

        public string Where
        {
            get { return (string)GetValue(WhereProperty); }
            set { SetValue(WhereProperty, value); }
        }

        /// <summary>
        /// Expression from FRoot.GetExpression. ClearVisibility derives from it: an empty or
        /// whitespace value hides the clear button.
        /// </summary>
        public static readonly DependencyProperty WhereProperty =
            DependencyProperty.Register("Where", typeof(string), typeof(DTFilter_Control),
                new FrameworkPropertyMetadata("",
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string WhereXML
        {
            get { return (string)GetValue(WhereXMLProperty); }
            set { SetValue(WhereXMLProperty, value); }
        }

        /// <summary>
        /// Serialized container. It is read only when SetFilter has to build a new container, which
        /// is how a saved filter comes back.
        /// </summary>
        public static readonly DependencyProperty WhereXMLProperty =
            DependencyProperty.Register("WhereXML", typeof(string), typeof(DTFilter_Control),
                new FrameworkPropertyMetadata("",
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Reused by SetFilter unless it is null or its FRoot is null; in that case it is rebuilt
        /// from WhereXML.
        /// </summary>
        public DTFilter_Container Filter;

        public List<DataAccessParameter> WhereParms
        {
            get { return (List<DataAccessParameter>)GetValue(WhereParmsProperty); }
            set { SetValue(WhereParmsProperty, value); }
        }

        /// <summary>
        /// SetFilter replaces it with a fresh list filled by GetExpression; the clear button sets
        /// it to null.
        /// </summary>
        public static readonly DependencyProperty WhereParmsProperty =
            DependencyProperty.Register("WhereParms", typeof(List<DataAccessParameter>), typeof(DTFilter_Control),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));



        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        /// <summary>
        /// Pushes the new value to the binding source at once and raises PropertyChanged, so bound
        /// targets and outside listeners see changes made in code, not only edits from the UI.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(DTFilter_Control),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (s, a) =>
                    {
                        DTFilter_Control t = (DTFilter_Control)s;
                        BindingExpression be = t.GetBindingExpression(DescriptionProperty);
                        if (be != null)
                            be.UpdateSource();

                        t.NotifyPropertyChanged("Description");
                    }));


        public bool SysLinq
        {
            get { return (bool)GetValue(SysLinqProperty); }
            set { SetValue(SysLinqProperty, value); }
        }

        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }

        public System.Linq.Expressions.ParameterExpression ParmExpr;
        public DTOButton CMFilter = new DTOButton() { Content = "Filter ...", Width = 80 };
        public DTOTextBlock TBDescription = new DTOTextBlock() { Padding = new Thickness(3, 0, 3, 0), HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, TextWrapping = TextWrapping.Wrap, Foreground = new SolidColorBrush(Colors.Blue) };
        public DTOButton CMClear = new DTOButton() { Content = "X", Width = 14, ToolTip = "Clear filter" };

        /// <summary>
        /// The first column sizes to the two buttons and the second takes the remaining width for
        /// the description.
        /// </summary>
        public DTFilter_Control()
        {
            ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition());


            StackPanel _stack = new StackPanel() { Orientation = Orientation.Horizontal };
            _stack.Children.Add(CMFilter);
            _stack.Children.Add(CMClear);
            this.Children.Add(_stack);
            this.Children.Add(TBDescription);
            Grid.SetColumn(TBDescription, 2);

            CMFilter.Click += CMFilter_Click;
            // Source is set to the control itself, so the text follows Description whatever the
            // DataContext is.
            TBDescription.SetBinding(TextBlock.TextProperty, new Binding("Description") { Source = this });

            LinearGradientBrush _backbrush = new LinearGradientBrush();
            _backbrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 255, 200), 0));
            _backbrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 1));

            TBDescription.Background = _backbrush;

            // ClearVisibility is a plain property, so this binding refreshes only when
            // NotifyPropertyChanged("ClearVisibility") is raised after Where changes.
            CMClear.SetBinding(UIElement.VisibilityProperty, new Binding("ClearVisibility") { Source = this });

            // Resets every output. Description goes back to EmptyDescription so the placeholder
            // shows again. Each two-way binding is pushed with UpdateSource, and Where is cleared
            // last so the ClearVisibility notice that follows hides the button.
            CMClear.Click += (s, a) =>
            {
                WhereParms = null;
                Description = EmptyDescription;
                WhereXML = "";
                NotifyPropertyChanged("WhereParms");
                NotifyPropertyChanged("WhereXML");
                NotifyPropertyChanged("Description");
                BindingExpression be = this.GetBindingExpression(WhereParmsProperty);
                if (be != null)
                    be.UpdateSource();
                be = this.GetBindingExpression(WhereXMLProperty);
                if (be != null)
                    be.UpdateSource();
                be = this.GetBindingExpression(DescriptionProperty);
                if (be != null)
                    be.UpdateSource();
                Where = "";
                NotifyPropertyChanged("Where");
                NotifyPropertyChanged("ClearVisibility");
                be = this.GetBindingExpression(WhereProperty);
                if (be != null)
                    be.UpdateSource();
                SetModified(this);
            };
        }

        public Func<bool> CheckChanges
        {
            get { return (Func<bool>)GetValue(CheckChangesProperty); }
            set { SetValue(CheckChangesProperty, value); }
        }

        /// <summary>
        /// Optional check run after Ok in SetFilter. If it returns false, the edits are rejected
        /// and SetFilter returns false, as if the user had cancelled.
        /// </summary>
        public static readonly DependencyProperty CheckChangesProperty =
            DependencyProperty.Register("CheckChanges", typeof(Func<bool>), typeof(DTFilter_Control));


        /// <summary>
        /// Copies the text into CMFilter.Content; a null value becomes an empty string.
        /// </summary>
        public static readonly DependencyProperty ButtonTextProperty =
            DependencyProperty.Register("ButtonText", typeof(string), typeof(DTFilter_Control),
                new FrameworkPropertyMetadata(null, (s, a) => { ((DTFilter_Control)s).CMFilter.Content = (a.NewValue ?? "").ToString(); }));


        /// <summary>
        /// When set, it is called on every filter-button click to supply Source and SType. A null
        /// result stops the click before the dialog opens.
        /// </summary>
        public Func<TableSourceTypeAndStructure> SetSource;

        public virtual void CMFilter_Click(object sender, RoutedEventArgs e)
        {
            if (SetSource != null)
            {
                TableSourceTypeAndStructure _res = SetSource();
                if (_res == null) return;
                Source = _res.Source;
                SType = _res.SourceType;
            }
            SetFilter();
        }

        /// <summary>
        /// Shows the dialog and returns true only when Ok is pressed and CheckChanges, if set,
        /// agrees. All outputs are written only in that case.
        /// </summary>
        public bool SetFilter()
        {
            // Built on every call from the current SType and Source. Its TableName feeds
            // GetExpression even when an existing container is reused.
            DTFilter_DT _statmodel = new DTFilter_DT(SType, Source, "");
            if (Filter == null || Filter.FRoot == null)
            {
                Filter = new DTFilter_Container(_statmodel);
                if (!String.IsNullOrWhiteSpace(WhereXML))
                {
                    XElement _xml = null;
                    // Malformed XML is swallowed, so the new container simply starts empty.
                    try
                    {
                        _xml = XElement.Load(new StringReader(WhereXML));
                    }
                    catch (Exception)
                    { }
                    if (_xml != null)
                        Filter.FromXElement(_xml);
                }
            }
            Window FilterDlg = new Window() { Width = 700, Height = 500, WindowStartupLocation = WindowStartupLocation.CenterScreen, Title = "Filter expression" };
            Grid _panel = new Grid();
            _panel.RowDefinitions.Add(new RowDefinition());
            _panel.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });
            _panel.Children.Add(Filter);
            DTOButton _ok = new DTOButton() { Width = 70, Content = "Ok", IsDefault = true };
            DTOButton _cancel = new DTOButton() { Width = 70, Content = "Cancel", Margin = new Thickness(100, 0, 0, 0), IsCancel = true };
            _ok.Click += (s, a) =>
            {
                // Blocks an empty filter. With spaces removed, a description such as "( )" becomes
                // "()", which means an empty root group; the dialog then stays open.
                if (Filter.FRoot.GetConditionDescription().Replace(" ", "") == "()")
                {
                    MessageBox.Show("Filter condition is empty!");
                    return;
                }
                FilterDlg.DialogResult = true;
                FilterDlg.Close();
            };
            _cancel.Click += (s, a) => { FilterDlg.Close(); };
            StackPanel _panel2 = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            _panel2.Children.Add(_ok);
            _panel2.Children.Add(_cancel);
            _panel.Children.Add(_panel2);
            Grid.SetRow(_panel2, 1);

            FilterDlg.Content = _panel;
            // The dialog gets the hosting window as owner only when GetFormVisual finds one.
            Window _wnd = dtowpf.GetFormVisual(this);
            if (_wnd != null)
                FilterDlg.Owner = _wnd;
            FilterDlg.ShowDialog();
            // Detaching owner and content, then removing Filter from the panel, frees the
            // container from its parent, because a WPF element can have only one parent. The next
            // dialog can then host the same container.
            FilterDlg.Owner = null;
            FilterDlg.Content = null;
            _panel.Children.Remove(Filter);
            // On cancel, closing the window or a failed CheckChanges, Reject is called on the root
            // and the properties keep their previous values.
            if (FilterDlg.DialogResult != true || (CheckChanges != null && !CheckChanges()))
            {
                Filter.FRoot.Reject();
                return false;
            }
            Filter.FRoot.Accept();

            // Order matters: description first, then a new parameter list that GetExpression
            // fills, then the XML snapshot. Each binding is notified and pushed, and Where is set
            // last so ClearVisibility reflects the new expression.
            Description = Filter.FRoot.GetConditionDescription();
            NotifyPropertyChanged("Description");
            WhereParms = new List<DataAccessParameter>();
            String _where;
            _where = Filter.FRoot.GetExpression(_statmodel.TableName, WhereParms);
            WhereXML = Filter.ToXElement().ToString();
            NotifyPropertyChanged("WhereParms");
            NotifyPropertyChanged("WhereXML");
            NotifyPropertyChanged("Description");
            BindingExpression be = this.GetBindingExpression(WhereParmsProperty);
            if (be != null)
                be.UpdateSource();
            be = this.GetBindingExpression(WhereXMLProperty);
            if (be != null)
                be.UpdateSource();
            be = this.GetBindingExpression(DescriptionProperty);
            if (be != null)
                be.UpdateSource();
            Where = _where;
            NotifyPropertyChanged("Where");
            NotifyPropertyChanged("ClearVisibility");
            SetModified(this);
            return true;
        }

        /// <summary>
        /// Empties the container and drops it, so the next SetFilter rebuilds it from WhereXML.
        /// GC.Collect forces a full collection afterwards.
        /// </summary>
        public void Clear()
        {
            if (Filter != null)
            {
                Filter.Clear();
            }
            Filter = null;
            GC.Collect();
        }

        /// <summary>
        /// Derived only from Where. The setter ignores values; it exists only so the property can
        /// be bound.
        /// </summary>
        public Visibility ClearVisibility
        {
            get
            {
                if (String.IsNullOrWhiteSpace(Where))
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
            set { }
        }

        public static readonly DependencyProperty SysLinqProperty =
            DependencyProperty.Register("SysLinq", typeof(bool), typeof(DTFilter_Control),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Placeholder text for Description. Setting it also fills Description when that is blank,
        /// and the clear button restores it.
        /// </summary>
        public string EmptyDescription
        {
            get { return emptydescription; }
            set
            {
                emptydescription = value;
                if (String.IsNullOrWhiteSpace(Description))
                    Description = value;
                NotifyPropertyChanged("Description");
            }
        }
        string emptydescription = "";
    }
    #endregion

    public static class DTFilters
    {
        /// <summary>
        /// Filter is passed by value, so a container created here never reaches the caller and each
        /// such call rebuilds it from WhereXML. Unlike SetFilter, it has no empty-condition check
        /// on Ok, no CheckChanges and no owner window. It rebuilds only when Filter is null,
        /// without checking FRoot.
        /// </summary>
        public static bool GetFilter(DTFilter_Container Filter, string SType, DataTable Source, ref String WhereXML, ref List<DataAccessParameter> WhereParms, ref String Where, ref String Description)
        {
            DTFilter_DT _statmodel = new DTFilter_DT(SType, Source, "");
            if (Filter == null)
            {
                Filter = new DTFilter_Container(_statmodel);
                if (!String.IsNullOrWhiteSpace(WhereXML))
                {
                    XElement _xml = null;
                    try
                    {
                        _xml = XElement.Load(new StringReader(WhereXML));
                    }
                    catch (Exception)
                    { }
                    if (_xml != null)
                        Filter.FromXElement(_xml);
                }
            }


            DTODialogWindow FilterDlg = new DTODialogWindow() { Width = 700, Height = 500, Title="Filter expression" };
            Grid _panel = new Grid();
            _panel.RowDefinitions.Add(new RowDefinition());
            _panel.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });
            _panel.Children.Add(Filter);
            DTOButton _ok = new DTOButton() { Width = 70, Content = "Ok", IsDefault=true };
            DTOButton _cancel = new DTOButton() { Width = 70, Content = "Cancel", Margin = new Thickness (100,0,0,0)  , IsCancel=true };
            // Ok closes the dialog without checking for an empty condition.
            _ok.Click += (s, a) => { FilterDlg.DialogResult = true; FilterDlg.Close(); };
            _cancel.Click += (s, a) => { FilterDlg.Close(); };
            StackPanel _panel2 = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment= HorizontalAlignment.Center };
            _panel2.Children.Add(_ok);
            _panel2.Children.Add(_cancel);
            _panel.Children.Add(_panel2);
            Grid.SetRow(_panel2,1);

            FilterDlg.Content = _panel;
            FilterDlg.ShowDialog();
            // Frees the container from the dialog's panel so it can be hosted again.
            FilterDlg.Owner = null;
            FilterDlg.Content = null;
            _panel.Children.Remove(Filter);
            // The ref outputs are written only on Ok; otherwise they keep the caller's values.
            if (FilterDlg.DialogResult != true)
            {
                Filter.FRoot.Reject();
                return false;
            }
            Filter.FRoot.Accept();

            // Same order as in SetFilter: description, a new parameter list filled by
            // GetExpression, the where string, then the XML snapshot.
            Description = Filter.FRoot.GetConditionDescription();
            WhereParms = new List<DataAccessParameter>();
            Where = Filter.FRoot.GetExpression(_statmodel.TableName, WhereParms);
            WhereXML = Filter.ToXElement().ToString();

            return true;
        }
    }
}
