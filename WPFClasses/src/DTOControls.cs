using DTOSys;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WPFClasses
{
  /// <summary>
  /// A container that is told when one of its inputs was edited (WPF_UserControlGrid,
  /// WPF_UserControStackPanel).
  /// </summary>
  public interface IModifiableContainer
  {
    void SetModified(object source);
  }

  /* WPF CONTROLS UNDER THE LIBRARY'S NAMES */
  public class DTOLabel : Label
  {
    public DTOLabel() : base() { }
  }
  public class DTOTextBlock : TextBlock
  {
    public DTOTextBlock() : base() { }
  }
  public class DTODataGrid : DataGrid
  {
    public DTODataGrid() : base() { }
  }
  public class DTOTabControl : TabControl
  {
    public DTOTabControl() : base() { }
  }
  public class DTOTabItem : TabItem
  {
    public DTOTabItem() : base() { }
  }

  public class DTOButton : Button
  {
    public DTOButton() : base() { }

    /// <summary>
    /// Puts the image at the absolute URI ImgUrl on the button. With KeepContent the image goes
    /// left of the current content, otherwise it replaces the content.
    /// </summary>
    public void AddImage(string ImgUrl, bool KeepContent)
    {
      DTOImage img = new DTOImage() { Stretch = Stretch.None, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
      img.Source = new BitmapImage(new Uri(ImgUrl, UriKind.Absolute));
      RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
      if (KeepContent && Content != null)
      {
        object c = Content;
        Content = null;
        DTOStackPanel sp = new DTOStackPanel() { Orientation = Orientation.Horizontal };
        sp.Children.Add(img);
        sp.Children.Add(c is UIElement ? (UIElement)c : new DTOTextBlock() { Text = c.ToString(), VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(3, 0, 0, 0) });
        Content = sp;
      }
      else Content = img;
    }
  }

  /// <summary>
  /// Masked input whose Text can be bound (PasswordBox.Password cannot). Reports a changed value
  /// to its containing IModifiableContainer when focus leaves, unless NotInDoc is set.
  /// </summary>
  public class DTOPassword : UserControl
  {
    public static readonly DependencyProperty NotInDocProperty = DependencyProperty.Register("NotInDoc", typeof(bool), typeof(DTOPassword));
    public bool NotInDoc { get { return (bool)GetValue(DTOPassword.NotInDocProperty); } set { SetValue(DTOPassword.NotInDocProperty, value); } }

    public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(DTOPassword),
      new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (s, a) =>
      {
        DTOPassword p = (DTOPassword)s;
        string v = (string)a.NewValue ?? "";
        if (p.PWD.Password != v) p.PWD.Password = v;
      }));
    public string Text { get { return (string)GetValue(DTOPassword.TextProperty); } set { SetValue(DTOPassword.TextProperty, value); } }

    public PasswordBox PWD = new PasswordBox() { VerticalContentAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch };
    private string PreviousValue = "";
    public DTOPassword()
    {
      this.VerticalAlignment = VerticalAlignment.Center;
      this.HorizontalAlignment = HorizontalAlignment.Left;
      // Focus and Tab go to the inner box.
      this.Focusable = false;
      this.IsTabStop = false;
      this.Content = PWD;
      object validationErrorTemplate = Application.Current?.Resources["validationTemplate"];
      if (validationErrorTemplate != null)
      {
        Validation.SetErrorTemplate(this, (ControlTemplate)validationErrorTemplate);
      }

      PWD.PasswordChanged += (s, a) =>
      {
        if (Text != PWD.Password) Text = PWD.Password;
      };
      this.GotFocus += (s, a) =>
      {
        PreviousValue = Text;
      };
      this.LostFocus += (s, a) =>
      {
        if (NotInDoc == false && PreviousValue != Text)
        {
          object parent = dtowpf.GetParentOfType(this, typeof(IModifiableContainer));
          if (parent != null) { ((IModifiableContainer)parent).SetModified(this); }
          PreviousValue = Text;
        }
      };
    }
  }

  /// <summary>
  /// Date and time input: the date picker ctrDate and a time box (HH:mm:ss) edit one bindable
  /// SelectedDate. Reports a changed value to its container when focus leaves, as DTODatePicker.
  /// </summary>
  public class DTODateTimePicker : StackPanel
  {
    public static readonly DependencyProperty NotInDocProperty = DependencyProperty.Register("NotInDoc", typeof(bool), typeof(DTODateTimePicker));
    public bool NotInDoc { get { return (bool)GetValue(DTODateTimePicker.NotInDocProperty); } set { SetValue(DTODateTimePicker.NotInDocProperty, value); } }

    public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register("SelectedDate", typeof(DateTime?), typeof(DTODateTimePicker),
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (s, a) => ((DTODateTimePicker)s).ShowValue()));
    public DateTime? SelectedDate { get { return (DateTime?)GetValue(DTODateTimePicker.SelectedDateProperty); } set { SetValue(DTODateTimePicker.SelectedDateProperty, value); } }

    public DatePicker ctrDate = new DatePicker() { VerticalAlignment = VerticalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center };
    public TextBox ctrTime = new TextBox() { Width = 60, Margin = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center };
    bool showing = false;
    DateTime? PreviousValue;

    public DTODateTimePicker()
    {
      this.Orientation = Orientation.Horizontal;
      this.VerticalAlignment = VerticalAlignment.Center;
      this.HorizontalAlignment = HorizontalAlignment.Left;
      Children.Add(ctrDate);
      Children.Add(ctrTime);
      object validationErrorTemplate = Application.Current?.Resources["validationTemplate"];
      if (validationErrorTemplate != null)
      {
        Validation.SetErrorTemplate(this, (ControlTemplate)validationErrorTemplate);
      }
      ShowValue();

      ctrDate.SelectedDateChanged += (s, a) => ReadValue();
      ctrTime.LostFocus += (s, a) => ReadValue();

      this.GotFocus += (s, a) =>
      {
        PreviousValue = SelectedDate;
      };
      this.LostFocus += (s, a) =>
      {
        if (NotInDoc == false && dto.CompareNullableDates(PreviousValue, SelectedDate) != 0)
        {
          object parent = dtowpf.GetParentOfType(this, typeof(IModifiableContainer));
          if (parent != null) { ((IModifiableContainer)parent).SetModified(this); }
          PreviousValue = SelectedDate;
        }
      };
    }

    void ShowValue()
    {
      showing = true;
      // DateTime.MinValue is "no date" too (dto.IsDateTimeEmpty).
      bool empty = dto.IsDateTimeEmpty(SelectedDate);
      ctrDate.SelectedDate = empty ? (DateTime?)null : SelectedDate.Value.Date;
      ctrTime.Text = empty ? "" : SelectedDate.Value.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
      showing = false;
    }

    /// <summary>
    /// No date gives null; a blank time is midnight; a time that does not read as one keeps the
    /// previous time of day.
    /// </summary>
    void ReadValue()
    {
      if (showing) return;
      if (ctrDate.SelectedDate == null) SelectedDate = null;
      else
      {
        TimeSpan t = TimeSpan.Zero;
        if (!string.IsNullOrWhiteSpace(ctrTime.Text) && (!TimeSpan.TryParse(ctrTime.Text.Trim(), CultureInfo.InvariantCulture, out t) || t < TimeSpan.Zero || t.TotalDays >= 1))
          t = SelectedDate == null ? TimeSpan.Zero : SelectedDate.Value.TimeOfDay;
        SelectedDate = ctrDate.SelectedDate.Value.Date + t;
      }
      ShowValue();
    }
  }
}
