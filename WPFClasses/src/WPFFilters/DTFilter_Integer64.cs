/*
 * Provides a 64-bit integer range filter condition with two text-box inputs that are turned into a
 * parameterised SQL range or exclusion test. GetExpression writes the bound values into the shared
 * parameter list and builds quoted column comparisons for the data source type. Accept and Reject
 * commit or roll back the values through private copies. ToXElement and FromXElement save and load
 * the bounds as XML attributes named val1 and val2.
 */
using WPFClasses;
using DTOSys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace WPFFilters
{
    public class DTFilter_Integer64 : DTFilter_Condition
    {
        public DTFilter_Integer64(DTFilter_DT etp, string prop) : base(etp, prop)
        {
            SPCondition.Children.Add(new Label() { Content = "From" });
            SPCondition.Children.Add(FromInp);
            SPCondition.Children.Add(new Label() { Content = "to" });
            SPCondition.Children.Add(ToInp);
            // The bindings name only a path, so they resolve against the text boxes' DataContext.
            FromInp.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding("FromValue"));
            ToInp.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding("ToValue"));
        }

        /// <summary>
        /// Committed bounds that Reject restores.
        /// </summary>
        private long _FromValue;
        private long _ToValue;

        public DTOTextBox FromInp = new DTOTextBox() { Width = 80 };
        public DTOTextBox ToInp = new DTOTextBox() { Width = 80 };

        public long FromValue { get; set; }
        public long ToValue { get; set; }

        /// <summary>
        /// Always emits a two-sided test, so an unset bound of 0 still limits the result.
        /// </summary>
        public override string GetExpression(string alias, List<DataAccessParameter> parms)
        {
            // Example: alias "o" and Prop "Id" give "O_id_FROM" and "O_id_TO".
            var fpname = alias.Trim().ToUpper() + "_" + Prop.Trim().ToLower() + "_FROM";

            // A parameter already in the list under the same name is updated in place instead of
            // being added again.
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

            // Index 0 keeps rows where from <= value <= to; other indexes keep rows below from or
            // above to.
            var op = CompOpCombo.SelectedIndex == 0 ? ">=" : "<";
            var op2 = CompOpCombo.SelectedIndex == 0 ? "<=" : ">";
            var op3 = CompOpCombo.SelectedIndex == 0 ? " and " : " or ";
            switch (DT.SourceType.Trim().ToLower())
            {
                case "mssql":
                    // Example for index 1: "[O].[Id] <@O_id_FROM or [O].[Id] >@O_id_TO".
                    return "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op + "@" + fpname + op3 + "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op2 + "@" + tpname;
                case "oracle":
                    return "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op + ":" + fpname + op3 + "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op2 + ":" + tpname;
                case "mysql":
                    return "`" + alias.Trim().ToUpper() + "`" + "." + "`" + Prop.Trim() + "` " + op + "@" + fpname + op3 + "`" + alias.Trim().ToUpper() + "`" + "." + "`" + Prop.Trim() + "` " + op2 + "@" + tpname;
                case "msaccess":
                    // Access binds "?" by position, so the order of entries in parms decides which
                    // value goes where.
                    return "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op + "?" + op3 + "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op2 + "?";
                case "firebird":
                    return "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op + "@" + fpname + op3 + "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op2 + "@" + tpname;
            }

            // No matching source type means no condition.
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
            // The properties do not notify, so both bindings are refreshed explicitly after the
            // values are restored.
            NotifyPropertyChanged("ToValue");
        }

        public override System.Xml.Linq.XElement ToXElement()
        {
            var result = base.ToXElement();

            result.SetAttributeValue("val1", FromValue);
            result.SetAttributeValue("val2", ToValue);

            return result;
        }

        public override void FromXElement(System.Xml.Linq.XElement xel)
        {
            base.FromXElement(xel);
            // Cleared first so a missing attribute loads as 0.
            FromValue = 0;
            ToValue = 0;

            var xat = xel.Attribute("val1");
            if (xat != null)
            {
                var bTP = (long)0;
                // When parsing fails, long.TryParse sets bTP to 0, so unreadable text loads as 0.
                long.TryParse(xat.Value, out bTP);
                FromValue = bTP;
                NotifyPropertyChanged("FromValue");
            }

            xat = xel.Attribute("val2");
            if (xat != null)
            {
                var bTP = (long)0;
                long.TryParse(xat.Value, out bTP);
                ToValue = bTP;
                NotifyPropertyChanged("ToValue");
            }

            // Makes the loaded values the committed state.
            Accept();
        }
    }
}
