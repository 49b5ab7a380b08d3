/*
 * Builds an inclusive Int64 range test for one long or nullable long property, with two wider text
 * boxes bound to FromValue and ToValue. GetExpression reads the bounds at call time. Accept and
 * Reject save and restore them through the private fields.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;
using System.Windows.Controls;

namespace WPFClasses
{
    public class Filter_Integer64 : Filter_Condition
    {
        public Int64 FromValue { get; set; }
        public Int64 ToValue { get; set; }
        public DTOTextBox FromInp = new DTOTextBox() { Width = 80 };
        public DTOTextBox ToInp = new DTOTextBox() { Width = 80 };
        private Int64 _FromValue;
        private Int64 _ToValue;

        public Filter_Integer64(Type etp, string prop)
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
            if (Pi.PropertyType.Equals(typeof(Int64?)))
                Body = Expression.Invoke((Expression<Func<Int64?, Int64>>)(v => (v == null ? 0 : v.Value)), Body);
            BinaryExpression left = Expression.GreaterThanOrEqual(Body, Expression.Constant(FromValue));
            // Both bounds are inclusive: From 10 to 20 takes in 10 and 20 themselves.
            BinaryExpression right = Expression.LessThanOrEqual(Body, Expression.Constant(ToValue));
            BinaryExpression body = Expression.AndAlso(left, right);
            // CompOpCombo index 0 keeps the test; any other index negates it.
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
            NotifyPropertyChanged("FromValue");
            // The auto-properties raise nothing when set, so both names are announced after
            // restoring.
            NotifyPropertyChanged("ToValue");
        }



    }
}
