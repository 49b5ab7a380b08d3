/*
 * Builds an inclusive integer range test for one int or nullable int property, with two bound text
 * boxes for the limits. GetExpression builds From <= value <= To from FromValue and ToValue at
 * call time. Accept saves those bounds and Reject restores them.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;

namespace WPFClasses
{
    public class Filter_Integer : Filter_Condition
    {
        public int FromValue { get; set; }
        public int ToValue { get; set; }
        public DTOTextBox FromInp = new DTOTextBox() { Width = 50 };
        public DTOTextBox ToInp = new DTOTextBox() { Width = 50 };
        private int _FromValue;
        private int _ToValue;

        public Filter_Integer(Type etp, string prop)
            : base(etp, prop)
        {
            SPCondition.Children.Add(new Label() { Content = "From" });
            SPCondition.Children.Add(FromInp);
            SPCondition.Children.Add(new Label() { Content = "to" });
            SPCondition.Children.Add(ToInp);
            FromInp.SetBinding(TextBox.TextProperty, new Binding("FromValue"));
            ToInp.SetBinding(TextBox.TextProperty, new Binding("ToValue"));
        }

        public override Expression GetExpression(Expression parme)
        {
            System.Reflection.PropertyInfo Pi = EntityType.GetProperty(this.Prop);
            Expression Body = Expression.Property(parme, Pi);
            if (Pi.PropertyType.Equals(typeof(int?)))
                Body = Expression.Invoke((Expression<Func<int?, int>>)(v => (v == null ? 0 : v.Value)), Body);
            BinaryExpression left = Expression.GreaterThanOrEqual(Body, Expression.Constant(FromValue));
            BinaryExpression right = Expression.LessThanOrEqual(Body, Expression.Constant(ToValue));
            BinaryExpression body = Expression.AndAlso(left, right);
            // CompOpCombo index 0 returns the range as is and any other index negates it, so From
            // 5 to 3 matches nothing plainly and everything when negated.
            if (CompOpCombo.SelectedIndex == 0)
                return body;
            else
                return Expression.Not(body);
        }

        public override string GetConditionDescription()
        {
            return base.GetConditionDescription() + " between " + this.FromValue.ToString() + " and " + this.ToValue.ToString();
        }

        public override void Accept()
        {
            base.Accept();
            _FromValue = FromValue;
            _ToValue = ToValue;
        }

        public override void Reject()
        {
            base.Reject();
            FromValue = _FromValue;
            ToValue = _ToValue;
            // The auto-properties send no notice when set, so both names are raised after
            // restoring.
            NotifyPropertyChanged("FromValue");
            NotifyPropertyChanged("ToValue");
        }


    }

}
