/*
 * Provides a grid control that opens a modal dialog for editing a filter and publishes the
 * accepted result as a LINQ expression tree plus a readable description. SetFilter creates a
 * Filter_Container from Source the first time it runs and hosts it in a new dialog window. After
 * the dialog closes, the root condition is either rejected, or accepted and turned into EWhere
 * over a fresh parameter. EWhere, Description and the description text are set by SetFilter and
 * emptied by the clear button; each change raises PropertyChanged so ClearVisibility, which
 * depends only on EWhere, is re-read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DTOData;
using System.Linq.Expressions;
using System.Windows.Media;
using DTOSys;

namespace WPFClasses
{
    public class Filter_Control : Grid, INotifyPropertyChanged
    {
        /// <summary>
        /// Created by SetFilter on first use and kept afterwards, so conditions entered earlier are
        /// still there when the dialog is reopened.
        /// </summary>
        public Filter_Container Filter;

        /// <summary>
        /// The entity type the filter is built for; SetFilter needs it both to create the container
        /// and to type the "w" parameter.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Type), typeof(Filter_Control));
        public Type Source
        {
            get { return (Type)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// Replaced on every accept; anyone compiling EWhere into a lambda must use this same
        /// instance, because expression trees match parameters by reference.
        /// </summary>
        public ParameterExpression ParmExpr;
        public static readonly DependencyProperty EWhereProperty =
        DependencyProperty.Register(
        "EWhere",
        typeof(System.Linq.Expressions.Expression),
        typeof(Filter_Control),
        new FrameworkPropertyMetadata() { BindsTwoWayByDefault = true });

        public System.Linq.Expressions.Expression EWhere
        {
            get { return (System.Linq.Expressions.Expression)GetValue(EWhereProperty); }
            set { SetValue(EWhereProperty, value); }
        }

        public static readonly DependencyProperty DescriptionProperty =
        DependencyProperty.Register(
        "Description",
        typeof(string),
        typeof(Filter_Control),
        new FrameworkPropertyMetadata() { BindsTwoWayByDefault = true });

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public static readonly DependencyProperty SysLinqProperty =
        DependencyProperty.Register(
        "SysLinq",
        typeof(bool),
        typeof(Filter_Control),
        new FrameworkPropertyMetadata(false) { BindsTwoWayByDefault = true });

        public bool SysLinq
        {
            get { return (bool)GetValue(SysLinqProperty); }
            set { SetValue(SysLinqProperty, value); }
        }


        public static readonly DependencyProperty ButtonTextProperty =
        DependencyProperty.Register(
        "ButtonText",
        typeof(string),
        typeof(Filter_Control),
        new FrameworkPropertyMetadata
        {
            PropertyChangedCallback = (s, a) => { ((Filter_Control)s).CMFilter.Content = a.NewValue.ToString(); }
        });


        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }

        public DTOButton CMFilter = new DTOButton() { Content = "Filter ...", Width = 80 };
        public TextBlock TBDescription = new TextBlock() { Padding = new Thickness(3, 0, 3, 0), HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, TextWrapping = TextWrapping.Wrap, Foreground = new SolidColorBrush(Colors.Blue) };


        /// <summary>
        /// Optional veto checked after the user presses Ok; when it returns false, the edits are
        /// rejected just as they are on Cancel.
        /// </summary>
        public static readonly DependencyProperty CheckChangesProperty =
        DependencyProperty.Register(
        "CheckChanges",
        typeof(Func<bool>),
        typeof(Filter_Control));


        public Func<bool> CheckChanges
        {
            get { return (Func<bool>)GetValue(CheckChangesProperty); }
            set { SetValue(CheckChangesProperty, value); }
        }

        /// <summary>
        /// Derived only from EWhere and reached through a binding on CMClear; the setter ignores
        /// assigned values, so a PropertyChanged raise is the only way to refresh the button.
        /// </summary>
        public Visibility ClearVisibility
        {
            get
            {
                if (EWhere != null)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
            set { }
        }

        public DTOButton CMClear = new DTOButton() { Content = "X", Width = 14, ToolTip = "Clear filter" };

        public Filter_Control()
        {
            ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition());

            StackPanel sp = new StackPanel() { Orientation = Orientation.Horizontal };
            sp.Children.Add(CMFilter);
            sp.Children.Add(CMClear);
            Children.Add(sp);
            Children.Add(TBDescription);
            // Only two columns exist, and Grid puts an out-of-range column index into its last
            // column, so the text block ends up in the star-sized second column.
            SetColumn(TBDescription, 2);
            CMFilter.Click += CMFilter_Click;
            LinearGradientBrush brush = new LinearGradientBrush();
            // The description background blends from pale yellow (R 255, G 255, B 200) to white.
            brush.GradientStops.Add(new GradientStop(Color.FromArgb(Convert.ToByte(255), Convert.ToByte(255), Convert.ToByte(255), Convert.ToByte(200)), 0.0));
            brush.GradientStops.Add(new GradientStop(Color.FromArgb(Convert.ToByte(255), Convert.ToByte(255), Convert.ToByte(255), Convert.ToByte(255)), 1));

            TBDescription.Background = brush;
            CMClear.SetBinding(Button.VisibilityProperty, new Binding("ClearVisibility") { Source = this });
            // Clearing undoes what an accept sets; the filter tree is kept.
            CMClear.Click += (s, a) =>
            {
                EWhere = null;
                Description = "";
                TBDescription.Text = "";
                NotifyPropertyChanged("EWhere");
                NotifyPropertyChanged("Description");
                NotifyPropertyChanged("ClearVisibility");
            };
        }

        public virtual void CMFilter_Click(object sender, RoutedEventArgs e)
        {
            SetFilter();
        }

        /// <summary>
        /// Returns true only when the user confirms a non-empty condition and CheckChanges, if set,
        /// agrees; every other outcome rolls the tree back with Reject and leaves EWhere untouched.
        /// </summary>
        public bool SetFilter()
        {
            if (Filter == null)
                Filter = new Filter_Container(Source);
            Window FilterDlg = new Window() { Width = 700, Height = 500, WindowStartupLocation = WindowStartupLocation.CenterScreen, Title = "Filter expression" };
            Grid g = new Grid();
            g.RowDefinitions.Add(new RowDefinition());
            g.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });
            g.Children.Add(Filter);
            DTOButton OK = new DTOButton() { Width = 70, Content = "Ok" };
            DTOButton Cancel = new DTOButton() { Width = 70, Content = "Cancel", Margin = new Thickness(100, 0, 0, 0) };
            OK.Click += (s, a) =>
            {
                // An empty root describes itself as "()" once spaces are stripped, so "( )" also
                // counts as empty; the dialog stays open in that case.
                if (Filter.FRoot.GetConditionDescription().Replace(" ", "") == "()")
                {
                    MessageBox.Show("Filter condition is empty!");
                    return;
                }
                FilterDlg.DialogResult = true;
                FilterDlg.Close();
                return;
            };
            // Closing without setting DialogResult leaves it null, and the check after ShowDialog
            // treats null as a rejection.
            Cancel.Click += (s, a) =>
            {
                FilterDlg.Close();
                return;
            };
            StackPanel sp = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            sp.Children.Add(OK);
            sp.Children.Add(Cancel);
            g.Children.Add(sp);
            Grid.SetRow(sp, 1);
            FilterDlg.Content = g;
            Window fv = dtowpf.GetFormVisual(this);
            if (fv != null)
                FilterDlg.Owner = fv;
            FilterDlg.ShowDialog();
            // Detaching the container from this dialog's grid lets the same Filter_Container be
            // placed in the next dialog, since a WPF element can have only one parent.
            FilterDlg.Owner = null;
            FilterDlg.Content = null;
            g.Children.Remove(Filter);
            if (FilterDlg.DialogResult != true || (CheckChanges != null && CheckChanges() == false))
            {
                Filter.FRoot.Reject();
                return false;
            }
            Filter.FRoot.Accept();
            TBDescription.Text = Filter.FRoot.GetConditionDescription();
            Description = TBDescription.Text;
            // Example: with Source set to some entity type T, EWhere becomes a condition over a
            // parameter named "w" of type T.
            ParmExpr = System.Linq.Expressions.Expression.Parameter(Source, "w");
            EWhere = Filter.FRoot.GetExpression(ParmExpr);
            // EWhere and Description are dependency properties, but these raises are still needed
            // for listeners on PropertyChanged and for the ClearVisibility binding.
            NotifyPropertyChanged("EWhere");
            NotifyPropertyChanged("Description");
            NotifyPropertyChanged("ClearVisibility");
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
