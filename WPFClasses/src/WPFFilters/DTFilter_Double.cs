/*
 * Provides a floating-point range filter condition that puts two text boxes in the condition panel
 * and produces a parameterised SQL range test for the configured database. Values bound to
 * FromValue and ToValue are copied into the shared parameter list by GetExpression, which returns
 * dialect-specific quoted column comparisons. Accept and Reject keep and restore a committed copy.
 * ToXElement and FromXElement save and load the bounds as XML attributes.
 */
using WPFClasses;
using DTOSys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace WPFFilters
{
    public class DTFilter_Double : DTFilter_Condition
    {
        public DTFilter_Double(DTFilter_DT etp, string prop) : base(etp, prop)
        {
            SPCondition.Children.Add(new Label() { Content = "From" });
            SPCondition.Children.Add(FromInp);
            SPCondition.Children.Add(new Label() { Content = "to" });
            SPCondition.Children.Add(ToInp);
            // These path-only bindings take their source from the inherited DataContext of each
            // text box.
            FromInp.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding("FromValue"));
            ToInp.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding("ToValue"));
        }

        /// <summary>
        /// Last committed bounds, used by Reject.
        /// </summary>
        private double _FromValue;
        private double _ToValue;

        public DTOTextBox FromInp = new DTOTextBox() { Width = 80 };
        public DTOTextBox ToInp = new DTOTextBox() { Width = 80 };

        public double FromValue { get; set; }
        public double ToValue { get; set; }

        /// <summary>
        /// Both bounds are always sent, so the fragment always contains two comparisons.
        /// </summary>
        public override string GetExpression(string alias, List<DataAccessParameter> parms)
        {
            // Example: alias "q" and Prop "Rate" give parameter names "Q_rate_FROM" and
            // "Q_rate_TO".
            var fpname = alias.Trim().ToUpper() + "_" + Prop.Trim().ToLower() + "_FROM";

            // Reusing a parameter found by name keeps the list free of duplicates when this filter
            // is evaluated more than once.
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

            // Index 0 means between, inclusive at both ends; any other index means strictly
            // outside the range.
            var op = CompOpCombo.SelectedIndex == 0 ? ">=" : "<";
            var op2 = CompOpCombo.SelectedIndex == 0 ? "<=" : ">";
            var op3 = CompOpCombo.SelectedIndex == 0 ? " and " : " or ";
            switch (DT.SourceType.Trim().ToLower())
            {
                case "mssql":
                    return "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op + "@" + fpname + op3 + "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op2 + "@" + tpname;
                case "oracle":
                    // Oracle binds with a colon prefix, e.g. ":Q_rate_FROM", while the other
                    // dialects use "@".
                    return "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op + ":" + fpname + op3 + "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op2 + ":" + tpname;
                case "mysql":
                    return "`" + alias.Trim().ToUpper() + "`" + "." + "`" + Prop.Trim() + "` " + op + "@" + fpname + op3 + "`" + alias.Trim().ToUpper() + "`" + "." + "`" + Prop.Trim() + "` " + op2 + "@" + tpname;
                case "msaccess":
                    // The "?" placeholders in Access are matched by position, following the order
                    // of entries in parms.
                    return "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op + "?" + op3 + "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op2 + "?";
                case "firebird":
                    return "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op + "@" + fpname + op3 + "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op2 + "@" + tpname;
            }

            // A source type that no case matches returns an empty condition.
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
            NotifyPropertyChanged("FromValue");
            // Both bindings are refreshed because the auto-properties raise no notification
            // themselves.
            NotifyPropertyChanged("ToValue");
        }

        public override System.Xml.Linq.XElement ToXElement()
        {
            var result = base.ToXElement();

            // Doubles are written in the attribute's XML form.
            result.SetAttributeValue("val1", FromValue);
            result.SetAttributeValue("val2", ToValue);

            return result;
        }

        public override void FromXElement(System.Xml.Linq.XElement xel)
        {
            base.FromXElement(xel);
            // Cleared first so absent attributes leave the bounds at 0.
            FromValue = 0;
            ToValue = 0;

            var xat = xel.Attribute("val1");
            if (xat != null)
            {
                var bTP = (double)0;
                // dto.dTP converts the attribute text into bTP, which starts at 0.
                dto.dTP(xat.Value, out bTP);
                FromValue = bTP;
                NotifyPropertyChanged("FromValue");
            }

            xat = xel.Attribute("val2");
            if (xat != null)
            {
                var bTP = (double)0;
                dto.dTP(xat.Value, out bTP);
                ToValue = bTP;
                NotifyPropertyChanged("ToValue");
            }

            // Commits the loaded values so a later Reject returns to them.
            Accept();
        }
    }
}
