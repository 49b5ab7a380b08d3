/*
 * Shows a caption, a read-only folder path box and a button that opens a file dialog used to
 * choose a folder. The chosen folder is written into the text box, pushed to whatever its text
 * binding points at, and reported through SetModified. Caption and CaptWidth set the label text
 * and the width of the first column through bindings to this control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WPFClasses
{
    public class WPF_GetDir : WPF_UserControlGrid
    {
        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Caption.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(WPF_GetDir), new PropertyMetadata("Folder"));

        /// <summary>
        /// Width of the caption column; through the constructor's binding, its default of 50 pixels
        /// takes over from the fixed width set on the column.
        /// </summary>
        public GridLength CaptWidth
        {
            get { return (GridLength)GetValue(CaptWidthProperty); }
            set { SetValue(CaptWidthProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CaptWidth.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CaptWidthProperty =
            DependencyProperty.Register("CaptWidth", typeof(GridLength), typeof(WPF_GetDir), new PropertyMetadata(new GridLength(50)));

        public DTOTextBlock lbFolder = new DTOTextBlock() { Text = "Folder" , TextWrapping = TextWrapping.Wrap };
        /// <summary>
        /// Read-only, so the path changes only through the select button or through its binding
        /// source.
        /// </summary>
        public DTOTextBox txFolder = new DTOTextBox() { IsReadOnly = true, HorizontalAlignment= System.Windows.HorizontalAlignment.Stretch, TextWrapping=TextWrapping.Wrap, VerticalAlignment =System.Windows.VerticalAlignment.Stretch, VerticalContentAlignment= System.Windows.VerticalAlignment.Top };

        public DTOButton CMSelect = new DTOButton() { Width = 23 , Content="...", VerticalAlignment= System.Windows.VerticalAlignment.Stretch };

        public WPF_GetDir() : base()
        {
            ColumnDefinitions.Add(new ColumnDefinition() { Width= new GridLength(50) });
            ColumnDefinitions.Add(new ColumnDefinition() );
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(23) });

            Children.Add(lbFolder);

            Children.Add(txFolder);
            Grid.SetColumn(txFolder, 1);

            Children.Add(CMSelect);
            Grid.SetColumn(CMSelect,2);

            ColumnDefinitions[0].SetBinding(ColumnDefinition.WidthProperty, new System.Windows.Data.Binding(nameof(CaptWidth)) { Source=this });
            lbFolder.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(nameof(Caption)) { Source = this });
            // Hosts such as WPFFlatExchange replace this binding with one to their own property.
            txFolder.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding("folder") { Source = this });

            CMSelect.Click += (s, a) => {
                var dlg = new Microsoft.Win32.OpenFileDialog();
                // With name validation and the file-exists check turned off, the dialog accepts
                // the placeholder name in any folder the user opens, so the file dialog works as a
                // folder picker; CheckPathExists still requires that folder to exist.
                dlg.ValidateNames = false;
                dlg.CheckFileExists = false;
                dlg.CheckPathExists = true;

                dlg.FileName = "Folder Selection";

                dlg.Title = "Select folder";
                var res = dlg.ShowDialog();

                if (res == true && !String.IsNullOrWhiteSpace(dlg.FileName))
                {
                    {
                        // GetDirectoryName drops the last path part: a confirmed C:\Data\Folder
                        // Selection becomes C:\Data, and if the user picked a real file, its
                        // folder is used.
                        txFolder.Text = System.IO.Path.GetDirectoryName(dlg.FileName);
                        // The default update trigger for TextBox.Text is LostFocus, so the source
                        // is updated here explicitly; with no binding the expression is null and
                        // only the text changes.
                        var be = txFolder.GetBindingExpression(TextBox.TextProperty);
                        if (be != null) be.UpdateSource();
                        SetModified(this);
                    }
                }
            };
        }
    }
}
