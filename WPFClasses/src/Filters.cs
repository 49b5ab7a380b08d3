/*
 * Shows a modal dialog with a filter container above an Ok/Cancel button row. On Ok it returns the
 * root condition's description and expression through the ref parameters. The container is
 * detached from the dialog after it closes. Its root is then told to Reject or Accept the edits,
 * depending on the dialog result.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using WPFClasses;

namespace WPFClasses {
    public static class Filters {
        public static bool GetFilter(Filter_Container Filter, Type Source, System.Linq.Expressions.Expression parme, ref System.Linq.Expressions.Expression Where, ref string Description) {

            // Without a container, one is built from Source for this call only.
            if (Filter == null)
                Filter = new Filter_Container(Source);

            DTODialogWindow FilterDlg = new DTODialogWindow {
                Width = 700, Height = 500, WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Title = "Filter expression"
            };


            Grid FilterVP = new Grid();
            FilterVP.RowDefinitions.Add(new RowDefinition());
            FilterVP.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });
            FilterVP.Children.Add(Filter);


            DTOButton OkBut = new DTOButton() { Width = 70, Content = "Ok" };
            DTOButton CancelBut = new DTOButton() { Width = 70, Content = "Cancel", Margin = new Thickness(100, 0, 0, 0) };

            OkBut.Click += (s, a) => {
                // Ok keeps the dialog open when the description, with spaces removed, is just
                // "()", an empty group.
                if (Filter.FRoot.GetConditionDescription().Replace(" ", "") == "()") {
                    MessageBox.Show("Filter condition is empty!");
                    return;
                }
                FilterDlg.DialogResult = true;
                FilterDlg.Close();
            };
            CancelBut.Click += (s, a) => { FilterDlg.Close(); };

            StackPanel Buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
            Buttons.Children.Add(OkBut);
            Buttons.Children.Add(CancelBut);

            FilterVP.Children.Add(Buttons);
            Grid.SetRow(Buttons, 1);

            FilterDlg.Content = FilterVP;

            FilterDlg.ShowDialog();
            // Detaching the container lets the same element be hosted again in a later dialog,
            // since a WPF element can have only one parent.
            FilterDlg.Owner = null;
            FilterDlg.Content = null;
            FilterVP.Children.Remove(Filter);

            // Cancel or closing the window leaves DialogResult not true. Where and Description are
            // then left untouched.
            if (FilterDlg.DialogResult != true) {
                Filter.FRoot.Reject();
                return false;
            }
            Filter.FRoot.Accept();

            Description = Filter.FRoot.GetConditionDescription();
            Where = Filter.FRoot.GetExpression(parme);

            return true;
        }

    }
}
