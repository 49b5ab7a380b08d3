/*
 * Implements a yes/no condition filter. A check box on row 1 of the inherited grid holds the
 * wanted value, and GetExpression turns it into one equality test against a named boolean
 * parameter. Accept and Reject snapshot and restore the check box state. XML save and load add a
 * val attribute on top of the base element, and loading ends with Accept so the loaded value
 * becomes the restore point.
 */
using DTOSys;
using WPFClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace WPFFilters
{
  //Condition filter za Yes or No filter
  public class DTFilter_Bool : DTFilter_Condition
  {
    /// <summary>
    /// Last accepted check box state; Reject copies it back into the box.
    /// </summary>
    bool _Yes;
    public CheckBox Yes = new CheckBox() { Margin = new Thickness(20, 0, 0, 0) };

    public DTFilter_Bool(DTFilter_DT etp, string prop) : base(etp, prop)
    {
      this.Children.Add(Yes);
      Grid.SetRow(Yes, 1);
    }

    public override string GetExpression(string alias, List<DataAccessParameter> parms)
    {
      // The parameter name is the upper-cased alias plus the lower-cased property, e.g. alias "t"
      // and Prop "Active" give T_active. An existing parameter with that name is reused, so
      // repeated calls update its value instead of adding a duplicate.
      string pname = alias.Trim().ToUpper() + "_" + Prop.Trim().ToLower();
      //Kreiranje parametra
      DataAccessParameter parm = parms.Where(w => w.ParameterName == pname).FirstOrDefault();
      if (parm == null)
      {
        parm = new DataAccessParameter() { ParameterName = pname, DbType = typeof(bool) };
        parms.Add(parm);
      }
      parm.Value = Yes.IsChecked == true;
      // A nonzero operator index inverts the value rather than the SQL, so a checked box with the
      // second operator compares the column to false.
      if (CompOpCombo.SelectedIndex != 0)
        parm.Value = Yes.IsChecked != true;
      //parametar je kreiran
      switch (DT.SourceType.Trim().ToLower())
      {
        case "mssql":
          return "[" + alias.Trim() + "].[" + Prop.Trim() + "]=@" + pname;
        case "oracle":
          return "\"" + alias.Trim() + "\".\"" + Prop.Trim() + "\"=:" + pname;
        case "mysql":
          return "`" + alias.Trim() + "`.`" + Prop.Trim() + "`=@" + pname;
        case "msaccess":
          // Access uses an unnamed ? placeholder instead of the parameter name.
          return "[" + alias.Trim() + "].[" + Prop.Trim() + "]=?";
        case "firebird":
          return "\"" + alias.Trim() + "\".\"" + Prop.Trim() + "\"=@" + pname;
      }
      // Any other source type yields an empty condition, though the parameter has already been
      // added to the list.
      return "";
    }

    public override string GetConditionDescription()
    {
      return base.GetConditionDescription() + (Yes.IsChecked == true ? "Yes" : "No");
    }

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
    public override XElement ToXElement()
    {
      //Pozvati standardni ToXElement i nakon toga Dodati svoje svojstvo(nesto kao kod overloading nove i bazne funkcije)
      XElement filterxml = base.ToXElement();
      //Svojstvo -> Attribute
      filterxml.SetAttributeValue("val", Yes.IsChecked == true);
      return filterxml;
    }
    public override void FromXElement(XElement xel)
    {
      //Pozvati standardni FromXElement i nakon toga vratiti svoje vrednosti 
      base.FromXElement(xel);
      XAttribute xa = xel.Attribute("val");
      if (xa != null)
      {
        bool b = false;
        // An unparsable value leaves b false, so the box ends up unchecked.
        bool.TryParse(xa.Value, out b);
        Yes.IsChecked = b;
      }
      Accept();
    }
  }
}
