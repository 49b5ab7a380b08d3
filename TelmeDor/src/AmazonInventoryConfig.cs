/*
 * A two-column grid for editing the table or file name of an AmazonInventoryConfigEntity: a label
 * in a fixed first column and a text box filling the rest. Bind makes the entity the DataContext
 * and binds the text box to its TableFile property. DisplayControls reads that DataContext and
 * relabels the field by the entity's ERPSource type. The label keeps its generic caption until an
 * entity with an ERPSource has been bound.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

using WPFClasses;

using PribeLio;

namespace TelmeDor
{
    public class AmazonInventoryConfig : WPF_UserControlGrid
    {
        #region GUI
        public DTOLabel lbTableFile = new DTOLabel { Content = "Table or file name" };
        public DTOTextBox txTableFile = new DTOTextBox { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Center };
        #endregion

        #region Constroctors

        public AmazonInventoryConfig()
        {
            // The label column is fixed at 155 pixels and the second column takes the remaining
            // width, so the stretched text box grows with the control.
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(155) });
            ColumnDefinitions.Add(new ColumnDefinition());
            Children.Add(lbTableFile);
            Children.Add(txTableFile);
            Grid.SetColumn(txTableFile, 1);
        }

        #endregion Constructors

        #region methods

        public void Bind(AmazonInventoryConfigEntity Ent)
        {
            DataContext = Ent;
            // The path is resolved against the DataContext set just above, and TextBox.Text binds
            // two-way by default, so edits are written back to TableFile.
            txTableFile.SetBinding(TextBox.TextProperty, new Binding("TableFile"));

        }
        #endregion methods

        #region base overides
        public override void DisplayControls()
        {
            base.DisplayControls();
            if (DataContext is AmazonInventoryConfigEntity && ((AmazonInventoryConfigEntity)DataContext).ERPSource != null)
            {
                // Trimming and lower-casing make values such as " Flat " or "FLAT" both match the
                // "flat" case.
                string SourceType = ((AmazonInventoryConfigEntity)DataContext).ERPSource.SourceType.Trim().ToLower();
                switch(SourceType)
                {
                    case "flat":
                        lbTableFile.Content = "File name";
                        break;
                    // Every other source type, including an empty one, is treated as a table.
                    default:
                        lbTableFile.Content = "Table name";
                        break;
                }
            }
            else
                lbTableFile.Content = "Table or file name";

        }
        #endregion
    }
}
