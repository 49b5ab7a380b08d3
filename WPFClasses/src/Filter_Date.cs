/*
 * Builds a date-range test for one property of an entity type as a LINQ expression node, with two
 * date pickers for the bounds. The constructor adds the labelled pickers to SPCondition and binds
 * them by path to FromValue and ToValue. GetExpression reads those values when it is called, so
 * the result reflects whatever they hold at that moment. Accept copies the bounds into the private
 * fields and Reject copies them back, so the pair is a snapshot for undoing edits.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;

namespace WPFClasses
{
    public class Filter_Date : Filter_Condition
    {
        public DateTime FromValue { get; set; }
        public DateTime ToValue { get; set; }
        public DatePicker FromInp = new DatePicker() { DisplayDate = DateTime.Now };
        public DatePicker ToInp = new DatePicker() { DisplayDate = DateTime.Now };
        private DateTime _FromValue = DateTime.MinValue;
        private DateTime _ToValue = DateTime.MinValue;

        public Filter_Date(Type etp, string prop)
            : base(etp, prop)
        {
            FromValue = DateTime.MinValue;
            ToValue = DateTime.Now;
            // Reject before any Accept returns to this range.
            _ToValue = ToValue;
            SPCondition.Children.Add(new Label() { Content = "From" });
            SPCondition.Children.Add(FromInp);
            SPCondition.Children.Add(new Label() { Content = "to" });
            SPCondition.Children.Add(ToInp);
            FromInp.SetBinding(DatePicker.SelectedDateProperty, new Binding("FromValue"));
            ToInp.SetBinding(DatePicker.SelectedDateProperty, new Binding("ToValue"));
        }

        public override Expression GetExpression(Expression parme)
        {
            System.Reflection.PropertyInfo Pi = EntityType.GetProperty(this.Prop);
            Expression Body = Expression.Property(parme, Pi);
            // A null nullable date is read as DateTime.MinValue, so with the default From of
            // MinValue, null rows fall inside the range.
            if (Pi.PropertyType.Equals(typeof(DateTime?)))
                Body = Expression.Invoke((Expression<Func<DateTime?, DateTime>>)(v => v == null ? DateTime.MinValue : v.Value), Body);
            // A date picked in the picker carries a midnight time, so the range runs to the start of
            // the next day and takes in the whole To day.
            BinaryExpression left = Expression.GreaterThanOrEqual(Body, Expression.Constant(FromValue));
            BinaryExpression right = Expression.LessThan(Body, Expression.Constant(ToValue.Date.AddDays(1)));
            BinaryExpression body = Expression.AndAlso(left, right);
            // Index 0 of CompOpCombo keeps the range test; any other index negates it.
            if (CompOpCombo.SelectedIndex == 0)
                return body;
            else
                return Expression.Not(body);
        }

        public override string GetConditionDescription()
        {
            // Both bounds print through DateTime.ToString, in the current culture and with their
            // time part.
            return base.GetConditionDescription() + " between " + FromValue.ToString() + " and " + ToValue.ToString();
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
            // The auto-properties raise nothing when set, so each name is announced here after
            // both are restored.
            NotifyPropertyChanged("FromValue");
            NotifyPropertyChanged("ToValue");
        }


    }

}
