/*
 * Base for conditions on one property: it holds the property name, a label and an "="/"<>" combo
 * in the header row, and adds a second grid row holding SPCondition. Accept snapshots the combo
 * text and Reject restores it, each after the base call. GetConditionDescription appends path
 * description, label and operator to the base text, leaving subclasses to append the value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WPFClasses
    {

    public class Filter_Condition : Filter_Base
        {
        public string Prop = "";

        public DTOComboBox CompOpCombo = new DTOComboBox() { Margin = new Thickness(2) };

        public TextBlock Label = new TextBlock() { Margin = new Thickness(2), Foreground = new SolidColorBrush(Colors.Blue) };

        public StackPanel SPCondition = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(20, 0, 0, 0) };

        public Filter_Condition(Type etp, string prop) 
            : base(etp)
            {
            Prop = prop;
            // Filter_Bool reads SelectedIndex 0 as "=", so this order matters.
            CompOpCombo.Items.Add("=");
            CompOpCombo.Items.Add("<>");
            CompOpCombo.Text = "=";
            RowDefinitions.Add(new RowDefinition());
            RowDefinitions.Add(new RowDefinition());
            SPControls.Children.Add(Label);
            SPControls.Children.Add(CompOpCombo);
            this.Children.Add(SPCondition);
            Grid.SetRow(SPCondition, 1);
            }

         string _CompOp = "=";
        public override void Accept()
            {
            base.Accept();
            _CompOp = CompOpCombo.Text;
            }

        public override void Reject()
        {
            base.Reject();
            CompOpCombo.Text = _CompOp;
            }

        public override string GetConditionDescription()
            {
            return base.GetConditionDescription() + PathDescription + Label.Text + " " + CompOpCombo.Text + " ";
            }
        }
    }
