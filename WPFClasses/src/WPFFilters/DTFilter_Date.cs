/*
 * Provides a date-range filter condition that shows two date pickers and turns the chosen range
 * into a SQL fragment with bound parameters for one of several database dialects. The pickers are
 * bound two-way to FromValue and ToValue. GetExpression reads those values, adds or updates
 * entries in the shared parameter list, and returns the quoted column comparison. Accept and
 * Reject keep a committed copy of the values in the private fields, so an edit can be rolled back.
 * ToXElement and FromXElement save the values as XML attributes, and loading ends with Accept so
 * the loaded values become the rollback point.
 */
using WPFClasses;
using DTOSys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace WPFFilters
{
    public class DTFilter_Date : DTFilter_Condition
    {
        /// <summary>
        /// Date pickers for the two ends of the range, bound to FromValue and ToValue in the
        /// constructor.
        /// </summary>
        public WPFClasses.DTODateTimePicker FromInp = new DTODateTimePicker();
        public WPFClasses.DTODateTimePicker ToInp = new DTODateTimePicker();

        public DTFilter_Date(DTFilter_DT etp, string prop) : base(etp, prop)
        {
            // Both calendars open on the current month, whatever the bound values are.
            FromInp.ctrDate.DisplayDate = DateTime.Now;
            ToInp.ctrDate.DisplayDate = DateTime.Now;
            // A new filter starts as "from the earliest DateTime up to now".
            FromValue = DateTime.MinValue;
            ToValue = DateTime.Now;
            // The snapshot is seeded here so a Reject before any Accept restores the initial upper
            // bound rather than DateTime.MinValue.
            _ToValue = ToValue;
            SPCondition.Children.Add(new Label() { Content = "From" });
            SPCondition.Children.Add(FromInp);
            SPCondition.Children.Add(new Label() { Content = "to" });
            SPCondition.Children.Add(ToInp);
            // The binding Source is this filter, so a date picked in either control is written
            // straight back into the property.
            FromInp.SetBinding(DTODateTimePicker.SelectedDateProperty, new System.Windows.Data.Binding("FromValue") { Source = this, Mode = System.Windows.Data.BindingMode.TwoWay });
            ToInp.SetBinding(DTODateTimePicker.SelectedDateProperty, new System.Windows.Data.Binding("ToValue") { Source = this, Mode = System.Windows.Data.BindingMode.TwoWay });
        }

        /// <summary>
        /// Committed values that Reject restores; Accept and FromXElement refresh them.
        /// </summary>
        private DateTime? _FromValue = DateTime.MinValue;
        private DateTime? _ToValue = DateTime.MinValue;

        #region . . Value Properties . .

        /// <summary>
        /// Plain auto-properties raise no change notice on their own, so code that assigns them
        /// calls NotifyPropertyChanged to refresh the pickers.
        /// </summary>
        public DateTime? FromValue { get; set; }
        public DateTime? ToValue { get; set; }

        #endregion Value Properties

        /// <summary>
        /// Builds the WHERE fragment for column Prop of table alias and records the needed values
        /// in parms; a bound that dto.IsDateTimeEmpty treats as empty is left out of both the SQL
        /// and the parameters.
        /// </summary>
        public override string GetExpression(string alias, List<DataAccessParameter> parms)
        {
            if (dto.IsDateTimeEmpty(FromValue) && dto.IsDateTimeEmpty(ToValue))
            {
                // No bound set means no condition at all, and no parameters are added.
                return "";
            }

            var fpname = "";
            var tpname = "";

            if (!dto.IsDateTimeEmpty(FromValue))
            {
                switch (DT.SourceType.Trim().ToLower())
                {
                    case "mssql":
                        // SQL Server's datetime type cannot hold years before 1753, so an earlier
                        // lower bound is raised to 1 January 1753 and the picker is told to show
                        // the change.
                        if (FromValue.Value.Year < 1753)
                        {
                            FromValue = new DateTime(1753, 1, 1);
                            NotifyPropertyChanged("FromValue");
                        }
                        break;
                }

                // Example: alias " t " and Prop "OrderDate" give the parameter name
                // "T_orderdate_FROM".
                fpname = alias.Trim().ToUpper() + "_" + Prop.Trim().ToLower() + "_FROM";

                // An existing parameter with the same name is reused, so building the expression
                // again updates its value instead of adding a duplicate.
                var parm = parms.Where(w => w.ParameterName == fpname).FirstOrDefault();
                if (parm == null)
                {
                    parm = new DataAccessParameter() { ParameterName = fpname, DbType = typeof(string) };
                    parms.Add(parm);
                }
                // A lower bound with no value is sent as DateTime.MinValue.
                parm.Value = (!FromValue.HasValue ? DateTime.MinValue : FromValue);
            }

            if (!dto.IsDateTimeEmpty(ToValue))
            {
                switch (DT.SourceType.Trim().ToLower())
                {
                    case "mssql":
                        if (ToValue.Value.Year < 1753)
                        {
                            ToValue = new DateTime(1753, 1, 1);
                            NotifyPropertyChanged("ToValue");
                        }
                        break;
                }

                tpname = alias.Trim().ToUpper() + "_" + Prop.Trim().ToLower() + "_TO";
                var parm = parms.Where(w => w.ParameterName == tpname).FirstOrDefault();
                if (parm == null)
                {
                    parm = new DataAccessParameter() { ParameterName = tpname, DbType = typeof(string) };
                    parms.Add(parm);
                }
                // A missing upper bound falls back to DateTime.MaxValue, the open end of the
                // range.
                parm.Value = (!ToValue.HasValue ? DateTime.MaxValue : ToValue);
            }

            // Index 0 selects "inside the range" (>= from and <= to); any other index selects
            // "outside" (< from or > to).
            var op = CompOpCombo.SelectedIndex == 0 ? ">=" : "<";
            var op2 = CompOpCombo.SelectedIndex == 0 ? "<=" : ">";
            var op3 = CompOpCombo.SelectedIndex == 0 ? " and " : " or ";

            switch (DT.SourceType.Trim().ToLower())
            {
                case "mssql":
                    // With only one bound set, a single comparison is returned, e.g.
                    // "[T].[OrderDate] <=@T_orderdate_TO".
                    if (dto.IsDateTimeEmpty(FromValue))
                    {
                        return "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op2 + "@" + tpname;
                    }
                    if (dto.IsDateTimeEmpty(ToValue))
                    {
                        return "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op + "@" + fpname;
                    }
                    return "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op + "@" + fpname + op3 + "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op2 + "@" + tpname;
                // Oracle quotes names with double quotes and prefixes parameters with a colon.
                case "oracle":
                    if (dto.IsDateTimeEmpty(FromValue))
                    {
                        return "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op2 + ":" + tpname;
                    }
                    if (dto.IsDateTimeEmpty(ToValue))
                    {
                        return "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op + ":" + fpname;
                    }
                    return "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op + ":" + fpname + op3 + "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op2 + ":" + tpname;
                case "mysql":
                    if (dto.IsDateTimeEmpty(FromValue))
                    {
                        return "`" + alias.Trim().ToUpper() + "`" + "." + "`" + Prop.Trim() + "` " + op2 + "@" + tpname;
                    }
                    if (dto.IsDateTimeEmpty(ToValue))
                    {
                        return "`" + alias.Trim().ToUpper() + "`" + "." + "`" + Prop.Trim() + "` " + op + "@" + fpname;
                    }
                    return "`" + alias.Trim().ToUpper() + "`" + "." + "`" + Prop.Trim() + "` " + op + "@" + fpname + op3 + "`" + alias.Trim().ToUpper() + "`" + "." + "`" + Prop.Trim() + "` " + op2 + "@" + tpname;
                // Access uses positional "?" placeholders, so matching depends on parms order;
                // when both are new, the from parameter is added before the to parameter, in the
                // same order as the placeholders.
                case "msaccess":
                    if (dto.IsDateTimeEmpty(FromValue))
                    {
                        return "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op2 + "?";
                    }
                    if (dto.IsDateTimeEmpty(ToValue))
                    {
                        return "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op + "?";
                    }
                    return "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op + "?" + op3 + "[" + alias.Trim().ToUpper() + "]" + "." + "[" + Prop.Trim() + "] " + op2 + "?";
                case "firebird":
                    if (dto.IsDateTimeEmpty(FromValue))
                    {
                        return "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op2 + "@" + tpname;
                    }
                    if (dto.IsDateTimeEmpty(ToValue))
                    {
                        return "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op + "@" + fpname;
                    }
                    return "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op + "@" + fpname + op3 + "\"" + alias.Trim().ToUpper() + "\"" + "." + "\"" + Prop.Trim() + "\" " + op2 + "@" + tpname;
            }

            // An unrecognised source type produces no condition.
            return "";
        }

        public override string GetConditionDescription()
        {
            // A bound with no value prints as an empty string, because a null DateTime? formats as
            // "".
            return base.GetConditionDescription() + " between " + FromValue.ToString() + " and " + ToValue.ToString();
        }

        public override void Accept()
        {
            // Commits the current range as the value Reject will return to.
            base.Accept();
            _FromValue = FromValue;
            _ToValue = ToValue;
        }

        public override void Reject()
        {
            base.Reject();
            // Restores the last committed range and notifies both bindings.
            FromValue = _FromValue;
            ToValue = _ToValue;
            NotifyPropertyChanged("FromValue");
            NotifyPropertyChanged("ToValue");
        }

        public override System.Xml.Linq.XElement ToXElement()
        {
            var result = base.ToXElement();

            // Setting an attribute to a null value removes it, so a missing bound is saved as an
            // absent attribute.
            result.SetAttributeValue("val1", FromValue);
            result.SetAttributeValue("val2", ToValue);

            return result;
        }

        public override void FromXElement(System.Xml.Linq.XElement xel)
        {
            base.FromXElement(xel);
            // Both bounds are cleared first, so an attribute missing from the XML leaves that
            // bound at DateTime.MinValue.
            FromValue = DateTime.MinValue;
            ToValue = DateTime.MinValue;

            var xat = xel.Attribute("val1");
            if (xat != null)
            {
                var bTP = DateTime.MinValue;
                // If parsing fails, bTP is DateTime.MinValue.
                DateTime.TryParse(xat.Value, out bTP);
                FromValue = bTP;
                NotifyPropertyChanged("FromValue");
            }

            xat = xel.Attribute("val2");
            if (xat != null)
            {
                var bTP = DateTime.MinValue;
                DateTime.TryParse(xat.Value, out bTP);
                ToValue = bTP;
                NotifyPropertyChanged("ToValue");
            }

            // Makes the loaded range the committed state.
            Accept();
        }
    }
}
