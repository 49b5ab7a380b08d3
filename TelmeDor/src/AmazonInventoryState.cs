/*
 * A single row of three fixed-width columns (133, 100 and 70 pixels) holding an inventory-date
 * caption, a green date label and an Update button. Bind only assigns the entity as DataContext
 * and sets no bindings or handlers, so this class fills in neither the date text nor the button's
 * action.
 */
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using WPFClasses;
using PribeLio;

namespace TelmeDor
{
    public class AmazonInventoryState : Grid
    {
        #region GUI
        public DTOLabel lbInventoryDate = new DTOLabel { Content = "Inventory data on" };
        public DTOLabel txInventoryDate = new DTOLabel { Foreground = new SolidColorBrush(Colors.Green) };
        public DTOButton cmUpdateInventory = new DTOButton { Content = "Update", ToolTip = "Update inventory from Amazon", HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
        #endregion

        #region constructors
        public AmazonInventoryState()
        {
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(133) });
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100) });
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(70) });

            // With no SetColumn call, the caption stays in the default column 0.
            Children.Add(lbInventoryDate);

            Children.Add(txInventoryDate);
            SetColumn(txInventoryDate, 1);

            Children.Add(cmUpdateInventory);
            SetColumn(cmUpdateInventory, 2);

        }
        #endregion contstructors

        #region methods
        public void Bind(AmazonInventoryConfigEntity Ent)
        {
            // Child controls inherit this DataContext, so any bindings later placed on them
            // resolve against the entity.
            DataContext = Ent;


        }
        #endregion methods
    }
}
