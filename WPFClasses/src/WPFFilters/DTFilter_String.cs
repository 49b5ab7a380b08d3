/*
 * Filters a text column in one of three modes picked from a combo box: contains, starts with, or
 * between two strings. Selecting a mode shows or hides the From/to labels and the second box.
 * GetExpression trims and upper-cases the entered text into named parameters and compares it to
 * the upper-cased column with a position function, a LIKE pattern or two range tests, quoted for
 * the source type. Accept snapshots the mode and both texts, and Reject writes them back. XML save
 * and load keep the mode as SearchMode and the texts as val1 and val2, and loading finishes with
 * Accept.
 */
using WPFClasses;
using DTOSys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace WPFFilters
{
  public class DTFilter_String : DTFilter_Condition
  {
    /// <summary>
    /// Accepted mode and texts used by Reject; the defaults match the initial combo text and the
    /// empty boxes.
    /// </summary>
    string _SearchMode = "Contains";
    string _String1 = "";
    string _String2 = "";

    public DTOComboBox SearchModeCombo = new DTOComboBox() { Margin = new Thickness(2) };
    public Label lbFrom = new Label() { Content = "From", Visibility = System.Windows.Visibility.Collapsed, Margin = new Thickness(2, 0, 0, 0) };
    public DTOTextBox String1 = new DTOTextBox() { Width = 200, Margin = new Thickness(2, 0, 0, 0) };
    public Label lbTo = new Label() { Content = "to", Visibility = System.Windows.Visibility.Collapsed, Margin = new Thickness(2, 0, 0, 0) };
    /// <summary>
    /// The second box and both labels start collapsed because the default mode needs only String1.
    /// </summary>
    public DTOTextBox String2 = new DTOTextBox() { Width = 200, Visibility = System.Windows.Visibility.Collapsed, Margin = new Thickness(2, 0, 0, 0) };

    public DTFilter_String(DTFilter_DT etp, string prop) : base(etp, prop)
    {
      SearchModeCombo.Items.Add("Contains");
      SearchModeCombo.Items.Add("Starts with");
      SearchModeCombo.Items.Add("Between");
      SearchModeCombo.Text = "Contains";
      SPCondition.Children.Add(SearchModeCombo);
      SPCondition.Children.Add(lbFrom);
      SPCondition.Children.Add(String1);
      SPCondition.Children.Add(lbTo);
      SPCondition.Children.Add(String2);
      // Only the exact item strings added above change visibility: Between shows the range parts,
      // and the other two modes hide them.
      SearchModeCombo.SelectionChanged += (s, a) =>
      {
        string cb = SearchModeCombo.SelectedItem.ToString();
        switch (cb)
        {
          case "Contains":
          case "Starts with":
            {
              lbFrom.Visibility = Visibility.Collapsed;
              lbTo.Visibility = Visibility.Collapsed;
              String2.Visibility = Visibility.Collapsed;
            }
            break;
          case "Between":
            {
              lbFrom.Visibility = Visibility.Visible;
              lbTo.Visibility = Visibility.Visible;
              String2.Visibility = Visibility.Visible;
            }
            break;
        }
      };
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
      fparm.Value = String1.Text.Trim().ToUpper();
      // Stays empty outside Between mode, where no to parameter is created.
      string tpname = "";
      if (SearchModeCombo.Text == "Between")
      {
        tpname = alias.Trim().ToUpper() + "_" + Prop.Trim().ToLower() + "_TO";
        fparm = parms.Where(w => w.ParameterName == tpname).FirstOrDefault();
        if (fparm == null)
        {
          fparm = new DataAccessParameter { ParameterName = tpname, DbType = typeof(string) };
          parms.Add(fparm);
        }
        fparm.Value = String2.Text.Trim().ToUpper();
      }
      //Formirati uslov
      switch (SearchModeCombo.Text)
      {
        case "Contains":
          {
            // The position functions return 0 when the text is absent, so > 0 means contains, and
            // = 0 with the other operator means does not contain.
            string xcomp = CompOpCombo.SelectedIndex == 0 ? ">" : "=";
            switch (DT.SourceType.Trim().ToLower())
            {
              case "mssql":
                return "CHARINDEX(@" + fpname + ",Upper([" + alias.Trim() + "].[" + Prop.Trim() + "]))" + xcomp + "0";
              case "oracle":
                return "INSTR(Upper(\"" + alias.Trim() + "\".\"" + Prop.Trim() + "\"),:" + fpname + ")" + xcomp + "0";
              case "mysql":
                return "INSTR(Upper(`" + alias.Trim() + "`.`" + Prop.Trim() + "`),@" + fpname + ")" + xcomp + "0";
              case "msaccess":
                return "INSTR(UCase([" + alias.Trim() + "].[" + Prop.Trim() + "]),?)" + xcomp + "0";
              case "firebird":
                return "POSITION(@" + fpname + ",Upper(\"" + alias.Trim() + "\".\"" + Prop.Trim() + "\"))" + xcomp + "0";
              default:
                return "";
            }
          }
        case "Starts with":
          {
            // The other operator prefixes " not " so the whole LIKE test is negated.
            string xcomp = CompOpCombo.SelectedIndex == 0 ? "" : " not ";
            switch (DT.SourceType.Trim().ToLower())
            {
              case "mssql":
                return xcomp + "Upper([" + alias.Trim() + "].[" + Prop.Trim() + "]) LIKE @" + fpname + "+'%'";
              case "oracle":
                return xcomp + "Upper(\"" + alias.Trim() + "\".\"" + Prop.Trim() + "\") LIKE :" + fpname + "||'%'";
              case "mysql":
                return xcomp + "Upper(`" + alias.Trim() + "`.`" + Prop.Trim() + "`) LIKE CONCAT(@" + fpname + ",'%')";
              case "msaccess":
                // Access joins strings with & and uses * as its wildcard instead of %.
                return xcomp + "UCase([" + alias.Trim() + "].[" + Prop.Trim() + "]) LIKE ?&'*'";
              case "firebird":
                return xcomp + "Upper(\"" + alias.Trim() + "\".\"" + Prop.Trim() + "\") LIKE @" + fpname + "||'%'";
              default:
                return "";
            }
          }
        case "Between":
          {
            // Index 0 keeps values between the bounds, and any other index keeps values outside
            // them. The comparison uses string order on upper-cased text, so "B" lies between "A"
            // and "C".
            string fxcomp = CompOpCombo.SelectedIndex == 0 ? ">=" : "<";
            string txcomp = CompOpCombo.SelectedIndex == 0 ? "<=" : ">";
            string xand = CompOpCombo.SelectedIndex == 0 ? " and " : " or ";
            switch (DT.SourceType.Trim().ToLower())
            {
              case "mssql":
                return "Upper([" + alias.Trim() + "].[" + Prop.Trim() + "]) " + fxcomp + "@" + fpname + xand + "Upper([" + alias.Trim() + "].[" + Prop.Trim() + "]) " + txcomp + "@" + tpname;
              case "oracle":
                // Only the Oracle branch drops a blank bound. An empty String1 leaves just the
                // upper limit, e.g. String2 "M" with index 0 gives Upper("c"."Name") <=:C_name_TO;
                // an empty String2 leaves just the lower limit.
                if (String.IsNullOrWhiteSpace(String1.Text))
                {
                  return "Upper(\"" + alias.Trim() + "\".\"" + Prop.Trim() + "\") " + txcomp + ":" + tpname;
                }
                else if (String.IsNullOrWhiteSpace(String2.Text))
                {
                  return "Upper(\"" + alias.Trim() + "\".\"" + Prop.Trim() + "\") " + fxcomp + ":" + fpname;
                }
                else
                {
                  return "Upper(\"" + alias.Trim() + "\".\"" + Prop.Trim() + "\") " + fxcomp + ":" + fpname + xand + "Upper(\"" + alias.Trim() + "\".\"" + Prop.Trim() + "\") " + txcomp + ":" + tpname;
                }
              case "mysql":
                return "Upper(`" + alias.Trim() + "`.`" + Prop.Trim() + "`) " + fxcomp + "@" + fpname + xand + "Upper(`" + alias.Trim() + "`.`" + Prop.Trim() + "`) " + txcomp + "@" + tpname;
              case "msaccess":
                return "UCase([" + alias.Trim() + "].[" + Prop.Trim() + "]) " + fxcomp + "?" + xand + "UCase([" + alias.Trim() + "].[" + Prop.Trim() + "]) " + txcomp + "?";
              case "firebird":
                return "Upper(\"" + alias.Trim() + "\".\"" + Prop.Trim() + "\") " + fxcomp + "@" + fpname + xand + "Upper(\"" + alias.Trim() + "\".\"" + Prop.Trim() + "\") " + txcomp + "@" + tpname;
              default:
                return "";
            }
          }
      }
      // Reached when the combo text matches none of the three modes.
      return null;
    }

    public override string GetConditionDescription()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(base.GetConditionDescription());
      switch (SearchModeCombo.Text)
      {
        case "Contains":
          sb.Append(" contains \"" + String1.Text.Trim() + "\"");
          break;
        case "Starts with":
          sb.Append(" starts with \"" + String1.Text.Trim() + "\"");
          break;
        case "Between":
          sb.Append(" between \"" + String1.Text.Trim() + " and " + String2.Text.Trim() + "\"");
          break;
        default:
          // An unknown mode drops even the base description and returns an empty string.
          return "";
      }
      return sb.ToString();
    }

    public override void Accept()
    {
      base.Accept();
      // The mode is read from the combo text, which is the same value GetExpression switches on.
      _SearchMode = SearchModeCombo.Text;
      _String1 = String1.Text;
      _String2 = String2.Text;
    }

    public override void Reject()
    {
      base.Reject();
      SearchModeCombo.Text = _SearchMode;
      String1.Text = _String1;
      String2.Text = _String2;
    }

    public override XElement ToXElement()
    {
      XElement filterxml = base.ToXElement();
      filterxml.SetAttributeValue("SearchMode", SearchModeCombo.Text);
      filterxml.SetAttributeValue("val1", String1.Text);
      filterxml.SetAttributeValue("val2", String2.Text);
      return filterxml;
    }
    public override void FromXElement(XElement xel)
    {
      base.FromXElement(xel);
      XAttribute xa = xel.Attribute("SearchMode");
      if (xa != null)
      {
        // Setting SelectedItem to the stored string matches one of the string items. When the mode
        // changes, this raises SelectionChanged, which updates which controls are visible.
        SearchModeCombo.SelectedItem = xa.Value;
      }
      xa = xel.Attribute("val1");
      if (xa != null)
      {
        String1.Text = xa.Value;
      }
      xa = xel.Attribute("val2");
      if (xa != null)
      {
        String2.Text = xa.Value;
      }
      // Makes the loaded mode and texts the state that Reject returns to.
      Accept();
    }
  }
}
