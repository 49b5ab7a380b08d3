/*
 * Filters a 16-bit integer column to a closed range or to the values outside it, mirroring the
 * integer filter with short values. Two text boxes are bound to FromValue and ToValue.
 * GetExpression fills two named parameters and joins two comparisons for the source type. Accept
 * stores the bounds in private fields, and Reject restores them and raises change notices so the
 * bound boxes update. XML load resets both bounds to zero, reads val1 and val2, and ends with
 * Accept.
 */
using WPFClasses;
using DTOSys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;

namespace WPFFilters
{
  public class DTFilter_Integer16 : DTFilter_Condition
  {
    /// <summary>
    /// Accepted bounds restored by Reject.
    /// </summary>
    short _FromValue;
    short _ToValue;
    /// <summary>
    /// No change notice is raised by these setters, so callers must call NotifyPropertyChanged for
    /// the text boxes to refresh.
    /// </summary>
    public short FromValue { get; set; }
    public short ToValue { get; set; }
    public DTOTextBox FromInp = new DTOTextBox() { Width = 50 };
    public DTOTextBox ToInp = new DTOTextBox() { Width = 50 };

    public DTFilter_Integer16(DTFilter_DT etp, string prop) : base(etp, prop)
    {
      SPCondition.Children.Add(new Label() { Content = "From" });
      SPCondition.Children.Add(FromInp);
      SPCondition.Children.Add(new Label() { Content = "to" });
      SPCondition.Children.Add(ToInp);
      FromInp.SetBinding(TextBox.TextProperty, new Binding("FromValue"));
      ToInp.SetBinding(TextBox.TextProperty, new Binding("ToValue"));
    }

    public override string GetExpression(string alias, List<DataAccessParameter> parms)
    {
      //Pronaci parametar
      string fpname = alias.Trim().ToUpper() + "_" + Prop.Trim().ToLower() + "_FROM";
      DataAccessParameter fparm = parms.Where(w => w.ParameterName == fpname).FirstOrDefault();
      if (fparm == null)
      {
        fparm = new DataAccessParameter { ParameterName = fpname, DbType = typeof(string) };
        parms.Add(fparm);
      }
      fparm.Value = FromValue;
      string tpname = alias.Trim().ToUpper() + "_" + Prop.Trim().ToLower() + "_TO";
      fparm = parms.Where(w => w.ParameterName == tpname).FirstOrDefault();
      if (fparm == null)
      {
        fparm = new DataAccessParameter { ParameterName = tpname, DbType = typeof(string) };
        parms.Add(fparm);
      }
      fparm.Value = ToValue;
      //Formirati uslov
      string fxcomp = CompOpCombo.SelectedIndex == 0 ? ">=" : "<";
      string txcomp = CompOpCombo.SelectedIndex == 0 ? "<=" : ">";
      string xand = CompOpCombo.SelectedIndex == 0 ? " and " : " or ";
      switch (DT.SourceType.Trim().ToLower())
      {
        case "mssql":
          return "[" + alias.Trim().ToUpper() + "].[" + Prop.Trim() + "] " + fxcomp + "@" + fpname + xand + "[" + alias.Trim().ToUpper() + "].[" + Prop.Trim() + "] " + txcomp + "@" + tpname;
        case "oracle":
          return "\"" + alias.Trim().ToUpper() + "\".\"" + Prop.Trim() + "\" " + fxcomp + ":" + fpname + xand + "\"" + alias.Trim().ToUpper() + "\".\"" + Prop.Trim() + "\" " + txcomp + ":" + tpname;
        case "mysql":
          return "`" + alias.Trim().ToUpper() + "`.`" + Prop.Trim() + "` " + fxcomp + "@" + fpname + xand + "`" + alias.Trim().ToUpper() + "`.`" + Prop.Trim() + "` " + txcomp + "@" + tpname;
        case "msaccess":
          // The two ? placeholders carry no names; the from value comes first in the text.
          return "[" + alias.Trim().ToUpper() + "].[" + Prop.Trim() + "] " + fxcomp + "?" + xand + "[" + alias.Trim().ToUpper() + "].[" + Prop.Trim() + "] " + txcomp + "?";
        case "firebird":
          return "\"" + alias.Trim().ToUpper() + "\".\"" + Prop.Trim() + "\" " + fxcomp + "@" + fpname + xand + "\"" + alias.Trim().ToUpper() + "\".\"" + Prop.Trim() + "\" " + txcomp + "@" + tpname;
        default:
          // An unrecognised source type gives an empty condition after both parameters have been
          // set.
          return "";
      }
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
      // The change notices below make the bound text boxes show the restored values.
      FromValue = _FromValue;
      ToValue = _ToValue;
      NotifyPropertyChanged("FromValue");
      NotifyPropertyChanged("ToValue");
    }
    public override XElement ToXElement()
    {
      //Pozvati standardni ToXElement i nakon toga Dodati svoje svojstvo(nesto kao kod overloading nove i bazne funkcije)
      XElement filterxml = base.ToXElement();
      //Svojstvo -> Attribute
      filterxml.SetAttributeValue("val1", FromValue);
      filterxml.SetAttributeValue("val2", ToValue);
      return filterxml;
    }
    public override void FromXElement(XElement xel)
    {
      //Pozvati standardni FromXElement i nakon toga vratiti svoje vrednosti
      base.FromXElement(xel);
      // Starting from zero means an absent attribute leaves that bound at 0.
      FromValue = 0;
      ToValue = 0;
      XAttribute xf = xel.Attribute("val1");
      if (xf != null)
      {
        short f = 0;
        // short.TryParse fails outside -32768 to 32767, so a stored "40000" loads as 0.
        short.TryParse(xf.Value, out f);
        FromValue = f;
        NotifyPropertyChanged("FromValue");
      }
      xf = xel.Attribute("val2");
      if (xf != null)
      {
        short t = 0;
        short.TryParse(xf.Value, out t);
        ToValue = t;
        NotifyPropertyChanged("ToValue");
      }
      // Accept makes the loaded range the restore point for Reject.
      Accept();
    }

  }
}
