/*
 * Boolean filter condition: a checkbox picks Yes or No, Accept snapshots its state and Reject
 * restores it, and GetExpression tests the property for equality against the checked state,
 * flipping the constant when the second comparison operator is chosen.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using Expression = System.Linq.Expressions.Expression;

namespace WPFClasses
    {
    public class Filter_Bool : Filter_Condition
        {
        public DTOCheckBox Yes = new DTOCheckBox() { Margin = new Thickness(20, 0, 0, 0) };
        public Filter_Bool(Type etp, string prop) : base(etp, prop)
            {
            Children.Add(Yes);
            SetRow(Yes, 1);
            }

        /// <summary>
        /// Checkbox state as of the last Accept; Reject puts it back.
        /// </summary>
        bool _Yes; 
        public override void Accept()
            {
            base.Accept();
            _Yes = Yes.IsChecked == true;
            }

        public override void Reject()
            {
            base.Reject();
            Yes.IsChecked = _Yes;
            }

        public override string GetConditionDescription()
            {
            return base.GetConditionDescription() + (Yes.IsChecked == true ? "Yes" : "No") ;
            }

        public override Expression GetExpression(Expression parme)
            {
            PropertyInfo pi = EntityType.GetProperty(Prop);
            Expression ppath = Expression.Property(parme, pi);
            /*
             Если свойство nullable boolean - вставляем выражение сравнения, если null, то false иначе true 
             */
            if (pi.PropertyType.Equals(typeof(Boolean?)))
                {
                // For bool? the value goes through an inline lambda that maps null and false to
                // false and true to true, so the comparison below is always between plain bools;
                // e.g. a null value against an unchecked box gives false == false, a match.
                var p = Expression.Parameter(typeof(Boolean?), "v");
                ppath = Expression.Invoke( Expression.Lambda<Func<Boolean?,bool>>( Expression.Condition(
                    Expression.OrElse(Expression.Equal(p,Expression.Constant(((Boolean?)null), typeof(Boolean?))),
                                            Expression.Equal(Expression.Property(p,typeof(Boolean?).GetMethod("get_Value", new Type[] { })),Expression.Constant(false)))
                        ,Expression.Constant(false),Expression.Constant(true))   
                    ,p)
                    ,ppath);
                }
            // Index 0 is "="; otherwise ("<>") the property is compared to the negated checkbox,
            // e.g. checked with "<>" tests property == false.
            if (CompOpCombo.SelectedIndex == 0)
                return Expression.Equal(ppath, Expression.Constant(Yes.IsChecked == true));
            return Expression.Equal(ppath, Expression.Constant(Yes.IsChecked == true ? false : true));
            }
        }
    }
