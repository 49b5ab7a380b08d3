/*
 * Builds a text filter for one string property with three modes chosen in SearchModeCombo:
 * contains, starts with, or between two bounds. Changing the mode shows or hides the second text
 * box and its labels; the field initializers start them hidden to match the initial Contains mode.
 * GetExpression reads the mode and both text boxes when it is called. It upper-cases both the
 * property value and the search text, so matching ignores letter case. Accept stores the mode and
 * raw texts, and Reject writes them back into the controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;

namespace WPFClasses
{
    public class Filter_String : Filter_Condition
    {
        public DTOComboBox SearchModeCombo = new DTOComboBox() { Margin = new Thickness(2, 2, 2, 2) };
        public Label lbFrom = new Label() { Content = "From", Visibility = Visibility.Collapsed, Margin = new Thickness(2, 0, 0, 0) };
        public DTOTextBox String1 = new DTOTextBox() { Width = 200, Margin = new Thickness(2, 0, 0, 0) };
        public Label lbTo = new Label() { Content = "to", Visibility = Visibility.Collapsed, Margin = new Thickness(2, 0, 0, 0) };
        public DTOTextBox String2 = new DTOTextBox() { Width = 200, Visibility = Visibility.Collapsed, Margin = new Thickness(2, 0, 0, 0) };

        private string _SearchMode = "Contains";
        private string _String1 = "";
        private String _String2 = "";

        public Filter_String(Type etp, string prop)
            : base(etp, prop)
        {
            SearchModeCombo.Items.Add("Contains");
            SearchModeCombo.Items.Add("Starts with");
            SearchModeCombo.Items.Add("Between");
            SearchModeCombo.Text = "Contains";
            SPCondition.Children.Add(SearchModeCombo);
            SPCondition.Children.Add(lbFrom) ;
            SPCondition.Children.Add(String1) ;
            SPCondition.Children.Add(lbTo) ;
            SPCondition.Children.Add(String2);
            // Contains and Starts with use a single input, so the From and To labels and the
            // second box are hidden; Between shows all three.
            SearchModeCombo.SelectionChanged += (s, a) => {
                string v = SearchModeCombo.SelectedValue.ToString();
                if (v == "Contains" || v == "Starts with")
                {
                    lbFrom.Visibility = Visibility.Collapsed ;
                    lbTo.Visibility = Visibility.Collapsed;
                    String2.Visibility = Visibility.Collapsed;
                }
                if (v == "Between")
                {
                    lbFrom.Visibility = Visibility.Visible;
                    lbTo.Visibility = Visibility.Visible;
                    String2.Visibility = Visibility.Visible;
                }
            };
        }

        public override Expression GetExpression(Expression parme)
        {
            Expression Prop_Invoked = Expression.Property(parme, EntityType.GetProperty(this.Prop));
            // Upper-casing the property value here, and the trimmed search text below, makes every
            // mode ignore case: a search for ab finds Abc.
            Prop_Invoked = Expression.Invoke((Expression<Func<String, String>>)(v => v.ToUpper()), Prop_Invoked);
            switch (SearchModeCombo.Text)
            {
                case "Contains":
                    MethodCallExpression body_Co = Expression.Call(Prop_Invoked,
                        typeof(String).GetMethod("Contains", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public),
                        Expression.Constant(String1.Text.Trim().ToUpper())
                        );
                    if (CompOpCombo.SelectedIndex == 0)
                        return body_Co;
                    else
                        return Expression.Not(body_Co);
                case "Starts with":
                    MethodCallExpression body_SW = Expression.Call(Prop_Invoked,
                        typeof(String).GetMethod("StartsWith", new Type[] { typeof(String) }),
                        Expression.Constant(String1.Text.Trim().ToUpper())
                        );
                    if (CompOpCombo.SelectedIndex == 0)
                        return body_SW;
                    else
                        return Expression.Not(body_SW);
                case "Between":
                    // Between uses String.Compare, which is culture-aware and inclusive at both
                    // ends. With bounds b and d, CAT passes, while DOG fails because it sorts
                    // after D.
                    Expression<Func<String, String, bool>> body_l = ((s1, s2) => String.Compare(s1, s2) >= 0);
                    Expression<Func<String, String, bool>> body_r = ((s1, s2) => String.Compare(s1, s2) <= 0);
                    InvocationExpression body_l1 = Expression.Invoke(body_l, Prop_Invoked, Expression.Constant(String1.Text.Trim().ToUpper()));
                    InvocationExpression body_r1 = Expression.Invoke(body_r, Prop_Invoked, Expression.Constant(String2.Text.Trim().ToUpper()));
                    BinaryExpression body = Expression.AndAlso(body_l1, body_r1);
                    if (CompOpCombo.SelectedIndex == 0)
                        return body;
                    else
                        return Expression.Not(body);
                // Any mode text other than the three listed falls through to a null result.
                default: break;
            }
            return null;
        }

        public override string GetConditionDescription()
        {
            String Desc = base.GetConditionDescription();
            // The text is trimmed but keeps its case; an unknown mode returns an empty string
            // rather than the base description.
            switch (SearchModeCombo.Text)
            {
                case "Contains":
                    return Desc + " contains \"" + this.String1.Text.Trim() + "\"";
                case "Starts with":
                    return Desc + " starts with \"" + this.String1.Text.Trim() + "\"";
                case "Between":
                    return Desc + " between \"" + this.String1.Text.Trim() + " and " + String2.Text.Trim() + "\"";
                default: break;
            }
            return "";
        }

        public override void Accept()
        {
            base.Accept();
            // The raw, untrimmed texts are saved, so Reject restores exactly what was typed.
            _SearchMode = SearchModeCombo.Text;
            _String1 = String1.Text;
            _String2 = String2.Text;
        }

        public override void Reject()
        {
            base.Reject();
            // The values go straight back into the controls, so unlike the numeric filters no
            // change names are raised.
            SearchModeCombo.Text = _SearchMode;
            String1.Text = _String1;
            String2.Text = _String2;
        }


    }

}
