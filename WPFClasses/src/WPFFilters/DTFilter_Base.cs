/*
 * Base panel for one filter condition or bracket group, with a horizontal row of editing controls
 * and a right-aligned Delete button both in the first 30-pixel row, and a second row left free for
 * derived panels. The virtual members supply empty defaults: no expression, an empty description,
 * no XML, and Accept/Reject that only clear Added. Derived types override them to build query text
 * with parameters, describe themselves, and take part in committing or rolling back edits.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using WPFClasses;
using System.Windows.Media;
using DTOData;
using DTOSys;

namespace WPFFilters
{
    public class DTFilter_Base : Grid, INotifyPropertyChanged
    {
        public DTFilter_DT DT;

        public StackPanel SPControls = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(2) };
        public DTOButton CMDelete = new DTOButton() { HorizontalAlignment = HorizontalAlignment.Right, Content = "Delete", Width = 45, Height = 22, ToolTip = "Delete single condition or brackets" };

        public bool Added;

        public string Path = "";

        public string PathDescription = "";

        public DTFilter_Base(DTFilter_DT etp)
        {
            DT = etp;
            // Makes the panel its own binding source, so bindings in derived layouts resolve
            // against the node's members.
            DataContext = this;

            Margin = new Thickness(7);

            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });
            RowDefinitions.Add(new RowDefinition());

            Children.Add(SPControls);
            // Added to row 0 without a row setting, so it shares that row with SPControls and is
            // kept at the right edge by its alignment.
            Children.Add(CMDelete);
            CMDelete.Click += CMDelete_Click;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            MinWidth = 400;
        }

        /// <summary>
        /// The node is only collapsed and stays in the visual tree; it is hidden, not removed.
        /// </summary>
        public virtual void CMDelete_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Delete ?", "Confirm!", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;
            Visibility = Visibility.Collapsed;
        }

        public virtual string GetExpression(string alias, List<DataAccessParameter> parms)
        {
            return null;
        }

        public virtual string GetConditionDescription()
        {
            return "";
        }

        /// <summary>
        /// Overrides that skip the base call leave Added unchanged.
        /// </summary>
        public virtual void Accept()
        {
            Added = false;
        }

        /// <summary>
        /// Clears Added in the same way as Accept.
        /// </summary>
        public virtual void Reject()
        {
            Added = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public virtual System.Xml.Linq.XElement ToXElement()
        {
            return null;
        }

        public virtual void FromXElement(System.Xml.Linq.XElement xel)
        {

        }
    }
}
