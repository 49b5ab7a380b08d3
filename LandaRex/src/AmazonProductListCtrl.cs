using DTOData;
using DTOSys;
using SolveTro;
using System;
using System.Runtime.CompilerServices;

using System.Windows;
using System.Windows.Controls;

using System.Windows.Media;
using WPFClasses;
using System.Data;
using System.Data.OleDb;
using DTOMultiSource;
using System.Data.Common;
using System.Windows.Data;
namespace LandaRex
{
    /// <summary>
    /// Each setter stores its value and then raises a notification under the property's own name,
    /// which makes bound grid cells re-read it; the derived properties further down have empty
    /// setters and take their values from other fields.
    /// </summary>
    public class AmazonProductListItem : DTOEntity
    {
        private bool marked = false;
        public bool Marked
        {
            get { return marked; }
            set
            {
                marked = value;
                NotifyPropertyChanged("Marked");
            }
        }
       
        private int itemno = 0;
        public int ItemNo
        {
            get { return itemno; }
            set
            {
                itemno = value;
                NotifyPropertyChanged("ItemNo");
            }
        }

        /// <summary>
        /// Unlike the other properties, this one raises no change notification, so setting it after
        /// binding does not refresh a bound view; the grid also cancels its column.
        /// </summary>
        public string ImageURL { get; set; }

        /// <summary>
        /// Holds the loaded picture shown by the grid's template column; DoNotSave in the
        /// constructor excludes it.
        /// </summary>
        private ImageSource image = null;
        public ImageSource Image
        {
            get { return image; }
            set
            {
                image = value;
                NotifyPropertyChanged("Image");
            }
        }

        private string title = "";
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                NotifyPropertyChanged("Title");
            }
        }

        private string brand = "";
        public string Brand
        {
            get { return brand; }
            set
            {
                brand = value;
                NotifyPropertyChanged("Brand");
            }
        }

        private int? salesrank = null;
        public int? SalesRank
        {
            get { return salesrank; }
            set
            {
                salesrank = value;
                NotifyPropertyChanged("SalesRank");
            }
        }

        private string barcode = "";
        public string BarCode
        {
            get { return barcode; }
            set
            {
                barcode = value;
                NotifyPropertyChanged("BarCode");
            }
        }

        private string asin = "";
        public string ASIN
        {
            get { return asin; }
            set
            {
                asin = value;
                NotifyPropertyChanged("ASIN");
            }
        }

        private string sku = "";
        public string SKU
        {
            get { return sku; }
            set
            {
                sku = value;
                NotifyPropertyChanged("SKU");
            }
        }

        private string fnsku = "";
        public string FnSKU
        {
            get { return fnsku; }
            set
            {
                fnsku = value;
                NotifyPropertyChanged("FnSKU");
            }
        }

        /// <summary>
        /// Starts as UsedGood, so a new item reads as that condition until something else is
        /// assigned.
        /// </summary>
        private string condition = "UsedGood";
        public string Condition
        {
            get 
            {
                // Blank text, or "good" in any letter case with any surrounding spaces, is
                // rewritten to UsedGood and stored back into the field, without raising a
                // notification. For example " Good " trims to "Good", lowers to "good" and is read
                // back as "UsedGood".
                if (condition.Trim() == "" || condition.Trim().ToLower() == "good")
                {
                    condition = "UsedGood";
                }
                return condition; 
            }
            set
            {
                 // The value is stored exactly as given; the normalization above happens only when
                 // the value is read.
                 condition = value;
                NotifyPropertyChanged("Condition");
            }
        }



        private Decimal? height = null;
        public Decimal? Height
        {
            get { return height; }
            set
            {
                height = value;
                NotifyPropertyChanged("Height");
            }
        }

        private Decimal? length = null;
        public Decimal? Length
        {
            get { return length; }
            set
            {
                length = value;
                NotifyPropertyChanged("Length");
            }
        }

        private Decimal? width = null;
        public Decimal? Width
        {
            get { return width; }
            set
            {
                width = value;
                NotifyPropertyChanged("Width");
            }
        }

        private Decimal? weight = null;
        public Decimal? Weight
        {
            get { return weight; }
            set
            {
                weight = value;
                NotifyPropertyChanged("Weight");
            }
        }

        /// <summary>
        /// Zero means no error. A positive value adds a prefix in Message100, and any nonzero value
        /// turns the row background light red.
        /// </summary>
        private int error = 0;
        public int Error
        {
            get { return error; }
            set
            {
                error = value;
                // This setter raises notifications for Message and ErrorBGColor so that those
                // bindings re-read; it raises none under the name Error.
                NotifyPropertyChanged("Message");
                NotifyPropertyChanged("ErrorBGColor");

            }
        }

        private string message = "";
        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                NotifyPropertyChanged("Message");
            }
        }

        /// <summary>
        /// Builds a one-line summary of Message for display. NvlString is given "" as its fallback.
        /// Each CR becomes two spaces and each LF one space, so "a\r\nb" becomes "a   b". The
        /// result is cut to 100 characters plus " ...", giving at most 104 characters.
        /// </summary>
        public string Message100
        {
            get 
            {
                string s = DTOSys.dto.NvlString(message, "");
                s = s.Replace("\r", "  ");
                s = s.Replace("\n", " ");
                // The error prefix is added before truncation and counts toward the 100
                // characters; Error 3 with message "Timeout" gives "(3) Timeout". Zero or negative
                // errors get no prefix.
                if (error > 0) { s = "(" + error.ToString() + ") " + s; }

                if (s.Length <= 100) { return s; }
                return s.Substring(0, 100) + " ..."; 
            }
            // Assignments are discarded; the value is always rebuilt from message and error.
            set { }
        }

        /// <summary>
        /// Only the value 1 is treated specially, as success, by SubmitMessage100 and ErrorBGColor;
        /// every other value shows like 0.
        /// </summary>
        private int submitresult = 0;
        public int SubmitResult
        {
            get { return submitresult; }
            set
            {
                submitresult = value;
                NotifyPropertyChanged("SubmitResult");
                NotifyPropertyChanged("ErrorBGColor");
            }
        }

        private string submitmessage = "";
        public string SubmitMessage
        {
            get { return submitmessage; }
            set
            {
                submitmessage = value;
                NotifyPropertyChanged("SubmitMessage");
            }
        }
        public string SubmitMessage100
        {
            get 
            {
                string s = DTOSys.dto.NvlString(submitmessage, "");
                s = s.Replace("\r", "  ");
                s = s.Replace("\n", " ");
                // The same line-break replacement and 100-character truncation as Message100
                // apply, with "Ok " prepended only when SubmitResult is exactly 1.
                if (submitresult == 1) { s = "Ok " + s; }
                
                
                if (s.Length <= 100) { return s; }
                return s.Substring(0, 100) + " ..."; 
            }
            set { }
        }

        /// <summary>
        /// Error takes precedence. Any nonzero Error gives light red (255,233,233) whatever the
        /// submit result. Otherwise SubmitResult 1 gives light green (244,255,244), and anything
        /// else gives white. A new brush is built on every read. Being virtual, subclasses can
        /// supply other colors, and LoadingRow binds each grid row's background to this property.
        /// </summary>
        public virtual SolidColorBrush ErrorBGColor
        {
            get 
            {
                if (error == 0) 
                {
                    if (submitresult == 1)
                    {
                        return new SolidColorBrush(Color.FromArgb(255, 244, 255, 244));
                    }
                    return new SolidColorBrush(Colors.White); 
                }
                return new SolidColorBrush(Color.FromArgb(255, 255, 233, 233)); 
            }
            set { }
        }

        /// <summary>
        /// Has no initializer, so it starts as null like the other nullable numbers.
        /// </summary>
        private Decimal? quantity;
        public Decimal? Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                NotifyPropertyChanged("Quantity");
            }
        }

        public AmazonProductListItem()
        {
            // A comma-separated list of the image and the three derived display properties;
            // DTOEntity, which owns DoNotSave, decides how the list is applied.
            DoNotSave = "Image,Message100,SubmitMessage100,ErrorBGColor";
        }


    }

    /// <summary>
    /// A two-row grid: the data grid fills the star-sized top row and tbInfo sits in a fixed
    /// 22-unit bottom row. Its virtual members are the points a subclass uses to change columns,
    /// row handling and storage.
    /// </summary>
    public class AmazonProductListContainer : WPF_UserControlGrid
    {
        public SolrovexAmazonEntity ME { get; set; }

        /// <summary>
        /// AutoGeneratingColumn reads this flag, so it must be set before the grid generates its
        /// columns. It controls the Condition column as well as FnSKU.
        /// </summary>
        public bool ShowFnSKU = false; // Показывать FnSKU в списке

        /// <summary>
        /// The first two displayed columns stay fixed during horizontal scrolling, and users cannot
        /// add or delete rows from the grid.
        /// </summary>
        public DTODataGrid DGrid = new DTODataGrid()
        {
            FrozenColumnCount = 2,
            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
            VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
            CanUserAddRows = false,
            CanUserDeleteRows = false
        };

        /// <summary>
        /// Status line text, drawn in green and right-aligned in the bottom row.
        /// </summary>
        public DTOTextBlock tbInfo = new DTOTextBlock()
        {
             Foreground = new SolidColorBrush(System.Windows.Media.Colors.Green)
            ,HorizontalAlignment = System.Windows.HorizontalAlignment.Right 
        };


        
        public AmazonProductListContainer()
        {
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1.0, GridUnitType.Star) });
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(22.0) });

            Children.Add(DGrid);
            Children.Add(tbInfo);
            // DGrid is left in row 0 by default; only tbInfo needs an explicit row.
            Grid.SetRow(tbInfo, 1);

            // The handlers are subscribed once, here. Because they are virtual, a subclass changes
            // their behavior by overriding rather than by subscribing again.
            DGrid.AutoGeneratingColumn += AutoGeneratingColumn;
            DGrid.AutoGeneratedColumns += AutoGeneratedColumns;
            DGrid.LoadingRow += LoadingRow;
        }

        /// <summary>
        /// WPF can reuse row containers when rows are virtualized, so the check avoids binding a
        /// row a second time. The binding path resolves against the row's item, so notifications
        /// for ErrorBGColor repaint the row.
        /// </summary>
        public virtual void LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e.Row.GetBindingExpression(Control.BackgroundProperty) == null)
            {
                e.Row.SetBinding(Control.BackgroundProperty, new Binding("ErrorBGColor"));
            }
        }

        public virtual void AutoGeneratedColumns(object sender, EventArgs e) { }

        /// <summary>
        /// Works as a whitelist. Any property not named in a case falls to default and is
        /// cancelled. In this class that hides Marked, Quantity, the dimensions, Error and all
        /// message and submit properties, so an override must handle them to show them. Every
        /// column that is kept is made read-only, except the Image template column.
        /// </summary>
        public virtual void AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ItemNo": e.Column.IsReadOnly = true; break;
                case "FnSKU":
                case "Condition":
                    {
                        // FnSKU and Condition appear only when ShowFnSKU is true, and they are
                        // read-only either way.
                        if (!ShowFnSKU) { e.Cancel = true; }
                        e.Column.IsReadOnly = true;
                        break;
                    }
                // The as-cast expects a DataGridTextColumn, which DataGrid auto-generates for
                // ordinary string and number properties. AmazonProductListItem has no Category
                // property, so this case only matters for item types that do.
                case "Category":
                    {
                        (e.Column as DataGridTextColumn).Foreground = new SolidColorBrush(Color.FromArgb(255, 100, 0, 0));
                        e.Column.IsReadOnly = true;
                        break;
                    }
                // Replaces the generated text column with a template column whose cells hold an
                // Image control bound to the item's Image property, so the picture is drawn
                // instead of the brush's text.
                case "Image":
                    {
                        DataGridTemplateColumn NewColumn = new DataGridTemplateColumn();

                        DataTemplate dataTemplate = new DataTemplate(typeof(Image));

                        FrameworkElementFactory imageFactory = new FrameworkElementFactory(typeof(Image));
                        imageFactory.SetBinding(Image.SourceProperty, new Binding("Image"));

                        dataTemplate.VisualTree = imageFactory;

                        NewColumn.CellTemplate = dataTemplate;

                        e.Column = NewColumn;


                        break;
                    }
                case "ImageURL":
                    {
                        // The default branch would cancel this column too; the explicit case keeps
                        // it hidden even if the default changes.
                        e.Cancel = true;
                        break;
                    }
                case "Brand":
                    {
                        (e.Column as DataGridTextColumn).Foreground = new SolidColorBrush(Color.FromArgb(255, 150, 100, 0));
                        e.Column.IsReadOnly = true;
                        break;
                    }
                case "Title":
                    {
                        (e.Column as DataGridTextColumn).Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 150, 0));
                        e.Column.IsReadOnly = true;
                        break;
                    }
                case "BarCode":
                    {
                        (e.Column as DataGridTextColumn).Foreground = new SolidColorBrush(Color.FromArgb(255, 133, 133, 133));
                        e.Column.IsReadOnly = true;
                        break;
                    }
                case "ASIN":
                    {
                        e.Column.IsReadOnly = true;
                        break;
                    }
                case "SKU":
                    {
                        e.Column.IsReadOnly = true;
                        break;
                    }

                case "SalesRank":
                    {
                        e.Column.IsReadOnly = true;
                        break;
                    }

                default: e.Cancel = true; break;

            }

        }

        /// <summary>
        /// Does nothing in this class; subclasses override it.
        /// </summary>
        public virtual void CalculateItem(AmazonProductListItem itm) { }

        public virtual void ShowInfo() { }

        /// <summary>
        /// Must be set before CheckTable runs, because it is the name passed to TableExists.
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// Returning false here means CheckTable reports failure for a missing table unless a
        /// subclass overrides this method.
        /// </summary>
        public virtual bool CreateTable(DbConnection cn)
        {
            return false;
        }

        public virtual bool CheckTable(DbConnection cn)
        { 

            // The third argument is passed as an empty string. If the table exists, the method
            // returns true without calling CreateTable; otherwise the result comes entirely from
            // CreateTable.
            if (DMultiSrc.TableExists(cn, TableName, "")) 
            {
                return true;
            }

            return CreateTable(cn);
        }


       /// <summary>
       /// This method and SaveToDataRow are hooks that do nothing here: they report false or null
       /// until overridden, so callers must treat those results as "not handled".
       /// </summary>
       public virtual bool SaveItemsToDataTable(DataTable Table)
       {
            return false;
        }

        public virtual DataRow SaveToDataRow(AmazonProductListItem itm)
        {
            return null;
        }

        /// <summary>
        /// Like the save hooks, the load pair returns false or null in this class.
        /// </summary>
        public virtual bool LoadItemsFromDataTable(DataTable Table)
        {
            return false;
        }

        public virtual AmazonProductListItem LoadFromDataRow(DataRow Row)
        {
            return null;
        }
    }


    /// <summary>
    /// A settings form in a grid of seven rows and two columns: labels sit in column 0 and inputs
    /// in column 1, and row 5 holds the two stacks of country buttons.
    /// </summary>
    public class AmazonMWCProp : WPF_UserControlGrid
    {
        public DTOTextBox Marketplace = new DTOTextBox() { Margin = new Thickness(2), HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch };
        /// <summary>
        /// The merchant ID and both keys use DTOPassword controls, while the marketplace ID and
        /// service URL use plain text boxes.
        /// </summary>
        public DTOPassword MerchantID = new DTOPassword() { Margin = new Thickness(2), HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch };
        public DTOPassword AccessKey = new DTOPassword() { Margin = new Thickness(2), HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch };
        public DTOPassword SecretKey = new DTOPassword() { Margin = new Thickness(2), HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch };

        /// <summary>
        /// All nine buttons share the group name Country, so checking one unchecks the rest. United
        /// States starts checked, until Bind ties IsChecked to the entity.
        /// </summary>
        public DTORadioButton AmazonUS = new DTORadioButton() { Content = "United States", IsChecked=true, GroupName="Country" };
        public DTORadioButton AmazonUK = new DTORadioButton() { Content = "United Kingdom", GroupName = "Country" };
        public DTORadioButton AmazonGermany = new DTORadioButton() { Content = "Germany", GroupName = "Country" };
        public DTORadioButton AmazonFrance = new DTORadioButton() { Content = "France", GroupName = "Country" };
        public DTORadioButton AmazonJapan = new DTORadioButton() { Content = "Japan", GroupName = "Country" };
        public DTORadioButton AmazonChina = new DTORadioButton() { Content = "China", GroupName = "Country" };
        public DTORadioButton AmazonCanada = new DTORadioButton() { Content = "Canada", GroupName = "Country" };
        public DTORadioButton AmazonItaly = new DTORadioButton() { Content = "Italy", GroupName = "Country" };
        public DTORadioButton AmazonAnotherCountry = new DTORadioButton() { Content = "Another", GroupName = "Country" };

        public DTOTextBox ServiceURL = new DTOTextBox() { Margin = new Thickness(2), HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch };


        public AmazonMWCProp()
        {
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1.0, GridUnitType.Star) });
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1.0, GridUnitType.Star) });
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1.0, GridUnitType.Star) });
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1.0, GridUnitType.Star) });
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1.0, GridUnitType.Star) });
            // Row 5 gets three times the height of the other rows because it holds the stacked
            // radio buttons.
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(3.0, GridUnitType.Star) });
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1.0, GridUnitType.Star) });

            ColumnDefinitions.Add(new ColumnDefinition());
            ColumnDefinitions.Add(new ColumnDefinition());

            // Marketplace
            DTOLabel tbmarket = new DTOLabel() { Content = "Marketplace ID" };

            // With no row or column set, the label goes to row 0, column 0.
            Children.Add(tbmarket);

            Children.Add(Marketplace);
            Grid.SetColumn(Marketplace, 1);

            // Merchant
            DTOLabel tbmerchant = new DTOLabel() { Content = "Merchant ID" };
            Children.Add(tbmerchant);
            Grid.SetRow(tbmerchant, 1);

            Children.Add(MerchantID);
            Grid.SetColumn(MerchantID, 1);
            Grid.SetRow(MerchantID, 1);

            // AccessKey
            DTOLabel tbaccess = new DTOLabel() { Content = "Access Key" };
            Children.Add(tbaccess);
            Grid.SetRow(tbaccess, 2);

            Children.Add(AccessKey);
            Grid.SetColumn(AccessKey, 1);
            Grid.SetRow(AccessKey, 2);

            // SecretKey
            DTOLabel tbsecret = new DTOLabel() { Content = "Secret Key" };
            Children.Add(tbsecret);
            Grid.SetRow(tbsecret, 3);

            Children.Add(SecretKey);
            Grid.SetColumn(SecretKey, 1);
            Grid.SetRow(SecretKey, 3);

            // Service Country

            DTOLabel tbcountry = new DTOLabel() { Content = "Service Country:" };
            Children.Add(tbcountry);
            Grid.SetRow(tbcountry, 4);

            // The countries are split across two stacks in row 5: four in column 0 and five,
            // including Another, in column 1.
            StackPanel stc = new StackPanel() { VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment=System.Windows.HorizontalAlignment.Center };
            stc.Children.Add(AmazonUS);
            stc.Children.Add(AmazonUK);
            stc.Children.Add(AmazonGermany);
            stc.Children.Add(AmazonFrance);

            Children.Add(stc);
            Grid.SetRow(stc, 5);


            StackPanel stc2 = new StackPanel() { VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
            stc2.Children.Add(AmazonJapan);
            stc2.Children.Add(AmazonChina);
            stc2.Children.Add(AmazonCanada);
            stc2.Children.Add(AmazonItaly);
            stc2.Children.Add(AmazonAnotherCountry);

            Children.Add(stc2);
            Grid.SetRow(stc2, 5);
            Grid.SetColumn(stc2, 1);

            // ServiceURL

            DTOLabel tburl= new DTOLabel() { Content = "Service URL" };
            Children.Add(tburl);
            Grid.SetRow(tburl, 6);

            Children.Add(ServiceURL);
            Grid.SetColumn(ServiceURL, 1);
            Grid.SetRow(ServiceURL, 6);

            // Another is the only country that enables a free service URL, so both its Checked and
            // Unchecked events rerun DisplayControls. They then push the box's current text to the
            // entity, because TextBox.Text bindings update their source only on lost focus by
            // default. Before Bind runs there is no binding expression, so the null check skips
            // the push.
            AmazonAnotherCountry.Checked += (s, a) => 
            {
                DisplayControls();
                BindingExpression be = ServiceURL.GetBindingExpression(TextBox.TextProperty);
                if (be != null) { be.UpdateSource(); }
            };

            AmazonAnotherCountry.Unchecked += (s, a) =>
            {
                DisplayControls();
                BindingExpression be = ServiceURL.GetBindingExpression(TextBox.TextProperty);
                if (be != null) { be.UpdateSource(); }
            };



        }


        /// <summary>
        /// The base method runs first, and this override then changes only ServiceURL. IsChecked is
        /// a nullable bool, so comparing with true treats null as unchecked. When not required, the
        /// required message is set to empty.
        /// </summary>
        public override void DisplayControls()
        {
            base.DisplayControls();
            ServiceURL.IsEnabled = AmazonAnotherCountry.IsChecked == true;
            
            ServiceURL.SetIsRequiredMsg(AmazonAnotherCountry.IsChecked == true ? "Service URL" : "");
            ServiceURL.SetIsRequired(AmazonAnotherCountry.IsChecked == true);
           

        }

        public void Bind(AmazonMWCPropEntity Ent)
        {

            // The DataContext is set first so that every binding path below resolves against Ent.
            DataContext = Ent;

          
            Marketplace.SetBinding(TextBox.TextProperty, new Binding("MarketPlaceId"));
            Marketplace.SetIsRequiredMsg("");
            Marketplace.SetIsRequired(true);
            Marketplace.SetIsRequiredMsg("Marketplace ID");

            // The DTOPassword bindings state TwoWay and LostFocus explicitly. The Marketplace and
            // ServiceURL bindings use TextBox.Text's defaults, which are also TwoWay and
            // LostFocus.
            MerchantID.SetBinding(DTOPassword.TextProperty, new Binding("MerchantId") { UpdateSourceTrigger = UpdateSourceTrigger.LostFocus, Mode= BindingMode.TwoWay });
            MerchantID.SetIsRequiredMsg("");
            MerchantID.SetIsRequired(true);
            MerchantID.SetIsRequiredMsg("Merchant ID");


            AccessKey.SetBinding(DTOPassword.TextProperty, new Binding("AccessKey") { UpdateSourceTrigger = UpdateSourceTrigger.LostFocus, Mode = BindingMode.TwoWay });
            AccessKey.SetIsRequiredMsg("");
            AccessKey.SetIsRequired(true);
            AccessKey.SetIsRequiredMsg("Access Key");


            SecretKey.SetBinding(DTOPassword.TextProperty, new Binding("SecretKey") { UpdateSourceTrigger = UpdateSourceTrigger.LostFocus, Mode = BindingMode.TwoWay });
            SecretKey.SetIsRequiredMsg("");
            SecretKey.SetIsRequired(true);
            SecretKey.SetIsRequiredMsg("Secret Key");

            // All nine buttons bind to the same iCountry property through RadioBoolToIntConverter.
            // Their parameters run from 1 for United States to 9 for Another, in the order the
            // buttons are declared.
            AmazonUS.SetBinding(RadioButton.IsCheckedProperty, new Binding("iCountry") { Converter=new RadioBoolToIntConverter(), ConverterParameter= 1 });
            AmazonUK.SetBinding(RadioButton.IsCheckedProperty, new Binding("iCountry") { Converter = new RadioBoolToIntConverter(), ConverterParameter = 2 });
            AmazonGermany.SetBinding(RadioButton.IsCheckedProperty, new Binding("iCountry") { Converter = new RadioBoolToIntConverter(), ConverterParameter = 3 });
            AmazonFrance.SetBinding(RadioButton.IsCheckedProperty, new Binding("iCountry") { Converter = new RadioBoolToIntConverter(), ConverterParameter = 4 });
            AmazonJapan.SetBinding(RadioButton.IsCheckedProperty, new Binding("iCountry") { Converter = new RadioBoolToIntConverter(), ConverterParameter = 5 });
            AmazonChina.SetBinding(RadioButton.IsCheckedProperty, new Binding("iCountry") { Converter = new RadioBoolToIntConverter(), ConverterParameter = 6 });
            AmazonCanada.SetBinding(RadioButton.IsCheckedProperty, new Binding("iCountry") { Converter = new RadioBoolToIntConverter(), ConverterParameter = 7 });
            AmazonItaly.SetBinding(RadioButton.IsCheckedProperty, new Binding("iCountry") { Converter = new RadioBoolToIntConverter(), ConverterParameter = 8 });
            AmazonAnotherCountry.SetBinding(RadioButton.IsCheckedProperty, new Binding("iCountry") { Converter = new RadioBoolToIntConverter(), ConverterParameter = 9 });

            // If the bound iCountry checks Another, that button's Checked event fires and runs
            // DisplayControls with the entity's values in place.
            ServiceURL.SetBinding(TextBox.TextProperty, new Binding("ServiceUrl"));

         
      

            


        }
    }

}
