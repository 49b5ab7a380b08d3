/* NAMESPACE */

using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;

using DTOSys;


namespace WPFClasses {
  /* WPF WINDOW */
    public class DTOWindow : Window {
        /// <summary>
        /// Null until the first Validate call, which creates it and inserts it into the window's
        /// main panel; ClearErrors and RemObjErrors check for null, and the Unloaded handler
        /// disposes it if it exists.
        /// </summary>
        public ErrorsBox ValidationErrors;
        /// <summary>
        /// Zero makes the box span every row of a Grid main panel from row 0; a negative value
        /// shortens that span from the bottom, e.g. 5 row definitions and ErrorsRow -1 give a span
        /// of 4 rows.
        /// </summary>
        public int ErrorsRow;

        /* CONSTRUCTOR */
        public DTOWindow() {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            if (dtowpf.WinIco != null) Icon = dtowpf.WinIco;
            // On unload, the error box is emptied first, then the runtime type is searched for a
            // member named "viewmodel" in any letter case, fields before properties, and the first
            // one whose declared type implements an interface named IDisposable is read by
            // reflection and disposed.
            this.Unloaded += delegate(object s, RoutedEventArgs a) {
                if (ValidationErrors != null) ValidationErrors.Dispose();
                bool det = false;
                // Type.GetFields on the runtime type returns its public and non-public instance
                // fields, but private fields declared only in base classes are not among them.
                foreach (System.Reflection.FieldInfo fi in
                    GetType().GetFields(
                        System.Reflection.BindingFlags.NonPublic |
                        System.Reflection.BindingFlags.Public |
                        System.Reflection.BindingFlags.Instance |
                        System.Reflection.BindingFlags.GetField)) {
                            if (fi.Name.ToLower() == "viewmodel") {
                                // The interface is matched by its simple name, case-insensitively,
                                // rather than by type identity.
                                if (fi.FieldType.GetInterfaces().Where(i => i.Name.ToLower() == "idisposable").Count() > 0) {
                                    ((IDisposable)GetType().InvokeMember(fi.Name,
                                       System.Reflection.BindingFlags.NonPublic |
                                       System.Reflection.BindingFlags.Public |
                                       System.Reflection.BindingFlags.Instance |
                                       System.Reflection.BindingFlags.GetField,
                                        null, this, null)).Dispose();
                                    det = true;
                                    break;
                                }
                            }
                }
                // det is set only when a field was disposed, so properties are searched only if no
                // field matched, and at most one member is disposed.
                if (!det) {
                    foreach (System.Reflection.PropertyInfo fi in
                    GetType().GetProperties(
                        System.Reflection.BindingFlags.NonPublic |
                        System.Reflection.BindingFlags.Public |
                        System.Reflection.BindingFlags.Instance |
                        System.Reflection.BindingFlags.GetProperty)) {
                        if (fi.Name.ToLower() == "viewmodel") {
                            if (fi.PropertyType.GetInterfaces().Where(i => i.Name.ToLower() == "idisposable").Count() > 0) {
                                ((IDisposable)GetType().InvokeMember(fi.Name,
                                   System.Reflection.BindingFlags.NonPublic |
                                   System.Reflection.BindingFlags.Public |
                                   System.Reflection.BindingFlags.Instance |
                                   System.Reflection.BindingFlags.GetProperty,
                                    null, this, null)).Dispose();
                                det = true;
                                break;
                            }
                        }
                    }
                }
            };
        }


        /* SETTING FOCUS */
        public static void _selectitems(FrameworkElement el) {
            // Walks up from el through dtowpf.GetParent; at each Selector ancestor it selects the
            // element one step below it on the path, so a control inside an unselected tab or list
            // item becomes visible before focus is moved to it. UpdateLayout makes the newly
            // selected content get laid out immediately. The walk stops at the first ancestor that
            // is not a FrameworkElement.
            FrameworkElement p = el;
            object dp = dtowpf.GetParent(el);
            while (dp != null) {
                if (dp is Selector) {
                    ((Selector)dp).SelectedItem = p;
                    ((Selector)dp).UpdateLayout();
                }
                if (dp is FrameworkElement) {
                    p = (FrameworkElement)dp;
                    dp = dtowpf.GetParent(dp);
                }
                else break;
            }
        }

        /// <summary>
        /// Depth-first search: focuses el itself if it is focusable, visible and enabled, otherwise
        /// tries panel children, items, a decorator's child and a content control's content in that
        /// order, and returns true as soon as one element receives the Focus call.
        /// </summary>
        public static bool _focusto(FrameworkElement el) {
            if (el.Focusable && el.Visibility == Visibility.Visible && el.IsEnabled) {
                el.Focus();
                return true;
            }
            if (el is Panel) {
                foreach (FrameworkElement e in ((Panel)el).Children) {
                    if (_focusto(e)) return true;
                }
            }
            if (el is ItemsControl) {
                foreach (Object i in ((ItemsControl)el).Items) {
                    if (i is FrameworkElement && _focusto((FrameworkElement)i)) return true;
                }
            }
            if (el is Decorator) {
                if (_focusto((FrameworkElement)((Decorator)el).Child)) return true;
            }
            if (el is ContentControl) {
                if (((ContentControl)el).Content is FrameworkElement && _focusto((FrameworkElement)((ContentControl)el).Content)) return true;
            }
            return false;
        }


        /* VALIDATION */
        bool _validate(DependencyObject control, bool _visualtree = false) {
            // Null, non-UIElement, hidden and disabled elements count as valid, so nothing inside
            // a collapsed or disabled container is checked.
            if (control == null) return true;
            if (!(control is UIElement)) return true;
            if (((UIElement)control).Visibility != Visibility.Visible || !((UIElement)control).IsEnabled) return true;
            if (control is FrameworkElement) {
                FrameworkElement fe = (FrameworkElement)control;
                // A string Tag containing "!NOVALIDATE!" in any letter case excludes the element
                // and its whole subtree from validation.
                if (fe.Tag != null && fe.Tag is string && fe.Tag.ToString().ToUpper().IndexOf("!NOVALIDATE!") >= 0) return true;
            }
            // r collects the result without stopping at the first failure, so every invalid
            // control in the tree gets its own entry in the error box.
            bool r = true;
            // An editable DataGrid's cells are generated visuals rather than items, so its visual
            // tree is walked with _visualtree set; a read-only grid always counts as valid.
            if (control is DataGrid) {
                if (!((DataGrid)control).IsReadOnly) {
                    for (int i = 0; i < VisualTreeHelper.GetChildrenCount(control); i++)
                    {
                        DependencyObject c = VisualTreeHelper.GetChild(control, i);
                        if (!_validate(c, true)) r = false;
                    }
                }
                return r;
            }
            // Every TabItem is validated, including tabs that are not selected; the cast expects
            // the tab control's Items to be TabItem objects.
            if (!_visualtree && control is TabControl) {
                for (int i = 0; i < ((TabControl)control).Items.Count; i++) {
                    if (!_validate((TabItem)((TabControl)control).Items[i])) r = false;
                }
                return r;
            }
            // In logical mode, an element without a binding from dtoctrl.GetGeneralBinding is
            // treated as a container and its panel children, items, decorator child or content are
            // validated instead.
            BindingExpression be = dtoctrl.GetGeneralBinding(control);
            if (be == null && !_visualtree) {
                    if (control is Panel) {
                        foreach (FrameworkElement e in ((Panel)control).Children) {
                            if (!_validate(e)) r = false;
                        }
                    }
                    else if (control is ItemsControl) {
                        foreach (Object i in ((ItemsControl)control).Items) {
                            if (i is UIElement && !_validate((UIElement)i)) r = false;
                        }
                    }
                    else if (control is Decorator) {
                        if (!_validate(((Decorator)control).Child)) r = false;
                    }
                    if (control is ContentControl) {
                        if (((ContentControl)control).Content is UIElement && !_validate((UIElement)((ContentControl)control).Content)) r = false;
                    }
            }
            // An empty TextBox whose binding has validation rules and whose source property type
            // passes dto.IsNumeric is given the text "0", so a blank field bound to an int
            // property pushes 0 rather than an empty string.
            if (be != null) {
                if (control is TextBox) {
                    TextBox tb = (TextBox)control;
                    if (be.ParentBinding != null && be.ParentBinding.ValidationRules.Count > 0 && String.IsNullOrWhiteSpace(tb.Text) && be.ResolvedSource != null && !String.IsNullOrWhiteSpace(be.ResolvedSourcePropertyName) && dto.IsNumeric(be.ResolvedSource.GetType().GetProperty(be.ResolvedSourcePropertyName).PropertyType)) {
                        tb.Text = "0";
                    }
                }
                // UpdateSource pushes the current value to the source, which runs the binding's
                // validation rules and fills HasError and ValidationErrors.
                be.UpdateSource();
                if (be.HasError) {
                    r = false;
                    // All messages for the control are joined with "; ", e.g. two failed rules
                    // give "first message; second message" as one entry; ValidationErrors is
                    // non-null here because Validate creates it before this method runs.
                    String E = "";
                    foreach (ValidationError v in be.ValidationErrors) {
                        if (E!="") E += "; ";
                        E += v.ErrorContent.ToString();
                    }
                    ValidationErrors.AddError((FrameworkElement)control, E);
                }
            }
            // In visual-tree mode every visual child is checked after the element's own binding,
            // whether or not the element had a binding.
            if (_visualtree) {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(control); i++)
                {
                    DependencyObject c = VisualTreeHelper.GetChild(control, i);
                    if (!_validate(c, true)) r = false;
                }
            }
            return r;
        }

        /// <summary>
        /// Removes the error entries for src only when no rule other than the given one still
        /// reports an error on its binding; e.g. if rules A and B both failed, a call with A leaves
        /// the entry in place because B is still in error.
        /// </summary>
        public void RemObjErrors(Object src, System.Windows.Controls.ValidationRule rule) {
            if (this.ValidationErrors != null) {
                BindingExpression be = dtoctrl.GetGeneralBinding(src);
                if (be != null && be.ValidationErrors != null && be.ValidationErrors.Where(w => !w.RuleInError.Equals(rule)).Count() > 0) return;
                this.ValidationErrors.RemObjErrors(src);
            }
        }

        /// <summary>
        /// Empties the box and collapses it but keeps it in the panel, so the next Validate reuses
        /// it.
        /// </summary>
        public void ClearErrors() {
            if (this.ValidationErrors != null) {
                this.ValidationErrors.Clear();
                this.ValidationErrors.Visibility = Visibility.Collapsed;
            }
        }
        
        /// <summary>
        /// The first call creates the error box and adds it to the main panel, found as the
        /// window's Content, a ContentControl's Content or a Decorator's Child; when none of these
        /// is a Panel the box collects errors but is never displayed. Later calls only clear
        /// earlier errors.
        /// </summary>
        public virtual bool Validate(bool _visualtree = false) {
            if (this.ValidationErrors == null) {
                this.ValidationErrors = new ErrorsBox();
                Panel main = null;
                if (this.Content is Panel) main = (Panel)this.Content;
                else if (this.Content is ContentControl && ((ContentControl)this.Content).Content is Panel) main = (Panel)((ContentControl)this.Content).Content;
                else if (this.Content is Decorator && ((Decorator)this.Content).Child is Panel) main = (Panel)((Decorator)this.Content).Child;
                if (main != null) {
                    main.Children.Add(this.ValidationErrors);
                    if (main is Grid) {
                        // A positive ErrorsRow is the row the box goes in, across all columns.
                        if (this.ErrorsRow > 0) {
                            Grid.SetRow(this.ValidationErrors, this.ErrorsRow);
                            // A column span of 30 reaches across all columns of any grid with up
                            // to 30 column definitions, since Grid clamps a span to the columns
                            // that exist.
                            Grid.SetColumnSpan(this.ValidationErrors, 30);
                        }
                        else {
                            int rc = ((Grid)main).RowDefinitions.Count;
                            if (this.ErrorsRow < 0) rc = rc + this.ErrorsRow;
                            if (rc > 0)
                                Grid.SetRowSpan(this.ValidationErrors, rc);
                            Grid.SetColumnSpan(this.ValidationErrors, 30);
                        }
                    }
                }
            } else {
                this.ValidationErrors.Clear();
            }

            // dtowpf.TotalValidation is true only while the whole-window pass runs, for code that
            // needs to tell it apart from single-field validation.
            dtowpf.TotalValidation = true;
            bool res = _validate((DependencyObject)this.Content, _visualtree);
            dtowpf.TotalValidation = false;
            return res;
        }
  }
    /// <summary>
    /// Dialog window owned by the window from dtowpf.GetParentWindow when there is one. With
    /// NoClose set, closing only hides it, so it can be shown again with its state kept. Ok is
    /// reset on every activation, so the dialog's own code must set it after activation and before
    /// hiding.
    /// </summary>
    public class DTODialogWindow : DTOWindow {
        public bool NoClose;
        public bool Ok;

        public DTODialogWindow()
            : base() {
            Window w = dtowpf.GetParentWindow();
            if (w!=null) Owner = w;
            Closing += (s, a) => {
                if (NoClose) {
                    a.Cancel = true;
                    Hide();
                }
            };
            Activated += (s, a) => {
                Ok = false;
            };
            Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 233));
        }
    }




  /* WPF CONTROLS */
    public class DTOTreeView : TreeView {
        public DTOTreeView() : base() { }
    }
    public class DTOTreeViewItem : TreeViewItem {
        public DTOTreeViewItem() : base() { }
    }
    public class DTOImage : Image {
        public DTOImage() : base() { }
    }
    public class DTOBorder : Border {
        public DTOBorder() : base() { }
    }
    public class DTOListBox : ListBox {
        public DTOListBox() : base() { }
    }

    /* WPF BUTTONS */
    public class DTOImageButton : DTOButton {
        /// <summary>
        /// The image keeps its natural pixel size and is centered in the button; ImgUrl must be an
        /// absolute URI, otherwise the Uri constructor throws UriFormatException.
        /// </summary>
        public DTOImage IMG = new DTOImage() { Stretch = Stretch.None, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
        public DTOImageButton(String ImgUrl) : base() {
            IMG.Source = new BitmapImage(new Uri(ImgUrl, UriKind.Absolute));
            this.Content = IMG;
            // Nearest-neighbor scaling keeps the bitmap's pixels sharp instead of blurring them
            // when WPF rescales the image.
            RenderOptions.SetBitmapScalingMode(IMG, BitmapScalingMode.NearestNeighbor);
        }
    }
    public class DTOImageTextButton : DTOButton {
        public DTOImage IMG = new DTOImage() { Stretch = Stretch.None, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
        public DTOLabel TXT = new DTOLabel() { VerticalAlignment = VerticalAlignment.Center };
        /// <summary>
        /// The stack panel lays the image and the label side by side with 3 pixels of margin on the
        /// left and right.
        /// </summary>
        public DTOStackPanel SP = new DTOStackPanel() { Orientation = System.Windows.Controls.Orientation.Horizontal, Margin = new Thickness(3, 0, 3, 0) };
        public DTOImageTextButton(String ImgUrl, String Text) : base() {
            IMG.Source = new BitmapImage(new Uri(ImgUrl, UriKind.Absolute));
            TXT.Content = Text;
            SP.Children.Add(IMG);
            SP.Children.Add(TXT);
            this.Content = SP;
            RenderOptions.SetBitmapScalingMode(IMG, BitmapScalingMode.NearestNeighbor);
        }

    }

    /// <summary>
    /// Its margins shift it 5 pixels right and down; when placed in the same cell as a
    /// WPFGridWithShadow, which is shifted 5 pixels up and left, its dark color shows as a 10-pixel
    /// offset edge at the bottom and right.
    /// </summary>
    public class WPFShadowGrid : System.Windows.Controls.Grid {
        public WPFShadowGrid() : base() {
            Background = new SolidColorBrush(Color.FromArgb(255, 0, 44, 44));
            Margin = new Thickness(5, 5, -5, -5);
        }
    }

    public class WPFGridWithShadow : System.Windows.Controls.Grid {
        public WPFGridWithShadow() : base() {
            Background = new SolidColorBrush(Color.FromArgb(255, 233, 244, 244));
            Margin = new Thickness(-5, -5, 5, 5);
        }
    }

    /// <summary>
    /// Red-orange strip at the bottom of its panel listing one clickable label per error; it rests
    /// at its minimum height and grows to 150 pixels while the mouse is over it.
    /// </summary>
    public class ErrorsBox : Border, IDisposable {
        /// <summary>
        /// ready makes init attach its storyboards, triggers and mouse handlers only once; init
        /// runs lazily from the first AddError.
        /// </summary>
        bool ready = false;
        Storyboard stbshow, stbhide;
        /// <summary>
        /// showing and hiding stop repeated mouse events from restarting an animation that is still
        /// running; each is cleared by its storyboard's Completed event or by the opposite mouse
        /// event.
        /// </summary>
        bool showing = false, hiding = false;

        private void init() {
            if (ready) return;
            this.Name = "ErrorsListBox";
            // The name is registered so the storyboards, started with this element as their
            // containing object, can resolve "ErrorsListBox" as their target.
            this.RegisterName(this.Name, this);
            DoubleAnimation da = new DoubleAnimation(22, 150, new Duration(new TimeSpan(0, 0, 0, 0, 333)));
            stbshow = new Storyboard();
            stbshow.Children.Add(da);
            Storyboard.SetTargetName(da, "ErrorsListBox");
            Storyboard.SetTargetProperty(da, new PropertyPath(Border.HeightProperty));
            // Both storyboards are also started by the Loaded event, in the order their triggers
            // were added.
            EventTrigger et = new EventTrigger(Border.LoadedEvent);
            et.Actions.Add(new BeginStoryboard() { Storyboard = stbshow });
            this.Triggers.Add(et);
            da = new DoubleAnimation(150, 22, new Duration(new TimeSpan(0, 0, 0, 0, 333)));
            stbhide = new Storyboard();
            stbhide.Children.Add(da);
            Storyboard.SetTargetName(da, "ErrorsListBox");
            Storyboard.SetTargetProperty(da, new PropertyPath(Border.HeightProperty));
            et = new EventTrigger(Border.LoadedEvent);
            et.Actions.Add(new BeginStoryboard() { Storyboard = stbhide });
            this.Triggers.Add(et);
            stbshow.Completed += delegate(object s, EventArgs a) {
                showing = false;
            };
            stbhide.Completed += delegate(object s, EventArgs a){
                hiding = false;
            };
            this.MouseEnter += delegate(object s, System.Windows.Input.MouseEventArgs a) {
                if (!showing) {
                    showing = true;
                    hiding = false;
                    // Each animation starts from the current actual height, so reversing partway
                    // through continues smoothly instead of jumping to 22 or 150.
                    if (!Double.IsNaN(this.ActualHeight)) ((DoubleAnimation)stbshow.Children[0]).From = this.ActualHeight;
                    else ((DoubleAnimation)stbshow.Children[0]).From = 150;
                    stbshow.Begin(this);
                }
            };
            this.MouseLeave += delegate(object s, System.Windows.Input.MouseEventArgs a) {
                if (!hiding) {
                    hiding = true;
                    showing = false;
                    if (!Double.IsNaN(this.ActualHeight)) ((DoubleAnimation)stbhide.Children[0]).From = this.ActualHeight;
                    else ((DoubleAnimation)stbhide.Children[0]).From = 22;
                    stbhide.Begin(this);
                }
            };
            ready = true;
        }

        public StackPanel Errors = new StackPanel(){ HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
        public ErrorsBox() : base(){
            this.BorderThickness = new Thickness(0);
            LinearGradientBrush lgb = new LinearGradientBrush();
            lgb.GradientStops.Add(new GradientStop() { Offset = 0, Color = Color.FromArgb(177, 255, 0, 0) });
            lgb.GradientStops.Add(new GradientStop() { Offset = 0.5, Color = Color.FromArgb(177, 255, 100, 00) });
            lgb.GradientStops.Add(new GradientStop() { Offset = 1, Color = Color.FromArgb(177, 255, 0, 0) });
            this.Background = lgb;

            this.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.VerticalAlignment = VerticalAlignment.Bottom;
            this.MinHeight = 22;
            this.MinWidth = 100;
            ScrollViewer sv = new ScrollViewer() {HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch, VerticalAlignment = System.Windows.VerticalAlignment.Stretch};
            sv.Content = Errors;
            this.Child = sv;
            this.Height = 22;
        }

        public void AddError(FrameworkElement src, String ErrorMessage) {
            init();
            // The label's Tag holds the invalid control; clicking it selects every containing tab
            // or item, focuses the first focusable element in the control, then collapses the box.
            Label l = new Label() { Foreground = new SolidColorBrush(Colors.Yellow), Content = ErrorMessage, Tag = src};
            l.Cursor = System.Windows.Input.Cursors.Hand;
            l.MouseLeftButtonUp += delegate(object s, System.Windows.Input.MouseButtonEventArgs a) {
                if (s is Label) {
                    Label c = (Label)s;
                    if (c.Tag is FrameworkElement) {
                        DTOWindow._selectitems((FrameworkElement)c.Tag);
                        DTOWindow._focusto((FrameworkElement)c.Tag);
                    }
                    this.hiding = true;
                    stbhide.Begin(this);
                }
            };
            this.Errors.Children.Add(l);
            // MinHeight 22 overrides this Height of 15, so the collapsed box renders 22 pixels
            // tall.
            this.Height = 15;
            this.Visibility = System.Windows.Visibility.Visible;
        }

        public void RemObjErrors(Object src) {
            if (src == null || !(src is UIElement)) return;
            // Matching labels are gathered first and removed afterwards, because changing Children
            // while enumerating it throws.
            List<UIElement> rem = new List<UIElement>();
            foreach (Object err in this.Errors.Children) {
                if (err is Label && ((Label)err).Tag != null && ((Label)err).Tag.Equals(src)) {
                    rem.Add((UIElement)err);
                }
            }
            foreach (UIElement r in rem)
                this.Errors.Children.Remove(r);
            if (this.Errors.Children.Count == 0)
                this.Visibility = Visibility.Collapsed;
        }

        public void Clear() {
            // Tags are cleared before the labels are dropped, so they no longer refer to the
            // controls.
            foreach (Object ch in this.Errors.Children) {
                if (ch is FrameworkElement) {
                    ((FrameworkElement)ch).Tag = null;
                }
            }
            this.Errors.Children.Clear();
            this.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The box stays usable after Dispose; it is only emptied and collapsed.
        /// </summary>
        public void Dispose() {
            this.Clear();
            this.Visibility = Visibility.Collapsed;
        }
    }

    [ValueConversion(typeof(int), typeof(bool))]
    public class RadioBoolToIntConverter : System.Windows.Data.IValueConverter {
        /// <summary>
        /// Checks a radio button when the bound int equals the parameter; a null or non-int value
        /// counts as 1, e.g. value 2 with parameter "2" gives true. int.Parse throws
        /// FormatException for a non-numeric parameter.
        /// </summary>
        public Object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (parameter == null) {
                return false;
            }
            int s = (value == null || !(value is int) ? 1 : (int)value);
            int p = int.Parse(parameter.ToString());
            if (s == p) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Unchecking returns Binding.DoNothing, so the button being deselected does not overwrite
        /// the value written by the newly checked one. A string parameter is parsed, and
        /// int.TryParse leaves 0 in p when parsing fails.
        /// </summary>
        public Object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if ((value is bool && !(bool)value) || (value is bool? && value!=null && ((bool?)value)==false))
                return Binding.DoNothing;
            if (!(parameter is int)) {
                int p = 1;
                int.TryParse(parameter.ToString(), out p);
                return p;
            }
            return parameter;
        }
    }

    [ValueConversion(typeof(String), typeof(bool))]
    public class RadioBoolToStringConverter : System.Windows.Data.IValueConverter {
        /// <summary>
        /// Checks a radio button when the bound string equals the parameter's text; a null or
        /// non-string value compares as the empty string.
        /// </summary>
        public Object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (parameter == null) {
                return false;
            }
            String s = (value == null || !(value is String) ? "" : value.ToString());
            String p = parameter.ToString();
            if (s == p) {
                return true;
            } else {
                return false;
            }
        }
        /// <summary>
        /// Only a checked button writes back, and it writes the parameter's text.
        /// </summary>
        public Object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if ((value is bool && !(bool)value) || (value is bool? && value != null && ((bool?)value)==false))
                return Binding.DoNothing;
            return parameter.ToString();
        }
    }
  public static class dtowpfdata {
      /// <summary>
      /// Builds an 800 by 600 window around a read-only DataGrid bound to tbl, leaving the caller
      /// to show it; since the grid is read-only, Validate treats it as valid.
      /// </summary>
      public static DTOWindow Browse(System.Collections.IEnumerable tbl) {
          DTOWindow w = new DTOWindow() { Width=800, Height=600};
          Grid g = new Grid() { Margin= new Thickness(5)};
          DataGrid dg = new DataGrid() { IsReadOnly = true };
          g.Children.Add(dg);
          dg.ItemsSource = tbl;
          w.Content = g;
          return w;
      }
  }

    /// <summary>
    /// Text box 70 pixels high that wraps long text and keeps it aligned to the top.
    /// </summary>
    public class WPFConnectionString : DTOTextBox {
        public WPFConnectionString()
            : base() {
            this.Height = 70;
            TextWrapping = System.Windows.TextWrapping.Wrap;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalContentAlignment = VerticalAlignment.Top;
        }
    }

}
