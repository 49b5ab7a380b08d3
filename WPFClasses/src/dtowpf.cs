using DTOSys;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace WPFClasses
{
  /// <summary>
  /// Window and tree helpers, and the library's small dialogs.
  /// </summary>
  public static class dtowpf
  {
    /// <summary>
    /// True while DTOWindow.Validate checks a whole window.
    /// </summary>
    public static bool TotalValidation = false;
    /// <summary>
    /// Icon of every new DTOWindow; set by the application, null keeps the default icon.
    /// </summary>
    public static ImageSource WinIco = null;

    /// <summary>
    /// The logical parent, else the visual parent, else the templated parent; null at the top.
    /// </summary>
    public static object GetParent(object el)
    {
      if (el is FrameworkElement fe) return fe.Parent ?? VisualTreeHelper.GetParent(fe) ?? fe.TemplatedParent;
      if (el is FrameworkContentElement fce) return fce.Parent ?? fce.TemplatedParent;
      if (el is Visual || el is Visual3D) return VisualTreeHelper.GetParent((DependencyObject)el);
      return null;
    }

    /// <summary>
    /// The nearest ancestor (not el itself) that is a FrameworkElement of type t (a class or an
    /// interface); null when there is none.
    /// </summary>
    public static FrameworkElement GetParentOfType(DependencyObject el, Type t)
    {
      object p = GetParent(el);
      while (p != null)
      {
        if (p is FrameworkElement && t.IsInstanceOfType(p)) return (FrameworkElement)p;
        p = GetParent(p);
      }
      return null;
    }

    /// <summary>
    /// The window holding el, found up the logical tree first.
    /// </summary>
    public static Window GetForm(DependencyObject el)
    {
      if (el is Window) return (Window)el;
      return (Window)GetParentOfType(el, typeof(Window)) ?? Window.GetWindow(el);
    }

    /// <summary>
    /// The window holding el, found up the visual tree first.
    /// </summary>
    public static Window GetFormVisual(DependencyObject el)
    {
      DependencyObject p = el;
      while (p != null && !(p is Window)) p = (p is Visual || p is Visual3D) ? VisualTreeHelper.GetParent(p) : null;
      return (Window)p ?? Window.GetWindow(el);
    }

    /// <summary>
    /// The active window of the application, else its main window when shown; null when there is
    /// none (a new dialog then has no owner).
    /// </summary>
    public static Window GetParentWindow()
    {
      if (Application.Current == null) return null;
      foreach (Window w in Application.Current.Windows)
      {
        if (w.IsActive) return w;
      }
      Window m = Application.Current.MainWindow;
      return (m != null && m.IsVisible) ? m : null;
    }

    /// <summary>
    /// Lets the user pick one of the strings; returns it, or null when cancelled or Lst is null.
    /// With Browse set, a button (with the image BrowseImg when given) calls Browse with the
    /// selected string.
    /// </summary>
    public static string SelectFromListOfStrings(List<string> Lst, string Title, double Width = 300, double Height = 500, Action<string> Browse = null, string BrowseText = "", string BrowseImg = "")
    {
      string res = null;
      if (Lst == null) return res;
      DTODialogWindow dlg = new DTODialogWindow() { Title = Title, Width = Width, Height = Height };
      Grid g = new Grid() { Margin = new Thickness(5) };
      g.RowDefinitions.Add(new RowDefinition());
      g.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(33) });
      DTOListBox lb = new DTOListBox() { ItemsSource = Lst };
      if (Lst.Count > 0) lb.SelectedIndex = 0;
      g.Children.Add(lb);
      StackPanel sp = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Bottom };
      DTOButton ok = new DTOButton() { Content = "Ok", Width = 70, IsDefault = true, Margin = new Thickness(3, 0, 3, 0) };
      DTOButton cancel = new DTOButton() { Content = "Cancel", Width = 70, IsCancel = true, Margin = new Thickness(3, 0, 3, 0) };
      sp.Children.Add(ok);
      sp.Children.Add(cancel);
      if (Browse != null)
      {
        DTOButton br = string.IsNullOrWhiteSpace(BrowseImg) ? new DTOButton() { Content = BrowseText } : new DTOImageTextButton(BrowseImg, BrowseText);
        br.Margin = new Thickness(3, 0, 3, 0);
        br.Click += (s, a) => { if (lb.SelectedItem != null) Browse((string)lb.SelectedItem); };
        sp.Children.Add(br);
      }
      g.Children.Add(sp);
      Grid.SetRow(sp, 1);
      ok.Click += (s, a) =>
      {
        if (lb.SelectedItem == null) return;
        res = (string)lb.SelectedItem;
        dlg.Close();
      };
      lb.MouseDoubleClick += (s, a) => { ok.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent)); };
      cancel.Click += (s, a) => { dlg.Close(); };
      dlg.Loaded += (s, a) => { lb.Focus(); };
      dlg.Content = g;
      dlg.ShowDialog();
      return res;
    }

    /// <summary>
    /// The registration key dialog (AppIni.InputKeyFunc): shows the purchase link BuyUrl and
    /// returns the key typed, or null when cancelled or left blank.
    /// </summary>
    public static string InputKey(string BuyUrl)
    {
      string res = null;
      DTODialogWindow dlg = new DTODialogWindow() { Title = dto.Translate("Registration", "Регистрация"), Width = 440, Height = 170, ResizeMode = ResizeMode.NoResize };
      StackPanel sp = new StackPanel() { Margin = new Thickness(7) };
      sp.Children.Add(new DTOLabel() { Content = dto.Translate("Registration key", "Регистрационный ключ") });
      DTOTextBox key = new DTOTextBox() { NotInDoc = true, HorizontalAlignment = HorizontalAlignment.Stretch };
      sp.Children.Add(key);
      if (!string.IsNullOrWhiteSpace(BuyUrl))
      {
        Hyperlink hl = new Hyperlink(new Run(dto.Translate("Buy a key", "Купить ключ")));
        hl.Click += (s, a) => { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(BuyUrl) { UseShellExecute = true }); };
        sp.Children.Add(new DTOTextBlock() { Margin = new Thickness(0, 5, 0, 5), Inlines = { hl } });
      }
      StackPanel spb = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
      DTOButton ok = new DTOButton() { Content = "Ok", Width = 70, IsDefault = true, Margin = new Thickness(3, 0, 3, 0) };
      DTOButton cancel = new DTOButton() { Content = "Cancel", Width = 70, IsCancel = true, Margin = new Thickness(3, 0, 3, 0) };
      spb.Children.Add(ok);
      spb.Children.Add(cancel);
      sp.Children.Add(spb);
      ok.Click += (s, a) =>
      {
        if (!string.IsNullOrWhiteSpace(key.Text)) res = key.Text.Trim();
        dlg.Close();
      };
      cancel.Click += (s, a) => { dlg.Close(); };
      dlg.Loaded += (s, a) => { key.Focus(); };
      dlg.Content = sp;
      dlg.ShowDialog();
      return res;
    }
  }

  /// <summary>
  /// Control helpers: the binding of a control's value, and required inputs.
  /// </summary>
  public static class dtoctrl
  {
    public static readonly DependencyProperty IsRequiredProperty = DependencyProperty.RegisterAttached("IsRequired", typeof(bool), typeof(dtoctrl), new PropertyMetadata(false));
    public static readonly DependencyProperty IsRequiredMsgProperty = DependencyProperty.RegisterAttached("IsRequiredMsg", typeof(string), typeof(dtoctrl), new PropertyMetadata(""));

    /// <summary>
    /// The binding of the property that holds the control's value (Text, SelectedDate, IsChecked,
    /// SelectedValue/SelectedItem/Text, Value); null for any other element or an unbound value.
    /// A required control gets its RequiredRule on that binding here.
    /// </summary>
    public static BindingExpression GetGeneralBinding(object ctrl)
    {
      DependencyProperty[] dps;
      if (ctrl is TextBox) dps = new[] { TextBox.TextProperty };
      else if (ctrl is DTOPassword) dps = new[] { DTOPassword.TextProperty };
      else if (ctrl is DTODateTimePicker) dps = new[] { DTODateTimePicker.SelectedDateProperty };
      else if (ctrl is DatePicker) dps = new[] { DatePicker.SelectedDateProperty };
      else if (ctrl is ToggleButton) dps = new[] { ToggleButton.IsCheckedProperty };
      else if (ctrl is ComboBox) dps = new[] { Selector.SelectedValueProperty, Selector.SelectedItemProperty, ComboBox.TextProperty };
      else if (ctrl is Selector) dps = new[] { Selector.SelectedValueProperty, Selector.SelectedItemProperty };
      else if (ctrl is RangeBase) dps = new[] { RangeBase.ValueProperty };
      else return null;
      DependencyObject d = (DependencyObject)ctrl;
      BindingExpression be = dps.Select(p => BindingOperations.GetBindingExpression(d, p)).FirstOrDefault(b => b != null);
      if (be != null && (bool)d.GetValue(IsRequiredProperty) && !be.ParentBinding.ValidationRules.Any(r => r is RequiredRule && ((RequiredRule)r).Target == d))
        be.ParentBinding.ValidationRules.Add(new RequiredRule(d));
      return be;
    }

    /// <summary>
    /// The field name that the "required" message of the control shows.
    /// </summary>
    public static void SetIsRequiredMsg(this FrameworkElement ctrl, string msg)
    {
      ctrl.SetValue(IsRequiredMsgProperty, msg ?? "");
    }

    /// <summary>
    /// A required control left empty fails validation, so DTOWindow.Validate lists it.
    /// </summary>
    public static void SetIsRequired(this FrameworkElement ctrl, bool req)
    {
      ctrl.SetValue(IsRequiredProperty, req);
      GetGeneralBinding(ctrl);
    }

    /// <summary>
    /// Removes target's error lines of the given rule from the ErrorsBox of its DTOWindow.
    /// </summary>
    public static void RemObjErrors(this DependencyObject target, ValidationRule rule)
    {
      DTOWindow w = Window.GetWindow(target) as DTOWindow;
      if (w != null) w.RemObjErrors(target, rule);
    }

    /// <summary>
    /// Fails an empty value while its control is required.
    /// </summary>
    class RequiredRule : ValidationRule
    {
      public DependencyObject Target;
      public RequiredRule(DependencyObject target) : base() { Target = target; }
      public override ValidationResult Validate(object value, CultureInfo cultureInfo)
      {
        if (!(bool)Target.GetValue(IsRequiredProperty) || (value != null && !string.IsNullOrWhiteSpace(value.ToString())))
          return ValidationResult.ValidResult;
        string msg = (string)Target.GetValue(IsRequiredMsgProperty);
        return new ValidationResult(false, dto.Translate("Required: ", "Обязательно: ") + (string.IsNullOrWhiteSpace(msg) ? dto.Translate("value", "значение") : msg));
      }
    }
  }
}
