/*
 * Builds an inclusive Int16 range test for one short or nullable short property, with two text
 * boxes bound to FromValue and ToValue. GetExpression turns those bounds into From <= value <= To
 * at call time. Accept snapshots the bounds and Reject puts the snapshot back; the snapshot is
 * zero until the first Accept.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;
using System.Windows.Controls;

namespace WPFClasses
{
    public class Filter_Integer16 : Filter_Condition
    {
        public Int16 FromValue { get; set; }
        public Int16 ToValue { get; set; }
        public DTOTextBox FromInp = new DTOTextBox() { Width = 50 };
        public DTOTextBox ToInp = new DTOTextBox() { Width = 50 };
        private Int16 _FromValue;
        private Int16 _ToValue;

        public Filter_Integer16(Type etp, string prop)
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
            if (Pi.PropertyType.Equals(typeof(Int16?)))
            {
                // The null check is built by hand. Expression.Condition needs both branches to
                // have one type, so the zero is a constant typed Int16 and the other branch reads
                // Value through its getter.
                ParameterExpression Param = Expression.Parameter(typeof(Int16?), "v");
                var Condition = Expression.Condition(Expression.Equal(Param, Expression.Constant(null, typeof(Int16?))),
                    Expression.Constant((Int16)0, typeof(Int16)), Expression.Property(Param, typeof(Int16?).GetMethod("get_Value")));
                // Invoking the lambda on the property makes null rows compare as 0, so they match
                // when 0 is in the range.
                Body = Expression.Invoke(Expression.Lambda<Func<Int16?, Int16>>(Condition, Param), Body);
            }

            BinaryExpression left = Expression.GreaterThanOrEqual(Body, Expression.Constant(FromValue));
            BinaryExpression right = Expression.LessThanOrEqual(Body, Expression.Constant(ToValue));
            BinaryExpression body = Expression.AndAlso(left, right);
            // Index 0 keeps the test; any other CompOpCombo index wraps it in Not.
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
            // The plain auto-properties raise nothing when set, so both names are raised here
            // after the restore.
            NotifyPropertyChanged("ToValue");
        }

    }
}
