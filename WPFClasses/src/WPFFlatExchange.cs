/*
 * Lays out a settings panel for a flat-file exchange: two folder pickers for the input and output
 * folders, then a row with a column-delimiter box. Each setting is a dependency property of this
 * control. The constructor binds the child controls to these properties with the control itself as
 * the source, so a host can bind or set InputDir, OutputDir, the captions and the delimiter and
 * the children follow. The two visibility properties also resize grid rows through change
 * callbacks, and those callbacks depend on the constructor having created the rows first.
 */
using System.Windows.Controls;
using System.Windows;

namespace WPFClasses
{
    public class WPFFlatExchange : WPF_UserControlGrid
    {
        public System.Windows.Visibility InputDirVisible
        {
            get { return (System.Windows.Visibility)GetValue(InputDirVisibleProperty); }
            set { SetValue(InputDirVisibleProperty, value); }
        }
        // Using a DependencyProperty as the backing store for InputDirVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty InputDirVisibleProperty =
            DependencyProperty.Register("InputDirVisible", typeof(System.Windows.Visibility), typeof(WPFFlatExchange), new PropertyMetadata(Visibility.Visible,
                (s,a) => {
                    // Hidden and Collapsed both set row 0 to height 0, and Visible restores the 40
                    // pixels the constructor gives it. Without this, a Hidden picker would still
                    // leave a 40-pixel gap. The callback runs only on a change, so the default
                    // Visible never reaches it.
                    if (a.NewValue == null || (System.Windows.Visibility)a.NewValue!=Visibility.Visible)
                        ((WPFFlatExchange)s).RowDefinitions[0].Height = new GridLength(0);
                    else
                        ((WPFFlatExchange)s).RowDefinitions[0].Height = new GridLength(40);
                }));
        public System.Windows.Visibility OutputDirVisible
        {
            get { return (System.Windows.Visibility)GetValue(OutputDirVisibleProperty); }
            set { SetValue(OutputDirVisibleProperty, value); }
        }
        // Using a DependencyProperty as the backing store for OutputDirVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OutputDirVisibleProperty =
            DependencyProperty.Register("OutputDirVisible", typeof(System.Windows.Visibility), typeof(WPFFlatExchange), new PropertyMetadata(Visibility.Visible,
                (s, a) => {
                    // Same rule for row 1, the output folder picker: any value other than Visible
                    // gives it height 0, and Visible gives it 40.
                    if (a.NewValue == null || (System.Windows.Visibility)a.NewValue != Visibility.Visible)
                        ((WPFFlatExchange)s).RowDefinitions[1].Height = new GridLength(0);
                    else
                        ((WPFFlatExchange)s).RowDefinitions[1].Height = new GridLength(40);
                }));

/// <summary>
/// Path of the input folder, filled with the folder chosen in ctrInputDir because the constructor
/// binds that picker's text box to it; with no default it stays null until set or chosen.
/// </summary>
public string InputDir
        {
            get { return (string)GetValue(InputDirProperty); }
            set { SetValue(InputDirProperty, value); }
        }

        // Using a DependencyProperty as the backing store for InputDir.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty InputDirProperty =
            DependencyProperty.Register("InputDir", typeof(string), typeof(WPFFlatExchange));

        /// <summary>
        /// Text shown before the input folder box; the constructor binds the picker's caption to
        /// it, so this default replaces the caption given in the ctrInputDir initializer.
        /// </summary>
        public string InputDirCaption
        {
            get { return (string)GetValue(InputDirCaptionProperty); }
            set { SetValue(InputDirCaptionProperty, value); }
        }

        // Using a DependencyProperty as the backing store for InputDirCaption.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty InputDirCaptionProperty =
            DependencyProperty.Register("InputDirCaption", typeof(string), typeof(WPFFlatExchange), new PropertyMetadata("Input folder"));

        /// <summary>
        /// Path of the output folder, filled from ctrOutputDir's text box through the binding set
        /// up in the constructor.
        /// </summary>
        public string OutputDir
        {
            get { return (string)GetValue(OutputDirProperty); }
            set { SetValue(OutputDirProperty, value); }
        }

        // Using a DependencyProperty as the backing store for OutputDir.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OutputDirProperty =
            DependencyProperty.Register("OutputDir", typeof(string), typeof(WPFFlatExchange));

        /// <summary>
        /// Bound to ctrOutputDir's caption, so this value, not the one in that field's initializer,
        /// is what appears.
        /// </summary>
        public string OutputDirCaption
        {
            get { return (string)GetValue(OutputDirCaptionProperty); }
            set { SetValue(OutputDirCaptionProperty, value); }
        }

        // Using a DependencyProperty as the backing store for OutputDirCaption.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OutputDirCaptionProperty =
            DependencyProperty.Register("OutputDirCaption", typeof(string), typeof(WPFFlatExchange), new PropertyMetadata("Output folder"));

        /// <summary>
        /// Column separator text, bound both ways to txColumnDelemiter; the default is a single
        /// comma.
        /// </summary>
        public string ColumnDelimiter
        {
            get { return (string)GetValue(ColumnDelimiterProperty); }
            set { SetValue(ColumnDelimiterProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ColumnDelimiter.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ColumnDelimiterProperty =
            DependencyProperty.Register("ColumnDelimiter", typeof(string), typeof(WPFFlatExchange), new PropertyMetadata(","));

        /// <summary>
        /// The default is the four-character text backslash, r, backslash, n, not actual
        /// carriage-return and line-feed characters.
        /// </summary>
        public string RowDelimiter
        {
            get { return (string)GetValue(RowDelimiterProperty); }
            set { SetValue(RowDelimiterProperty, value); }
        }

        // Using a DependencyProperty as the backing store for RowDelimiter.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty RowDelimiterProperty =
            DependencyProperty.Register("RowDelimiter", typeof(string), typeof(WPFFlatExchange), new PropertyMetadata("\\r\\n"));

        /// <summary>
        /// Separator text whose default is a single vertical bar.
        /// </summary>
        public string EnumDelimiter
        {
            get { return (string)GetValue(EnumDelimiterProperty); }
            set { SetValue(EnumDelimiterProperty, value); }
        }

        // Using a DependencyProperty as the backing store for EnumDelimiter.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty EnumDelimiterProperty =
            DependencyProperty.Register("EnumDelimiter", typeof(string), typeof(WPFFlatExchange), new PropertyMetadata("|"));

        /// <summary>
        /// Picker for the input folder; the constructor rebinds its text box to InputDir and its
        /// caption and visibility to this control's properties.
        /// </summary>
        public WPF_GetDir ctrInputDir = new WPF_GetDir() { Caption = "Input folder" };

        public WPF_GetDir ctrOutputDir = new WPF_GetDir() { Caption = "Output foldef" };

        /// <summary>
        /// Fixed 50-pixel boxes that hold delimiter text.
        /// </summary>
        public DTOTextBox txColumnDelemiter = new DTOTextBox() { Width = 50 };
        public DTOTextBox txRowDelemiter = new DTOTextBox() { Width = 50 };
        public DTOTextBox txEnumDelimiter = new DTOTextBox() { Width = 50 };

        public WPFFlatExchange() : base()
        {

            // Rows 0 and 1 hold the folder pickers at 40 pixels, the height the visibility
            // callbacks restore; row 2 holds the delimiter row at 30 pixels.
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(40) });
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(40) });
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });

            // Three equal star columns; the pickers span the whole width and the delimiter panel
            // sits in the first column.
            ColumnDefinitions.Add(new ColumnDefinition());
            ColumnDefinitions.Add(new ColumnDefinition());
            ColumnDefinitions.Add(new ColumnDefinition());

            Children.Add(ctrInputDir);
            // A span larger than the three defined columns is clamped by the grid, so the picker
            // covers every column.
            Grid.SetColumnSpan(ctrInputDir, 10);
            Children.Add(ctrOutputDir);
            Grid.SetRow(ctrOutputDir, 1);
            Grid.SetColumnSpan(ctrOutputDir, 10);

            // Label and column-delimiter box placed side by side in row 2, column 0.
            DTOStackPanel SP1 = new DTOStackPanel() { Orientation = Orientation.Horizontal };
            SP1.Children.Add(new DTOTextBlock() { Text = "Columns delimiter", Margin = new Thickness(0, 0, 2,0)});
            SP1.Children.Add(txColumnDelemiter);
            Children.Add(SP1);
            Grid.SetRow(SP1, 2);

            // Each binding names this control as its source, so it does not depend on whatever
            // DataContext the control inherits.
            ctrInputDir.SetBinding(UIElement.VisibilityProperty, new System.Windows.Data.Binding(nameof(InputDirVisible)) { Source = this });
            ctrOutputDir.SetBinding(UIElement.VisibilityProperty, new System.Windows.Data.Binding(nameof(OutputDirVisible)) { Source = this });
            ctrInputDir.SetBinding(WPF_GetDir.CaptionProperty, new System.Windows.Data.Binding(nameof(InputDirCaption)) { Source = this });
            ctrOutputDir.SetBinding(WPF_GetDir.CaptionProperty, new System.Windows.Data.Binding(nameof(OutputDirCaption)) { Source = this });
            // These replace the text bindings WPF_GetDir sets on its own txFolder. When the picker
            // calls UpdateSource after a selection, the folder lands in InputDir or OutputDir.
            ctrInputDir.txFolder.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding(nameof(InputDir)) { Source = this });
            ctrOutputDir.txFolder.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding(nameof(OutputDir)) { Source = this });
            // Text bindings are two-way by default and update the source when the box loses focus,
            // so ColumnDelimiter changes after editing ends rather than on each keystroke.
            txColumnDelemiter.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding(nameof(ColumnDelimiter)) { Source = this });
        }
    }
}
