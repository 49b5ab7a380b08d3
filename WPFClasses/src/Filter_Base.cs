/*
 * A WPF Grid that lays out a horizontal row of controls and a Delete button, and holds the entity
 * type a filter condition applies to. GetExpression and GetConditionDescription are virtual and
 * return null and an empty string here, for derived classes to replace. Accept and Reject both
 * just clear Added.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Linq.Expressions;

namespace WPFClasses
{
    public class Filter_Base : Grid, INotifyPropertyChanged
    {
        public Type EntityType;
        public bool Added;
        public StackPanel SPControls = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(2) };
        public DTOButton CMDelete = new DTOButton() { HorizontalAlignment = HorizontalAlignment.Right, Content = "Delete", Width = 45, Height = 22, ToolTip = "Delete single condition or brackets" };
        public string Path = "";
        public string PathDescription = "";

        public Filter_Base(Type etp)
        {
            this.EntityType = etp;
            // The grid is its own binding source, so bindings inside it resolve to its properties,
            // refreshed through NotifyPropertyChanged.
            this.DataContext = this;
            this.Margin = new Thickness(7);
            this.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });
            this.RowDefinitions.Add(new RowDefinition());
            // Neither child gets a row set, so both sit in the 30-pixel first row, with the button
            // right-aligned over the panel.
            this.Children.Add(SPControls);
            this.Children.Add(CMDelete);
            CMDelete.Click += CMDelete_Click;
            this.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            MinWidth = 400;
        }

        public virtual void CMDelete_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Delete ?", "Confirm!", MessageBoxButton.YesNo) != MessageBoxResult.Yes) return;
            // Only collapses the grid; it stays in its parent's children.
            this.Visibility = Visibility.Collapsed;
        }
        public virtual System.Linq.Expressions.Expression GetExpression(System.Linq.Expressions.Expression parme)
        {
            return null;
        }
        public virtual string GetConditionDescription()
        {
            return "";
        }

        public virtual void Accept()
        {
            this.Added = false;
        }

        public virtual void Reject()
        {
            this.Added = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
