/*
 * Provides a decimal range filter condition with two text boxes whose values become a
 * parameterised SQL comparison for the selected database dialect. The text boxes are bound to
 * FromValue and ToValue. GetExpression always writes both bounds into the shared parameter list
 * and returns the column tests. Accept and Reject commit or roll back the values through private
 * copies. ToXElement and FromXElement save and load the values as XML attributes.
 */
using WPFClasses;
using DTOSys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace WPFFilters
{
    public class DTFilter_Decimal : DTFilter_Condition
    {
        /// <summary>
        /// The bindings set no Source, so they resolve against the text boxes' inherited
        /// DataContext.
        /// </summary>
        public DTFilter_Decimal(DTFilter_DT etp, string prop) : base(etp, prop)
        {
            SPCondition.Children.Add(new Label() { Content = "From" });
            SPCondition.Children.Add(FromInp);
            SPCondition.Children.Add(new Label() { Content = "to" });
            SPCondition.Children.Add(ToInp);
            FromInp.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding("FromValue"));
            ToInp.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding("ToValue"));
        }

        /// <summary>
        /// Committed copies of the bounds; Reject restores them.
        /// </summary>
        private decimal _FromValue;
        private decimal _ToValue;

        /// <summary>
        /// Fixed-width entry boxes for the lower and upper bounds.
        /// </summary>
        public DTOTextBox FromInp = new DTOTextBox() { Width = 80 };
        public DTOTextBox ToInp = new DTOTextBox() { Width = 80 };

        public decimal FromValue { get; set; }
        public decimal ToValue { get; set; }

        /// <summary>
        /// Unlike the date filter, this always emits both comparisons, so a bound left at its
        /// default of 0 still takes part in the test.
        /// </summary>
        public override string GetExpression(string alias, List<DataAccessParameter> parms)
        {
            // Example: alias "t" and Prop "Price" give "T_price_FROM" and "T_price_TO".
            var fpname = alias.Trim().ToUpper() + "_" + Prop.Trim().ToLower() + "_FROM";

            // Looking up by name first means a repeated call overwrites the value instead of
            // appending a second parameter.
            var parm = parms.Where(w => w.ParameterName == fpname).FirstOrDefault();
            if (parm == null)
            {
                parm = new DataAccessParameter() { ParameterName = fpname, DbType = typeof(string) };
                parms.Add(parm);
            }
            parm.Value = FromValue;

            var tpname = alias.Trim().ToUpper() + "_" + Prop.Trim().ToLower() + "_TO";
            parm = parms.Where(w => w.ParameterName == tpname).FirstOrDefault();
            if (parm == null)
            {
                parm = new DataAccessParameter() { ParameterName = tpname, DbType = typeof(string) };
                parms.Add(parm);
            }
            parm.Value = ToValue;

            // Index 0 keeps values inside the range (>= and <= joined by and); other indexes keep
            // values outside it (< or >).
            var op = CompOpCombo.SelectedIndex == 0 ? ">=" : "<";
            var op2 = CompOpCombo.SelectedIndex == 0 ? "<=" : ">";
            var op3 = CompOpCombo.SelectedIndex == 0 ? " and " : " or ";
            switch (DT.SourceType.Trim().ToLower())
            {
                case "mssql":
                    // Example for index 0: "[T].[Price] >=@T_price_FROM and [T].[Price]
                    // <=@T_price_TO".
                    return "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op + "@" + fpname + op3 + "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op2 + "@" + tpname;
                case "oracle":
                    return "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op + ":" + fpname + op3 + "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op2 + ":" + tpname;
                case "mysql":
                    return "`" + alias.Trim().ToUpper() + "`" + "." + "`" + Prop.Trim() + "` " + op + "@" + fpname + op3 + "`" + alias.Trim().ToUpper() + "`" + "." + "`" + Prop.Trim() + "` " + op2 + "@" + tpname;
                case "msaccess":
                    // Access placeholders are positional, so they depend on parms holding the from
                    // value ahead of the to value.
                    return "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op + "?" + op3 + "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op2 + "?";
                case "firebird":
                    return "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op + "@" + fpname + op3 + "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op2 + "@" + tpname;
            }

            // An unknown source type yields no condition.
            return "";
        }

        public override string GetConditionDescription()
        {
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
            // The properties do not notify on their own, so the bindings are refreshed here after
            // the rollback.
            NotifyPropertyChanged("FromValue");
            NotifyPropertyChanged("ToValue");
        }

        public override System.Xml.Linq.XElement ToXElement()
        {
            var result = base.ToXElement();

            // Both values are always written as attributes, since decimals cannot be null.
            result.SetAttributeValue("val1", FromValue);
            result.SetAttributeValue("val2", ToValue);

            return result;
        }

        public override void FromXElement(System.Xml.Linq.XElement xel)
        {
            base.FromXElement(xel);
            // Reset to 0 so a missing attribute does not keep an earlier value.
            FromValue = 0;
            ToValue = 0;

            var xat = xel.Attribute("val1");
            if (xat != null)
            {
                var bTP = (decimal)0;
                // The text is converted by dto.dcTP into bTP, which starts at 0.
                dto.dcTP(xat.Value, out bTP);
                FromValue = bTP;
                NotifyPropertyChanged("FromValue");
            }

            xat = xel.Attribute("val2");
            if (xat != null)
            {
                var bTP = (decimal)0;
                dto.dcTP(xat.Value, out bTP);
                ToValue = bTP;
                NotifyPropertyChanged("ToValue");
            }

            // The loaded values become the committed state for later Reject calls.
            Accept();
        }
    }
}
