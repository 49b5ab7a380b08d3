/*
 * Wraps standard WPF input controls so that a user edit marks the enclosing container as modified.
 * Each control sets the same centred, left-aligned layout. When the application has a
 * "validationTemplate" resource, each control uses it as its validation error template. Text,
 * combo and date controls record their value when they get focus and compare it with the current
 * value when focus leaves; only a difference is passed to SetModified on the IModifiableContainer
 * that dtowpf.GetParentOfType returns. Radio and check boxes report on every Click instead, and
 * setting NotInDoc to true on any of these controls stops its reports.
 */
using DTOSys;

using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace WPFClasses
{
  public class DTOTextBox : TextBox
  {
    /// <summary>
    /// Registered without metadata, so it defaults to false and the control reports edits unless
    /// this is set to true.
    /// </summary>
    public static readonly DependencyProperty NotInDocProperty = DependencyProperty.Register("NotInDoc", typeof(bool), typeof(DTOTextBox));
    public bool NotInDoc { get { return (bool)GetValue(DTOTextBox.NotInDocProperty); } set { SetValue(DTOTextBox.NotInDocProperty, value); } }

    /// <summary>
    /// The text as it was when focus last arrived or after the last report; every focus-loss
    /// compare uses it as the baseline.
    /// </summary>
    private string PreviousValue = "";
    public DTOTextBox()
    {
        this.VerticalAlignment = VerticalAlignment.Center;
        this.VerticalContentAlignment = VerticalAlignment.Center;
        this.HorizontalAlignment = HorizontalAlignment.Left;
      // The resource lookup gives null when no resource has this key, and the default WPF error
      // template then stays in place.
      object validationErrorTemplate = Application.Current.Resources["validationTemplate"];
      if (validationErrorTemplate != null)
      {
        Validation.SetErrorTemplate(this, (ControlTemplate)validationErrorTemplate);
      }

      this.GotFocus += (s,a) =>
      {
        PreviousValue = Text;
      };

      // Both this handler and the PreviewLostKeyboardFocus one can run when focus leaves. Each
      // ends by setting PreviousValue to the current text, so whichever runs second finds no
      // difference and the edit is reported once.
      this.LostFocus += (s,a) =>
      {
        if (NotInDoc == false)
        {
          if (PreviousValue != Text)
          {
            // Trimming comes before the report, so an edit that only adds surrounding spaces to
            // the text is not reported.
            Text = Text.Trim();
            object parent = dtowpf.GetParentOfType(this, typeof(IModifiableContainer));
            // The difference is checked again because the first test compared the text before
            // trimming.
            if (parent != null && PreviousValue != Text) { ((IModifiableContainer)parent).SetModified(s); }
            PreviousValue = Text;
          }
        }
      };

      // Same steps as the LostFocus handler. Keyboard focus can leave to another focus scope, such
      // as a menu, while logical focus stays, and then LostFocus does not fire.
      this.PreviewLostKeyboardFocus += (s,a) =>
      {
        if (NotInDoc == false)
        {
          if (PreviousValue != Text)
          {
            Text = Text.Trim();
            object parent = dtowpf.GetParentOfType(this, typeof(IModifiableContainer));
            if (parent != null && PreviousValue != Text) { ((IModifiableContainer)parent).SetModified(s); }
            PreviousValue = Text;
          }
        }
      };

    }

  }

  public class DTOComboBox : ComboBox
  {
    public static readonly DependencyProperty NotInDocProperty = DependencyProperty.Register("NotInDoc", typeof(bool), typeof(DTOComboBox));
    public bool NotInDoc { get { return (bool)GetValue(DTOComboBox.NotInDocProperty); } set { SetValue(DTOComboBox.NotInDocProperty, value); } }

    /// <summary>
    /// Null before the first focus and again after the control unloads.
    /// </summary>
    object PreviousValue;
    public DTOComboBox()
    {
        this.VerticalAlignment = VerticalAlignment.Center;
        this.VerticalContentAlignment = VerticalAlignment.Center;
        this.HorizontalAlignment = HorizontalAlignment.Left;
      object validationErrorTemplate = Application.Current.Resources["validationTemplate"];
      if (validationErrorTemplate != null)
      {
        Validation.SetErrorTemplate(this, (ControlTemplate)validationErrorTemplate);
      }

      // After a reload the baseline is null until the next GotFocus takes a fresh one.
      this.Unloaded += (s,a) =>
      {
        PreviousValue = null;
      };  

      this.GotFocus += (s,a) =>
      {
        PreviousValue = this.SelectedValue;
      };

      this.LostFocus += (s,a) =>
      {
        if (NotInDoc == false)
        {
          // A differing SelectedValue is reported and becomes the new baseline, so the paired
          // handler that runs next sees no change.
          if (dto.IsObjectsEqual(PreviousValue, this.SelectedValue) == false)
          {
            object parent = dtowpf.GetParentOfType(this, typeof(IModifiableContainer));
            if (parent != null) { ((IModifiableContainer)parent).SetModified(s); }
            PreviousValue = this.SelectedValue;
          }
        }
      };

      this.PreviewLostKeyboardFocus += (s,a) =>
      {
        if (NotInDoc == false)
        {
          if (dto.IsObjectsEqual(PreviousValue, this.SelectedValue) == false)
          {
            object parent = dtowpf.GetParentOfType(this, typeof(IModifiableContainer));
            if (parent != null) { ((IModifiableContainer)parent).SetModified(s); }
            PreviousValue = this.SelectedValue;
          }
        }
      };

    }

  }

  public class DTORadioButton : RadioButton
  {
    public static readonly DependencyProperty NotInDocProperty = DependencyProperty.Register("NotInDoc", typeof(bool), typeof(DTORadioButton));
    public bool NotInDoc { get { return (bool)GetValue(DTORadioButton.NotInDocProperty); } set { SetValue(DTORadioButton.NotInDocProperty, value); } }
    public DTORadioButton()
    {
        this.VerticalContentAlignment = VerticalAlignment.Center;
        this.VerticalAlignment = VerticalAlignment.Center;
        this.HorizontalAlignment = HorizontalAlignment.Left;

      object validationErrorTemplate = Application.Current.Resources["validationTemplate"];
      if (validationErrorTemplate != null)
      {
        Validation.SetErrorTemplate(this, (ControlTemplate)validationErrorTemplate);
      }

      // Every click is reported, without comparing against an earlier state; clicking a radio
      // button that is already checked still marks the container modified.
      this.Click += (s,a) =>
      {
        if (NotInDoc == false)
        {
          object parent = dtowpf.GetParentOfType(this, typeof(IModifiableContainer));
          if (parent != null) { ((IModifiableContainer)parent).SetModified(s); }
        }
      };

    }

  }

  public class DTODatePicker : DatePicker
  {
    public static readonly DependencyProperty NotInDocProperty = DependencyProperty.Register("NotInDoc", typeof(bool), typeof(DTODatePicker));
    public bool NotInDoc { get { return (bool)GetValue(DTODatePicker.NotInDocProperty); } set { SetValue(DTODatePicker.NotInDocProperty, value); } }

    /// <summary>
    /// Nullable, so an empty picker counts as a value of its own.
    /// </summary>
    DateTime? PreviousValue;
    public DTODatePicker()
    {
        this.VerticalAlignment = VerticalAlignment.Center;
        this.VerticalContentAlignment = VerticalAlignment.Center;
        this.HorizontalAlignment = HorizontalAlignment.Left;

      object validationErrorTemplate = Application.Current.Resources["validationTemplate"];
      if (validationErrorTemplate != null)
      {
        Validation.SetErrorTemplate(this, (ControlTemplate)validationErrorTemplate);
      }

      // GotFocus bubbles, so focus moving onto the picker's inner parts also takes this snapshot
      // again.
      this.GotFocus += (s,a) =>
      {
        PreviousValue = SelectedDate;
      };

      this.LostFocus += (s,a) =>
      {
        if (NotInDoc == false)
        {
          // Any result other than 0 counts as a change. For example, a PreviousValue of null
          // followed by a picked date is reported.
          if (dto.CompareNullableDates(PreviousValue, SelectedDate) != 0)
          {
            object parent = dtowpf.GetParentOfType(this, typeof(IModifiableContainer));
            if (parent != null) { ((IModifiableContainer)parent).SetModified(s); }
            PreviousValue = SelectedDate;
          }
        }
      };

      this.PreviewLostKeyboardFocus += (s,a) =>
      {
        if (NotInDoc == false)
        {
          if (dto.CompareNullableDates(PreviousValue, SelectedDate) != 0)
          {
            object parent = dtowpf.GetParentOfType(this, typeof(IModifiableContainer));
            if (parent != null) { ((IModifiableContainer)parent).SetModified(s); }
            PreviousValue = SelectedDate;
          }
        }
      };
    }
  }

  public class DTOCheckBox : CheckBox
  {
    public static readonly DependencyProperty NotInDocProperty = DependencyProperty.Register("NotInDoc", typeof(bool), typeof(DTOCheckBox));
    public bool NotInDoc { get { return (bool)GetValue(DTOCheckBox.NotInDocProperty); } set { SetValue(DTOCheckBox.NotInDocProperty, value); } }
    public DTOCheckBox()
    {
        this.VerticalAlignment = VerticalAlignment.Center;
        this.VerticalContentAlignment = VerticalAlignment.Center;
        this.HorizontalAlignment = HorizontalAlignment.Left;

      object validationErrorTemplate = Application.Current.Resources["validationTemplate"];
      if (validationErrorTemplate != null)
      {
        Validation.SetErrorTemplate(this, (ControlTemplate)validationErrorTemplate);
      }

      // Each click is reported, so checking and then unchecking reports twice even though the
      // final state matches the start.
      this.Click += (s,a) =>
      {
        if (NotInDoc == false)
        {
          object parent = dtowpf.GetParentOfType(this, typeof(IModifiableContainer));
          if (parent != null) { ((IModifiableContainer)parent).SetModified(s); }
        }
      };
    }
  }

	/// <summary>
	/// Adds nothing to Grid; its constructor only runs the base constructor.
	/// </summary>
	public class DTOGrid : Grid
	{
		public DTOGrid()
		{
		}
	}

	/// <summary>
	/// Adds nothing to StackPanel; its constructor only runs the base constructor.
	/// </summary>
	public class DTOStackPanel : StackPanel
	{
		public DTOStackPanel()
		{
		}
	}
}
