/*
 * Provides a Grid base that tracks user edits, sizes its own rows and columns from compact
 * strings, and shows a bound sub-view. SetModified flags the grid, raises Changed and
 * PropertyChanged, then forwards the original source to the container returned by
 * dtowpf.GetParentOfType, so edits climb the tree. ColumnWidth and RowHeight are parsed in their
 * change callbacks into the existing ColumnDefinitions and RowDefinitions. They never add
 * definitions, so those must be declared first. Setting DataView binds the inner
 * DataViewContainer's DataContext, and each context change calls the DisplayControls hook that
 * subclasses override.
 */
using DTOSys;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WPFClasses
{
    public class WPF_UserControlGrid : Grid, IModifiableContainer, INotifyPropertyChanged
    {
        /// <summary>
        /// Becomes true only through SetModified and is never reset here; a direct assignment
        /// raises no PropertyChanged.
        /// </summary>
        public bool HasChanges { get; set; }
        public DateTime WasChanged { get; set; }

        public delegate void ChangedHandler(object sender);
        //this is called when the user has interacted with a property
        public virtual void SetModified(object source)
        {
            HasChanges = true;
            WasChanged = System.DateTime.Now;

            // Changed listeners run before bound properties refresh and before any ancestor is
            // told.
            RaiseChanged();
            //if other classes are bound
            NotifyPropertyChanged("HasChanges");
            NotifyPropertyChanged("WasChanged");
            
            //tell your parent you've changed
            FrameworkElement fe = dtowpf.GetParentOfType(this, typeof(IModifiableContainer));
            // Passing source rather than this lets every ancestor see the element the user
            // actually edited.
            if (fe != null)
                ((IModifiableContainer)fe).SetModified(source);
            
        }
        public event ChangedHandler Changed;

        protected virtual void RaiseChanged()
        {
            if (Changed != null)
                Changed(this);
        }
        /// <summary>
        //////NOTIFY PROPERTY CHANGED
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        //notify event
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region DEPENDENCY STUFF ///////////////////////
        // This is the generic Columan change property //

        public static readonly DependencyProperty ColumnWidthProperty =
            DependencyProperty.Register(name: "ColumnWidth", propertyType: typeof(string), ownerType: typeof(WPF_UserControlGrid),
                typeMetadata: new FrameworkPropertyMetadata(
                    null, new PropertyChangedCallback(
                        delegate(DependencyObject d,
                            DependencyPropertyChangedEventArgs e)
                        {
                            //auto Control Cast To ***YOUR CLASS***
                            WPF_UserControlGrid c = (WPF_UserControlGrid)d;
                        
                            //CONVERT VALUE
                            string[] p = (e.NewValue ?? "").ToString().Split(';');
                            
                            //FOR EACH PAIR
                            foreach (string ss in p)
                            {
                                //get pair of cells
                                string[] ss1 = ss.Split(',');
     
                                // Entries with no comma are skipped, including the empty one left
                                // by a trailing ';' or by a null value.
                                if (ss1.Length > 1)
                                {
                                    //WALK COLUMN DEFINITIONS
                                    int cw;
                                    // A non-numeric index, or one past the last declared column,
                                    // drops the entry; for example "5,100" on a three-column grid
                                    // changes nothing.
                                    if (Int32.TryParse(ss1[0], out cw)
                                        && cw < c.ColumnDefinitions.Count)
                                    {
                                        double wdouble = 1;
                                        // The '*' is stripped before parsing, and only its
                                        // presence decides the unit, so "0,2*;1,100" makes column
                                        // 0 two star units and column 1 100 pixels. A bare "*"
                                        // leaves an empty string that fails to parse, so that
                                        // entry is skipped rather than read as 1*.
                                        if (double.TryParse(
                                            ss1[1].Replace("*", ""), out wdouble))
                                        {
                                            //ok was digit try the value
                                            if (ss1[1].IndexOf('*') >= 0)
                                                c.ColumnDefinitions[cw].Width = new GridLength(wdouble, GridUnitType.Star);
                                            else
                                                c.ColumnDefinitions[cw].Width = new GridLength(wdouble);
                                        }
                                    }
                                }
                            }
                        })));

        //Programmatic Control AND Code Behind version
        public string ColumnWidth
        {
            // Returns the last string set, not the current widths, so a change made through
            // SetColumnWidth does not show up here.
            get { return (string)GetValue(ColumnWidthProperty); }
            set { SetValue(ColumnWidthProperty, value); }
        }
        /// <summary>
        /// Code-behind alternative that takes a ready GridLength; indexes at or beyond the column
        /// count are ignored.
        /// </summary>
        public virtual void SetColumnWidth(int c, GridLength w)
        {
            if (c >= ColumnDefinitions.Count)
                return;
            ColumnDefinitions[c].Width = w;
        }
        // This is the generic row change property //
        public static readonly DependencyProperty RowHeightProperty =
            DependencyProperty.Register(name: "RowHeight", propertyType: typeof(string), ownerType: typeof(WPF_UserControlGrid),
                typeMetadata: new FrameworkPropertyMetadata(
                    null, new PropertyChangedCallback(
                        delegate(DependencyObject d,
                            DependencyPropertyChangedEventArgs e)
                        {
                            //auto Control Cast To ***YOUR CLASS***
                            WPF_UserControlGrid c = (WPF_UserControlGrid)d;
                        
                            //CONVERT VALUE
                            string[] p = (e.NewValue ?? "").ToString().Split(';');
                            
                            //FOR EACH PAIR
                            foreach (string ss in p)
                            {
                                //get pair of cells
                                string[] ss1 = ss.Split(',');
     
                                // Uses the same format as ColumnWidth, "index,size" pairs
                                // separated by ';', applied to RowDefinitions heights.
                                if (ss1.Length > 1)
                                {
                                    // WALK ROW DEFINITIONS
                                    int cw;
                                    // A non-numeric row index, or one at or beyond the row count,
                                    // drops the entry.
                                    if (Int32.TryParse(ss1[0], out cw)
                                        && cw < c.RowDefinitions.Count)
                                    {
                                        double wdouble = 1;
                                        // For example, "1,3*" makes row 1 three star units and
                                        // "1,40" makes it 40 pixels.
                                        if (double.TryParse(
                                            ss1[1].Replace("*", ""), out wdouble))
                                        {
                                            //ok was digit try the value
                                            if (ss1[1].IndexOf('*') >= 0)
                                                c.RowDefinitions[cw].Height = new GridLength(wdouble, GridUnitType.Star);
                                            else
                                                c.RowDefinitions[cw].Height = new GridLength(wdouble);
                                        }
                                    }
                                }
                            }
                        })));

        //Programmatic Control AND Code Behind version
        public string RowHeight
        {
            get { return (string)GetValue(RowHeightProperty); }
            set { SetValue(RowHeightProperty, value); }
        }

        /// <summary>
        /// Like SetColumnWidth, silently ignores row indexes at or beyond the row count.
        /// </summary>
        public virtual void SetRowHeighth(int r, GridLength h)
        {
            if (r >= RowDefinitions.Count)
                return;
            RowDefinitions[r].Height = h;

        }
        
        public static readonly DependencyProperty DataViewProperty =
            DependencyProperty.Register(name: "DataView", propertyType: typeof(string), ownerType: typeof(WPF_UserControlGrid),
                typeMetadata: new FrameworkPropertyMetadata(
                    defaultValue: "", propertyChangedCallback: new PropertyChangedCallback(
                        delegate(DependencyObject s,
                            DependencyPropertyChangedEventArgs args)
                        {
                            WPF_UserControlGrid c = (WPF_UserControlGrid)s;
                            // Runs only when the value changes, so the default empty string binds
                            // nothing until DataView is set.
                            if (args.NewValue != null && args.NewValue is string)
                            {
                                // The virtual BindToView runs first, so an override takes effect,
                                // and then the container's DataContext is bound to the same path
                                // here anyway.
                                c.BindToView(args.NewValue.ToString());
                                //If left unbound,
                                //this UserControl uses the surrounding grids context for display
                                c.DataViewContainer.SetBinding(
                                    dp: Grid.DataContextProperty, binding:
                                    new Binding(args.NewValue.ToString()));
                            }
                        })));
        

        public string DataView
        {
            get { return (string)GetValue(DataViewProperty); }
            set { SetValue(DataViewProperty, value); }
        }
        //The nested grid that holds our data view. You can add anything to it
        public Grid DataViewContainer = new Grid();
        
        /// <summary>
        /// DataViewContainer is created by its field initializer before this body runs. It gets no
        /// Grid.Row or Grid.Column, so it sits in the first cell.
        /// </summary>
        public WPF_UserControlGrid()
        {
            //this is where controls inside the data view get added
            Children.Add(DataViewContainer);
            // Any change of the container's context, inherited or bound, reaches DisplayControls
            // through this handler.
            DataViewContainer.DataContextChanged += DataViewContextChanged;
        }
        public virtual void BindToView(string VName)
        {
            // The path resolves against the data context the container inherits from this grid, so
            // DataView "Order" shows DataContext.Order.
            DataViewContainer.SetBinding(Grid.DataContextProperty,
                   new Binding(VName));
        }
        public virtual void DataViewContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DisplayControls();
            //~whereever you want!
        }

        /// <summary>
        /// Empty here, so nothing is displayed on a context change unless a subclass overrides it.
        /// </summary>
        public virtual void DisplayControls()
        {
            //add your controls here!
        }
        #endregion
    }
}
