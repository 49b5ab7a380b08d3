/*
 * Provides a single column condition with a caption label and an equal or not-equal operator box,
 * and serves as the base for typed conditions built with a table and a column name. Accept stores
 * the chosen operator in _CompOp and Reject restores it. ToXElement writes the Prop, Path,
 * PathDescription, PropName and CompOp attributes that DTFilter_Brackets.FromXElement requires
 * before it rebuilds a condition.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DTOSys;
using WPFClasses;
using System.Xml.Linq;

namespace WPFFilters
{
    public class DTFilter_Condition : DTFilter_Base
    {
        public string Prop = "";
        public DTOComboBox CompOpCombo = new DTOComboBox() { Margin = new Thickness(2) };
        public TextBlock Label = new TextBlock() { Margin = new Thickness(2), Foreground = new SolidColorBrush(Colors.Blue) };
        public StackPanel SPCondition = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(20, 0, 0, 0) };
        /// <summary>
        /// Committed operator; it starts as "=" to match the initial box text.
        /// </summary>
        private string _CompOp = "=";
        //---------------------------------------------------------------------------------------
        public DTFilter_Condition(DTFilter_DT etp, string prop) : base(etp)
        {
            Prop = prop;
            CompOpCombo.Items.Add("=");
            CompOpCombo.Items.Add("<>");
            CompOpCombo.Text = "=";
            // SPCondition goes in row 1, below the label and operator in SPControls.
            RowDefinitions.Add(new RowDefinition());
            RowDefinitions.Add(new RowDefinition());
            SPControls.Children.Add(Label);
            SPControls.Children.Add(CompOpCombo);
            Children.Add(SPCondition);
            SetRow(SPCondition, 1);
        }
        //--------------------------------------------------------------------------------
        public override string GetConditionDescription()
        {
            // Appends the path captions, label and operator to the base description; "Client => ",
            // "City" and "<>" give "Client => City <> ".
            return base.GetConditionDescription() + PathDescription + Label.Text + " " + CompOpCombo.Text + " ";
        }
        //----------------------------------------------------
        public override void Accept()
        {
            base.Accept();
            _CompOp = CompOpCombo.Text;
        }
        //------------------------------------------------------
        public override void Reject()
        {
            base.Reject();
            CompOpCombo.Text = _CompOp;
        }
        //----------------------------
        public override XElement ToXElement()
        {
            // The element name is Path followed by the trimmed, lowercased column name, such as
            // "Customer.city" for Path "Customer." and Prop "City".
            return new XElement(Path + Prop.Trim().ToLower(), new XAttribute("class", GetType().FullName),
                new XAttribute("Prop", Prop),
                new XAttribute("Path", Path), new XAttribute("PathDescription", PathDescription),
                new XAttribute("PropName", Label.Text), new XAttribute("CompOp", CompOpCombo.Text));
        }
        //-----------------------------------------------------
        public override void FromXElement(XElement xel)
        {
            // Each attribute is applied only when present, so a missing one keeps the current
            // value.
            base.FromXElement(xel);
            XAttribute xpro = xel.Attribute("Prop");
            if (xpro != null)
                Prop = xpro.Value;
            xpro = xel.Attribute("Path");
            if (xpro != null)
                Path = xpro.Value;
            xpro = xel.Attribute("PathDescription");
            if (xpro != null)
                PathDescription = xpro.Value;
            xpro = xel.Attribute("PropName");
            if (xpro != null)
                Label.Text = xpro.Value;
            xpro = xel.Attribute("CompOp");
            if (xpro != null)
                CompOpCombo.SelectedItem = xpro.Value  ;
        }
    }
}
