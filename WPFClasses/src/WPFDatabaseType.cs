/*
 * Shows five radio buttons for choosing a database engine and stores the choice in the integer
 * dependency property DBTypeInt, numbered 1 to 5. Each button's IsChecked is two-way bound to
 * DBTypeInt through RadioBoolToIntConverter, with the button's own number as the converter
 * parameter. DBType maps the same numbers to lowercase names and back. TryConnect runs an optional
 * test delegate against the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DTOSys;

namespace WPFClasses
{
    public class WPFDatabaseType: WPF_UserControStackPanel
    {
        public int DBTypeInt
        {
            get { return (int)GetValue(DBTypeIntProperty); }
            set { SetValue(DBTypeIntProperty, value); }
        }

        /// <summary>
        /// The default value 1 matches the SQL Server button. On every change, the callback first
        /// pushes the new value to any binding on DBTypeInt, then refreshes through
        /// DisplayControls.
        /// </summary>
        public static readonly DependencyProperty DBTypeIntProperty = DependencyProperty.Register("DBTypeInt",
                typeof(int), typeof(WPFDatabaseType), new PropertyMetadata(1, (s, a) =>
            {
                WPFDatabaseType d = (WPFDatabaseType)s;
                System.Windows.Data.BindingExpression be = d.GetBindingExpression(DBTypeIntProperty);
                // GetBindingExpression returns null when DBTypeInt itself is not bound, so the
                // update is skipped.
                if (be != null) be.UpdateSource();
                d.DisplayControls();
            }));

        /// <summary>
        /// The shared GroupName lets WPF uncheck the other buttons when one is checked. RB_SQL
        /// starts checked, in line with the default value 1.
        /// </summary>
        public DTORadioButton RB_SQL = new DTORadioButton() { Content = "SQL Server", GroupName = "DBTYPE", IsChecked = true };
        public DTORadioButton RB_Oacle = new DTORadioButton() { Content = "Oracle", GroupName = "DBTYPE" };
        public DTORadioButton RB_MySql = new DTORadioButton() { Content = "MySql", GroupName = "DBTYPE" };
        public DTORadioButton RB_MSAccess = new DTORadioButton() { Content = "MS Access", GroupName = "DBTYPE" };
        public DTORadioButton RB_Firebird = new DTORadioButton() { Content = "Firebird/Interbase", GroupName = "DBTYPE" };

        public WPFDatabaseType() 
        {
            Children.Add(RB_SQL);
            Children.Add(RB_Oacle);
            Children.Add(RB_MySql);
            Children.Add(RB_MSAccess);
            Children.Add(RB_Firebird);
            // The parameters are 1 for SQL Server, 2 for Oracle, 3 for MySql, 4 for MS Access and
            // 5 for Firebird. These are the same numbers that IntToString and StringToInt use.
            RB_SQL.SetBinding(RadioButton.IsCheckedProperty, new System.Windows.Data.Binding("DBTypeInt")
            {
                Source = this,
                Converter = new RadioBoolToIntConverter(),
                ConverterParameter = 1,
                Mode = System.Windows.Data.BindingMode.TwoWay
            });
            RB_Oacle.SetBinding(RadioButton.IsCheckedProperty, new System.Windows.Data.Binding("DBTypeInt")
            {
                Source = this,
                Converter = new RadioBoolToIntConverter(),
                ConverterParameter = 2,
                Mode = System.Windows.Data.BindingMode.TwoWay
            });
            RB_MySql.SetBinding(RadioButton.IsCheckedProperty, new System.Windows.Data.Binding("DBTypeInt")
            {
                Source = this,
                Converter = new RadioBoolToIntConverter(),
                ConverterParameter = 3,
                Mode = System.Windows.Data.BindingMode.TwoWay
            });
            RB_MSAccess.SetBinding(RadioButton.IsCheckedProperty, new System.Windows.Data.Binding("DBTypeInt")
            {
                Source = this,
                Converter = new RadioBoolToIntConverter(),
                ConverterParameter = 4,
                Mode = System.Windows.Data.BindingMode.TwoWay
            });
            RB_Firebird.SetBinding(RadioButton.IsCheckedProperty, new System.Windows.Data.Binding("DBTypeInt")
            {
                Source = this,
                Converter = new RadioBoolToIntConverter(),
                ConverterParameter = 5,
                Mode = System.Windows.Data.BindingMode.TwoWay
            });
        }

        public override void DisplayControls()
        {
            base.DisplayControls();
            // Called after the base refresh, so that change notification for DBTypeInt follows it.
            NotifyPropertyChanged("DBTypeInt");
        }

        public bool TryConnect()
        {
            // With no delegate set, the connection counts as successful. Otherwise the delegate's
            // result, given this control, is returned.
            if (TestConnection == null) return true;
            return TestConnection(this);
        }

        /// <summary>
        /// Any number outside 2 to 5, such as 0 or 7, maps to "mssql".
        /// </summary>
        public static string IntToString(int dbt)
        {
            switch(dbt)
            {
                case 2: return "oracle";
                case 3: return "mysql";
                case 4: return "msaccess";
                case 5: return "firebird";
                default: return "mssql";
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "Oracle", an unknown name or null all give 1.
        /// </summary>
        public static int StringToInt(string dbt)
        {
            switch (dbt)
            {
                case "oracle": return 2;
                case "mysql": return 3;
                case "msaccess": return 4;
                case "firebird": return 5;
                default: return 1;
            }
        }

        /// <summary>
        /// Setting "mysql" stores 3, which reads back as "mysql". An unknown name stores 1 and
        /// reads back as "mssql".
        /// </summary>
        public string DBType
        {
            get { return IntToString(DBTypeInt); }
            set { DBTypeInt = StringToInt(value); }
        }

        private ObjectParameterBoolDelegate TestConnection;
    }
}
