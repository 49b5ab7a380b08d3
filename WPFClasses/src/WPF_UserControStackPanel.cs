/*
 * Provides a StackPanel base that tracks user edits and shows a bound sub-view. SetModified flags
 * the panel, raises Changed and PropertyChanged, then hands the same source to the container
 * returned by dtowpf.GetParentOfType, so edits climb the tree. Setting DataView binds the
 * DataContext of the inner DataViewContainer grid to that path. Each resulting context change
 * calls DataViewContextChanged, which runs the DisplayControls hook that subclasses override to
 * build their controls.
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
    public class WPF_UserControStackPanel : StackPanel, IModifiableContainer, INotifyPropertyChanged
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

            // Changed listeners run first, before bound properties refresh and before any ancestor
            // is told.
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

        public static readonly DependencyProperty DataViewProperty =
            DependencyProperty.Register(name: "DataView", propertyType: typeof(string), ownerType: typeof(WPF_UserControStackPanel),
                typeMetadata: new FrameworkPropertyMetadata(
                    defaultValue: "", propertyChangedCallback: new PropertyChangedCallback(
                        delegate(DependencyObject s,
                            DependencyPropertyChangedEventArgs args)
                        {
                            WPF_UserControStackPanel c = (WPF_UserControStackPanel)s;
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
        
        public virtual void BindToView(string VName)
        {
            // The path resolves against the data context the container inherits from this panel,
            // so DataView "Customer" shows DataContext.Customer.
            DataViewContainer.SetBinding(Grid.DataContextProperty,
                   new Binding(VName));
        }
        public virtual void DataViewContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DisplayControls();
            //~whereever you want!
        }

        public virtual void DisplayControls()
        {
            //add your controls here!
        }

        public Grid DataViewContainer = new Grid();
        public WPF_UserControStackPanel()
        {
            //this is where controls inside the data view get added
            Children.Add(DataViewContainer);
            // Any change of the container's context, inherited or bound, reaches DisplayControls
            // through this handler.
            DataViewContainer.DataContextChanged += DataViewContextChanged;
        }
        
    }
}
