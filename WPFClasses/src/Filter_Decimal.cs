/*
 * Holds two numeric range filters that follow the same shape, one for decimal and one for double
 * properties. Each constructor adds two labelled text boxes to SPCondition and binds their Text to
 * FromValue and ToValue. Those start at zero, so a fresh filter tests the range 0 to 0.
 * GetExpression reads the property through reflection, maps a null nullable value to zero, and
 * builds an inclusive From <= value <= To test joined with AndAlso. Accept and Reject save and
 * restore the bounds through the private fields, which also start at zero.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;
using System.Windows.Controls;

namespace WPFClasses
{
    public class Filter_Decimal : Filter_Condition
    {
        public decimal FromValue { get; set; }
        public decimal ToValue { get; set; }
        public DTOTextBox FromInp = new DTOTextBox() { Width = 80 };
        public DTOTextBox ToInp = new DTOTextBox() { Width = 80 };
        private decimal _FromValue;
        private decimal _ToValue;

        public Filter_Decimal(Type etp, string prop)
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
            if (Pi.PropertyType.Equals(typeof(decimal?)))
            {
                // The null-to-zero step is built node by node: a parameter v, a test against a
                // typed null constant, and a Condition. Both branches of the Condition must be
                // decimal, which is why the zero is the typed constant 0M and the other branch
                // reads Value through its getter.
                ParameterExpression Param = Expression.Parameter(typeof(decimal?), "v");
                var Condition = Expression.Condition(Expression.Equal(Param, Expression.Constant(null, typeof(decimal?))),
                    Expression.Constant(0M, typeof(decimal)), Expression.Property(Param, typeof(decimal?).GetMethod("get_Value")));
                // Because null becomes 0, a null row matches when 0 lies in the range: From -5 to
                // 10 takes it in, From 1 to 10 leaves it out.
                Body = Expression.Invoke(Expression.Lambda<Func<decimal?, decimal>>(Condition, Param), Body);
            }
            BinaryExpression left = Expression.GreaterThanOrEqual(Body, Expression.Constant(FromValue));
            // Both ends are inclusive. If From is greater than To, no row passes, and the negated
            // form then passes every row.
            BinaryExpression right = Expression.LessThanOrEqual(Body, Expression.Constant(ToValue));
            BinaryExpression body = Expression.AndAlso(left, right);
            // Index 0 of CompOpCombo keeps the range; any other index wraps it in Not.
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
            // The auto-properties raise no notice when set, so both names are announced after the
            // restore.
            NotifyPropertyChanged("FromValue");
            NotifyPropertyChanged("ToValue");
        }


    }


    public class Filter_Double : Filter_Condition
    {
        public double FromValue { get; set; }
        public double ToValue { get; set; }
        public DTOTextBox FromInp = new DTOTextBox() { Width = 80 };
        public DTOTextBox ToInp = new DTOTextBox() { Width = 80 };
        private double _FromValue;
        private double _ToValue;

        public Filter_Double(Type etp, string prop)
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
            if (Pi.PropertyType.Equals(typeof(double?)))
                Body = Expression.Invoke((Expression<Func<double?, double>>)(v => v == null ? 0.0 : v.Value), Body);
            BinaryExpression left = Expression.GreaterThanOrEqual(Body, Expression.Constant(FromValue));
            // A NaN value fails both comparisons, so it is outside the range and inside the
            // negated form.
            BinaryExpression right = Expression.LessThanOrEqual(Body, Expression.Constant(ToValue));
            BinaryExpression body = Expression.AndAlso(left, right);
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
            NotifyPropertyChanged("ToValue");
        }


    }

}
