/*
 * A condition with one editable combo box, 220 wide, placed directly in the condition's own
 * Children at grid row 1 instead of in SPCondition.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace WPFClasses
{
    public class Filter_Lookups : Filter_Condition
    {
        public DTOComboBox Control = new DTOComboBox() { Margin = new Thickness(20, 0, 0, 0), Width = 220, IsEditable = true };

        public Filter_Lookups(Type etp, string prop)
            : base(etp, prop)
        {
            this.Children.Add(Control);
            Control.SetValue(Grid.RowProperty, 1);
        }
    }

}
