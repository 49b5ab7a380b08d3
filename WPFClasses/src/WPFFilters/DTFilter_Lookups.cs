/*
 * Puts an editable lookup combo box into a filter condition; this type adds no SQL expression of
 * its own.
 */
using WPFClasses;
using DTOSys;
using System.Windows;
using System.Windows.Controls;

namespace WPFFilters
{
    public class DTFilter_Lookups : DTFilter_Condition
    {
        public DTOComboBox Control = new DTOComboBox() { Margin = new Thickness(20, 0, 0, 0), Width = 220, IsEditable = true };

        public DTFilter_Lookups(DTFilter_DT etp, string prop) : base(etp, prop)
        {
            this.Children.Add(Control);
            // The combo box goes into the second grid row.
            Grid.SetRow(Control, 1);
        }
    }
}
