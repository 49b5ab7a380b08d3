/*
 * Builds a WPF help panel for an expression and script language. The panel is a Grid of stacked
 * rows: a formatted syntax summary, a link that opens the documentation through the shell, and a
 * series of wrap panels of method entries. Some entries are listed by hand. Others are generated
 * by reflection over string, int, decimal, Math and DateTime through
 * doesHelpMethods.AddTypeMethods. All content is built in the doesHelp constructor, so no further
 * calls are needed after construction. A running row counter places each panel in the row it has
 * just added.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Input;
using System.Diagnostics;
using System.Reflection;

namespace DOESHelp
{
    /// <summary>
    /// WrapPanel that holds method entries for one type. Callers add their own caption labels
    /// first, then call AddTypeMethods to append the generated entries after them.
    /// </summary>
    public class doesHelpMethods : WrapPanel
    {
        /// <summary>
        /// Sets a white background and a larger top margin, matching the hand-built wrap panels in
        /// doesHelp.
        /// </summary>
        public doesHelpMethods()
        {
            Background = new SolidColorBrush(Colors.White);
            Margin = new Thickness(3, 10, 3, 3);
        }

        /// <summary>
        /// Appends one doesHelpMethod per distinct public method name of tp: first all instance
        /// names, then all static names. Because overloads share a name, Distinct collapses them to
        /// one entry each. Reflection gives no fixed order, so the entry order within each group is
        /// whatever GetMethods returns. Property accessors such as get_Length, and operator methods
        /// such as op_Addition, are ordinary methods to reflection, so they appear as well. forsel
        /// is passed unchanged to every entry.
        /// </summary>
        public void AddTypeMethods(Type tp, bool forsel = true)
        {
            // Instance entries use ".Name()" as both the shown and inserted text, so they are
            // meant to follow a value. Without DeclaredOnly, inherited object members such as
            // ToString and GetHashCode are included. This also applies to a static class like
            // System.Math, which has no instance methods of its own.
            foreach (string m in (from mi in tp.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public) select mi.Name).Distinct()) { Children.Add(new doesHelpMethod("."+m+"()", "."+m + "()", tp.FullName + "." + m, forsel)); }
            // Static entries show "Name()" but insert the prefixed form built from the type's full
            // name. For example, typeof(System.Math) with Abs gives the shown text "Abs()", the
            // inserted text "#System.Math^Abs()" and the qualified name "System.Math.Abs".
            foreach (string m in (from mi in tp.GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public) select mi.Name).Distinct()) { Children.Add(new doesHelpMethod(m + "()", "#"+tp.FullName + "^" + m + "()", tp.FullName + "." + m, forsel)); }
        }


    }



    /// <summary>
    /// Complete help view. The constructor fills eleven rows: the syntax text in row 0, the link in
    /// row 1, and nine method panels in rows 2 to 10.
    /// </summary>
    public class doesHelp : Grid
    {
        /// <summary>
        /// Field initializers run before the constructor body, so Header already exists when the
        /// constructor appends its Inlines. Wrapping lets the long lines reflow to the panel width.
        /// </summary>
        public TextBlock Header = new TextBlock() { TextWrapping = TextWrapping.Wrap };
        /// <summary>
        /// Styled by hand to look like a hyperlink (blue, underlined, hand cursor). It is a plain
        /// TextBlock, so its click handler is attached in the constructor.
        /// </summary>
        public TextBlock Link = new TextBlock() { Text = "Dynamic Objects Expressions and Scripts in Dot-Net", Foreground = new SolidColorBrush(Colors.Blue), Cursor = Cursors.Hand, TextDecorations = TextDecorations.Underline, VerticalAlignment = VerticalAlignment.Center };
        /// <summary>
        /// ForSelection changes every panel caption to include the click-to-insert hint, and it is
        /// passed on to every method entry. It defaults to true.
        /// </summary>
        public doesHelp(bool ForSelection = true)
        {

            // Each RowDefinition is added without a height, so it gets the default star sizing.
            // The number of definitions must stay equal to the highest row index used plus one.
            // Grid clamps an out-of-range row to the last row, so a missing definition would stack
            // panels in the same cell.
            RowDefinitions.Add(new RowDefinition());
            // The text is built from Runs so that parts can be coloured or bolded separately. Line
            // breaks and indentation come from the embedded \r\n and \t characters, not from
            // separate elements.
            Header.Inlines.Add(new Run("Syntax elements are possible:\r\n"));
            Header.Inlines.Add(new Run("\t- Any simple expression like (a+b)\r\n") { Foreground = new SolidColorBrush(Color.FromArgb(255, 70, 100, 100)) });
            Header.Inlines.Add(new Run("\t- Constants:\r\n") { Foreground = new SolidColorBrush(Color.FromArgb(255, 70, 100, 100)) });
            Header.Inlines.Add(new Run("\t\t 1  10  535") { FontWeight = FontWeights.Bold }); Header.Inlines.Add(new Run(" - int;\r\n") { Foreground = new SolidColorBrush(Color.FromArgb(255, 70, 155, 200)) });
            Header.Inlines.Add(new Run("\t\t 1.0  10.4  535.865") { FontWeight = FontWeights.Bold }); Header.Inlines.Add(new Run(" - Decimal;\r\n") { Foreground = new SolidColorBrush(Color.FromArgb(255, 70, 155, 200)) });
            Header.Inlines.Add(new Run("\t\t \"String\"") { FontWeight = FontWeights.Bold }); Header.Inlines.Add(new Run(" - String;\r\n") { Foreground = new SolidColorBrush(Color.FromArgb(255, 70, 155, 200)) });
            Header.Inlines.Add(new Run("\t\t {YYYY-MM-DD HH:MM:SS}") { FontWeight = FontWeights.Bold }); Header.Inlines.Add(new Run(" - DateTime;\r\n") { Foreground = new SolidColorBrush(Color.FromArgb(255, 70, 155, 200)) });
            Header.Inlines.Add(new Run("\t\t True or Falce") { FontWeight = FontWeights.Bold }); Header.Inlines.Add(new Run(" - bool.\r\n") { Foreground = new SolidColorBrush(Color.FromArgb(255, 70, 155, 200)) });
            // The bold example shows the same "#Namespace^Type.Method" insertion form that the
            // hand-written Math and DateTime rows below use.
            Header.Inlines.Add(new Run("\t- Methods call. Use Net-Framework assemblies and c# syntax ( cVar.Trim().ToUpper() ... Math.Abs(nVar) ... ). To optimize speed, static methods must be with prefix #Assembly^  , for example: ") { Foreground = new SolidColorBrush(Color.FromArgb(255, 70, 100, 100)) }); Header.Inlines.Add(new Run("#System^Math.Round(10.1,0);\r\n ") { FontWeight = FontWeights.Bold });
            Header.Inlines.Add(new Run("\t- Variables without declaration. Var1=57.34; Var2=\"abc\";\r\n") { Foreground = new SolidColorBrush(Color.FromArgb(255, 70, 100, 100)) });
            Header.Inlines.Add(new Run("\r\nSimple expression has one line without semicolons. The result of evaluation will be used."));
            Header.Inlines.Add(new Run("\r\nTo write script separate commands with semicolons. To return value use syntax 'Return'. For example: "));
            Header.Inlines.Add(new Run("Var v1=10; Var v2=20; Return v1+v2;") { FontWeight = FontWeights.Bold });
            Header.Inlines.Add(new Run("\r\nAlso possible in scripts:\r\n"));
            Header.Inlines.Add(new Run("\t if boolean_expression; else; end;\r\n") { Foreground = new SolidColorBrush(Color.FromArgb(255, 70, 155, 200)) });
            Header.Inlines.Add(new Run("\t while boolean_expression; continue; break; end;\r\n") { Foreground = new SolidColorBrush(Color.FromArgb(255, 70, 155, 200)) });
            // No Grid.SetRow call is made here, so Header stays in the default row 0.
            Children.Add(Header);

            RowDefinitions.Add(new RowDefinition());
            StackPanel dp = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(3, 10, 3, 3) };
            dp.Children.Add(new Label() { Content = "Documentation is here :", VerticalAlignment = VerticalAlignment.Center });
            dp.Children.Add(Link);
            // The label and link are grouped in a horizontal StackPanel so they share row 1.
            Children.Add(dp); Grid.SetRow(dp, 1);


            // PreviewMouseUp fires on release of any mouse button, so any click opens the page.
            // UseShellExecute is needed for the shell to hand an address to the default handler,
            // rather than treat it as an executable.
            Link.PreviewMouseUp += (s, a) => { Process.Start(new ProcessStartInfo("http://help.example") { UseShellExecute = true }); };


            // A single brush instance is shared by the captions of the Functions, String, Math and
            // DateTime panels.
            SolidColorBrush sspk = new SolidColorBrush(Color.FromArgb(255, 200, 155, 70));
            // Row counter for the method panels. It starts at 2 because rows 0 and 1 are already
            // used. Each panel below adds one RowDefinition, calls Grid.SetRow with n, then
            // increments n, and these three steps must stay together.
            int n = 2;

            RowDefinitions.Add(new RowDefinition());
            WrapPanel wpo = new WrapPanel() { Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)), Margin = new Thickness(3, 10, 3, 3) };
            wpo.Children.Add(new Label() { Content = "Functions "+(ForSelection?"(Click to insert into expression) :": ":"), Foreground = sspk });
            // Built-in functions are inserted with commas that mark the argument slots: two for
            // Bigger and Smaller, three for iif.
            wpo.Children.Add(new doesHelpMethod("Bigger(e1,e2)", "Bigger(,)", "", ForSelection));
            wpo.Children.Add(new doesHelpMethod("iif(le,e1,e2)", "iif(,,)", "", ForSelection));
            wpo.Children.Add(new doesHelpMethod("Smaller(e1,e2)", "Smaller(,)", "", ForSelection));
            Children.Add(wpo); Grid.SetRow(wpo, n); n++;

            RowDefinitions.Add(new RowDefinition());
            WrapPanel wpt = new WrapPanel() { Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)), Margin = new Thickness(3, 10, 3, 3) };
            wpt.Children.Add(new Label() { Padding = new Thickness(2,0,0,0), VerticalAlignment = VerticalAlignment.Center, Content = "Common", Foreground = sspk });
            wpt.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "String", Foreground = new SolidColorBrush(Colors.Red), FontWeight = FontWeights.Bold });
            wpt.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "methods " + (ForSelection ? "(Click to insert into expression) :" : ":"), Foreground = sspk });
            // Hand-picked string members use the instance form with a leading dot, which is the
            // same shape AddTypeMethods generates for instance methods.
            wpt.Children.Add(new doesHelpMethod(".Trim()", ".Trim()", "System.String.Trim", ForSelection));
            wpt.Children.Add(new doesHelpMethod(".TrimStart()", ".TrimStart()", "System.String.TrimStart", ForSelection));
            wpt.Children.Add(new doesHelpMethod(".TrimEnd()", ".TrimEnd()", "System.String.TrimEnd", ForSelection));
            wpt.Children.Add(new doesHelpMethod(".ToLower()", ".ToLower()", "System.String.ToLower", ForSelection));
            wpt.Children.Add(new doesHelpMethod(".ToUpper()", ".ToUpper()", "System.String.ToUpper", ForSelection));
            wpt.Children.Add(new doesHelpMethod(".Replace()", ".Replace()", "System.String.Replace", ForSelection));
            wpt.Children.Add(new doesHelpMethod(".StartsWith()", ".StartsWith()", "System.String.StartsWith", ForSelection));
            wpt.Children.Add(new doesHelpMethod(".EndsWith()", ".EndsWith()", "System.String.EndsWith", ForSelection));
            Children.Add(wpt); Grid.SetRow(wpt, n); n++;


            RowDefinitions.Add(new RowDefinition());
            WrapPanel wpm = new WrapPanel() { Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)), Margin = new Thickness(3, 10, 3, 3) };
            wpm.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "Common", Foreground = sspk });
            wpm.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "Math", Foreground = new SolidColorBrush(Colors.Red), FontWeight = FontWeights.Bold });
            wpm.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "methods " + (ForSelection ? "(Click to insert into expression) :" : ":"), Foreground = sspk });
            // Static Math calls are shown short ("Math.Abs()"), but the inserted text carries the
            // "#System^" prefix described in the header.
            wpm.Children.Add(new doesHelpMethod("Math.Abs()", "#System^Math.Abs()", "System.Math.Abs", ForSelection));
            wpm.Children.Add(new doesHelpMethod("Math.Cos()", "#System^Math.Cos()", "System.Math.Cos", ForSelection));
            wpm.Children.Add(new doesHelpMethod("Math.Ceiling()", "#System^Math.Ceiling()", "System.Math.Ceiling", ForSelection));
            wpm.Children.Add(new doesHelpMethod("Math.DivRem()", "#System^Math.DivRem()", "System.Math.DivRem", ForSelection));
            wpm.Children.Add(new doesHelpMethod("Math.Floor()", "#System^Math.Floor()", "System.Math.Floor", ForSelection));
            wpm.Children.Add(new doesHelpMethod("Math.Max()", "#System^Math.Max()", "System.Math.Max", ForSelection));
            wpm.Children.Add(new doesHelpMethod("Math.Min()", "#System^Math.Min()", "System.Math.Min", ForSelection));
            wpm.Children.Add(new doesHelpMethod("Math.Pow()", "#System^Math.Pow()", "System.Math.Pow", ForSelection));
            wpm.Children.Add(new doesHelpMethod("Math.Round()", "#System^Math.Round()", "System.Math.Round", ForSelection));
            wpm.Children.Add(new doesHelpMethod("Math.Sin()", "#System^Math.Sin()", "System.Math.Sin", ForSelection));
            wpm.Children.Add(new doesHelpMethod("Math.Sqrt()", "#System^Math.Sqrt()", "System.Math.Sqrt", ForSelection));
            wpm.Children.Add(new doesHelpMethod("Math.Truncate()", "#System^Math.Truncate()", "System.Math.Truncate", ForSelection));
            Children.Add(wpm); Grid.SetRow(wpm, n); n++;


            RowDefinitions.Add(new RowDefinition());
            WrapPanel wpd = new WrapPanel() { Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)), Margin = new Thickness(3, 10, 3, 3) };
            wpd.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "Common", Foreground = sspk });
            wpd.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "DateTime", Foreground = new SolidColorBrush(Colors.Red), FontWeight = FontWeights.Bold });
            wpd.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "methods " + (ForSelection ? "(Click to insert into expression) :" : ":"), Foreground = sspk });
            // Now and Today are static properties, so they are inserted with the prefix but
            // without parentheses.
            wpd.Children.Add(new doesHelpMethod("DateTime.Now", "#System^DateTime.Now", "System.DateTime.Now", ForSelection));
            wpd.Children.Add(new doesHelpMethod("DateTime.Today", "#System^DateTime.Today", "System.DateTime.Today", ForSelection));
            // Date parts are instance properties, so they take a leading dot and no parentheses.
            // The Add* entries further down are methods and keep their parentheses.
            wpd.Children.Add(new doesHelpMethod(".Year", ".Year", "System.DateTime.Year", ForSelection));
            wpd.Children.Add(new doesHelpMethod(".Month", ".Month", "System.DateTime.Month", ForSelection));
            wpd.Children.Add(new doesHelpMethod(".Day", ".Day", "System.DateTime.Day", ForSelection));
            wpd.Children.Add(new doesHelpMethod(".Hour", ".Hour", "System.DateTime.Hour", ForSelection));
            wpd.Children.Add(new doesHelpMethod(".Minute", ".Minute", "System.DateTime.Minute", ForSelection));
            wpd.Children.Add(new doesHelpMethod(".Second", ".Second", "System.DateTime.Second", ForSelection));
            wpd.Children.Add(new doesHelpMethod(".AddDays()", ".AddDays()", "System.DateTime.AddDays", ForSelection));
            wpd.Children.Add(new doesHelpMethod(".AddHours()", ".AddHours()", "System.DateTime.AddHours", ForSelection));
            wpd.Children.Add(new doesHelpMethod(".AddMinutes()", ".AddMinutes()", "System.DateTime.AddMinutes", ForSelection));
            wpd.Children.Add(new doesHelpMethod(".AddSeconds()", ".AddSeconds()", "System.DateTime.AddSeconds", ForSelection));
            Children.Add(wpd); Grid.SetRow(wpd, n); n++;

            RowDefinitions.Add(new RowDefinition());
            // The generated panels use doesHelpMethods. Caption labels are added before
            // AddTypeMethods so that they come first in the wrap order.
            doesHelpMethods dhmtx = new doesHelpMethods();
            dhmtx.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "Methods for", Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 128, 0)) });
            dhmtx.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "Strings", Foreground = new SolidColorBrush(Colors.Red), FontWeight = FontWeights.Bold });
            dhmtx.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = ForSelection ? "(Click to insert into expression) :" : ":", Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 128, 0)) });
            // Lists every distinct public string method name, including those already listed by
            // hand in the String row, so some names appear in both places.
            dhmtx.AddTypeMethods(typeof(string),ForSelection);
            Children.Add(dhmtx); Grid.SetRow(dhmtx, n); n++;
            RowDefinitions.Add(new RowDefinition());
            doesHelpMethods dhmti = new doesHelpMethods();
            dhmti.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "Methods for", Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 128, 0)) });
            dhmti.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "Integers", Foreground = new SolidColorBrush(Colors.Red), FontWeight = FontWeights.Bold });
            dhmti.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = ForSelection ? "(Click to insert into expression) :" : ":", Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 128, 0)) });
            // For int, the generated instance names include CompareTo, Equals and ToString. The
            // static group includes Parse and TryParse.
            dhmti.AddTypeMethods(typeof(int),ForSelection);
            Children.Add(dhmti); Grid.SetRow(dhmti, n); n++;
            RowDefinitions.Add(new RowDefinition());
            doesHelpMethods dhmts = new doesHelpMethods();
            dhmts.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "Methods for", Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 128, 0)) });
            dhmts.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "Decimals", Foreground = new SolidColorBrush(Colors.Red), FontWeight = FontWeights.Bold });
            dhmts.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = ForSelection ? "(Click to insert into expression) :" : ":", Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 128, 0)) });
            // For decimal, the static group also includes its operator methods, such as
            // op_Addition, because reflection returns them as public static methods.
            dhmts.AddTypeMethods(typeof(decimal), ForSelection);
            Children.Add(dhmts); Grid.SetRow(dhmts, n); n++;
            RowDefinitions.Add(new RowDefinition());
            doesHelpMethods dhmtd = new doesHelpMethods();
            dhmtd.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "Static Math methods for", Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 128, 0)) });
            dhmtd.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "Decimals or Integers", Foreground = new SolidColorBrush(Colors.Red), FontWeight = FontWeights.Bold });
            dhmtd.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = ForSelection ? "(Click to insert into expression) :" : ":", Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 128, 0)) });
            // Math entries come almost entirely from the static loop, with inherited object
            // members as the only instance entries. Their inserted text uses
            // "#System.Math^Name()", not the "#System^Math.Name()" form of the hand-written Math
            // row.
            dhmtd.AddTypeMethods(typeof(System.Math), ForSelection);
            Children.Add(dhmtd); Grid.SetRow(dhmtd, n); n++;
            RowDefinitions.Add(new RowDefinition());
            doesHelpMethods dhmtdt = new doesHelpMethods();
            dhmtdt.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "Methods for", Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 128, 0)) });
            dhmtdt.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = "DateTimes", Foreground = new SolidColorBrush(Colors.Red), FontWeight = FontWeights.Bold });
            dhmtdt.Children.Add(new Label() { Padding = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Content = ForSelection ? "(Click to insert into expression) :" : ":", Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 128, 0)) });
            // The DateTime panel is the last row, so n ends at 11, which equals the number of
            // RowDefinitions added.
            dhmtdt.AddTypeMethods(typeof(DateTime), ForSelection);
            Children.Add(dhmtdt); Grid.SetRow(dhmtdt, n); n++;
        }
    }
}
