using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DOESHelp
{
    /// <summary>
    /// One entry of the help: shows Shown, with Member (when given) as its tip. With ForSelection
    /// a click inserts Inserted at the caret of the text box that last had focus in its window.
    /// </summary>
    public class doesHelpMethod : Button
    {
        /// <summary>
        /// The editable text box of a window that last had keyboard focus (kept on the window).
        /// </summary>
        public static readonly DependencyProperty LastTextBoxProperty = DependencyProperty.RegisterAttached("LastTextBox", typeof(TextBox), typeof(doesHelpMethod));

        static doesHelpMethod()
        {
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler((s, a) =>
            {
                Window w = Window.GetWindow((TextBox)s);
                if (w != null && !((TextBox)s).IsReadOnly) w.SetValue(LastTextBoxProperty, s);
            }));
        }

        public string Inserted;
        public bool ForSelection;

        public doesHelpMethod(string Shown, string Inserted, string Member, bool ForSelection)
        {
            this.Inserted = Inserted;
            this.ForSelection = ForSelection;
            Content = Shown;
            if (!string.IsNullOrEmpty(Member)) ToolTip = Member;
            Margin = new Thickness(2);
            Padding = new Thickness(3, 0, 3, 0);
            // Not focusable, so a click leaves the keyboard focus in the text box.
            Focusable = false;
            if (ForSelection) Cursor = Cursors.Hand;
            Click += (s, a) =>
            {
                if (!this.ForSelection) return;
                Window w = Window.GetWindow(this);
                // Before any text box was recorded, the window's focused element is taken.
                TextBox tb = w == null ? null : (w.GetValue(LastTextBoxProperty) ?? FocusManager.GetFocusedElement(w)) as TextBox;
                if (tb == null || tb.IsReadOnly || !tb.IsEnabled) return;
                // Focus comes first, so the box's own change tracking sees the insert as an edit.
                tb.Focus();
                int i = tb.CaretIndex;
                tb.Text = tb.Text.Insert(i, this.Inserted);
                tb.CaretIndex = i + this.Inserted.Length;
            };
        }
    }
}
