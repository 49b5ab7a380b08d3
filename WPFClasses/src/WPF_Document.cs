/*
 * Provides a base document editor: a 33-pixel toolbar row with a status menu, New/Open/Save
 * buttons, the document name and a Delete button, above a content row left for subclasses. Buttons
 * and menu items lead to Do* methods that call overridable bool hooks (Blank, Open, Load, Save,
 * SaveAs, Delete). When a hook returns true, the Do* method updates Status, clears HasChanges and
 * calls ShowStatus. ShowStatus enables Save and Delete from that state and raises change
 * notifications, so the menu items, bound through DataContext to this control, follow the buttons.
 * The base hooks only return true, leaving the real work to subclasses.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WPFClasses
{
    public class WPF_Document : WPF_UserControlGrid
    {
        /// <summary>
        /// Header content of StatusMenuItem, rewritten by the Status setter.
        /// </summary>
        public DTOTextBlock tbStatus = new DTOTextBlock() { VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment = System.Windows.HorizontalAlignment.Center};
        
        /// <summary>
        /// Blank marks a fresh form not tied to a saved document; Document marks content that was
        /// loaded or saved.
        /// </summary>
        public enum InfoStatus
        {
            Document,
            Blank,
        }

        public Menu DocMenu = new Menu() { Name = "DocMenu", Background = new SolidColorBrush(Colors.Transparent), VerticalAlignment = VerticalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center };
        /// <summary>
        /// Top-level item of DocMenu; MakeMenu fills its submenu with the New, Open, Save and Save
        /// as items.
        /// </summary>
        public MenuItem StatusMenuItem = new MenuItem() { VerticalContentAlignment = VerticalAlignment.Center, VerticalAlignment=VerticalAlignment.Center,  Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 133)) };

        /// <summary>
        /// Starts as Blank, which the constructor then sets again through the property so the
        /// header text is filled.
        /// </summary>
        InfoStatus status = InfoStatus.Blank;
        /// <summary>
        /// Setting Status only rewrites the header text through DTOSys.dto.Translate; button states
        /// change only when the caller runs ShowStatus afterwards.
        /// </summary>
        public InfoStatus Status
        {
            get { return status; }
            set
            {
                status = value;
                switch (status)
                {
                    case InfoStatus.Document:
                        tbStatus.Text = DTOSys.dto.Translate("Document", "Документ");
                        break;
                    case InfoStatus.Blank:
                        tbStatus.Text = DTOSys.dto.Translate("Blank", "Бланк");
                        break;
                    default:
                        break;
                }
            }
        }

        public DTOButton CMNew = new DTOButton() { Margin= new Thickness(2, 0, 0, 0), Height = 27, Width=27, ToolTip = "New" };
        public DTOButton CMOpen = new DTOButton() { Height = 31, Width = 31, ToolTip = "Open" };
        public DTOButton CMSave = new DTOButton() { Height = 31, Width = 31, ToolTip = "Save" };
        public DTOButton CMDelete = new DTOButton() { Height = 31, Width = 31, ToolTip = "Delete" };

        public DTOButton CMClose = new DTOButton() { Height = 31, Width = 31, ToolTip = "Close" };

        public DTOTextBlock DocumentNameOrPath = new DTOTextBlock() {  Margin=new Thickness(3,0,0,0) };

        public DTOStackPanel SPTopLeft = new DTOStackPanel() { Orientation =Orientation.Horizontal, HorizontalAlignment=System.Windows. HorizontalAlignment.Left, VerticalAlignment= System.Windows.VerticalAlignment.Center };
        public DTOStackPanel SPTopRight = new DTOStackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = System.Windows.HorizontalAlignment.Right, VerticalAlignment =System.Windows.VerticalAlignment.Center };

        public MenuItem MINew = new MenuItem() { Header = "New" };
        public MenuItem MIOpen = new MenuItem() { Header = "Open..." };
        public MenuItem MISave = new MenuItem() { Header = "Save" };
        public MenuItem MISaveAs = new MenuItem() { Header = "Save as ..." };

        public WPF_Document() : base()
        {
            CMNew.AddImage("pack://application:,,,/WPFClasses;component/Images/New.png", false);
            CMOpen.AddImage("pack://application:,,,/WPFClasses;component/Images/Open.png", false);
            CMSave.AddImage("pack://application:,,,/WPFClasses;component/Images/Save.png", false);
            CMDelete.AddImage("pack://application:,,,/WPFClasses;component/Images/Delete.png", false);

            // Row 0 is the 33-pixel toolbar; row 1 takes the remaining height for the document
            // content.
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(33) });
            RowDefinitions.Add(new RowDefinition() );

            Image img = new DTOImage() { Stretch = Stretch.None, HorizontalAlignment = System.Windows.HorizontalAlignment.Center, VerticalAlignment = System.Windows.VerticalAlignment.Center };
            img.Source = new BitmapImage(new System.Uri("pack://application:,,,/WPFClasses;component/Images/More10.png", System.UriKind.Absolute)); ;
            // Nearest-neighbour scaling together with Stretch.None keeps the small icon's pixels
            // sharp.
            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
            StatusMenuItem.Icon = img;

            DocMenu.Items.Add(StatusMenuItem);

            SPTopLeft.Children.Add(DocMenu);
            SPTopLeft.Children.Add(CMNew);
            SPTopLeft.Children.Add(CMOpen);
            SPTopLeft.Children.Add(CMSave);
            SPTopLeft.Children.Add(DocumentNameOrPath);
            SPTopRight.Children.Add(CMDelete);

            // Both panels sit in row 0, column 0; their left and right alignments keep them at
            // opposite ends of the toolbar.
            Children.Add(SPTopLeft);

            Children.Add(SPTopRight);
            Grid.SetColumnSpan(SPTopRight, 30);

            // tbStatus becomes the header before Status is set, so the translated Blank text
            // appears from the start.
            StatusMenuItem.Header = tbStatus;
            Status = InfoStatus.Blank;
            // The menu item bindings below have no explicit source, so they resolve against this
            // DataContext, which is the control itself.
            DataContext = this;
            // Clears the form and syncs the buttons when the control is first loaded, after a
            // subclass has finished building. Later loads (e.g. a tab shown again) keep the document.
            RoutedEventHandler firstLoad = null;
            // The handler detaches itself before doing any work, which is why it is held in a
            // variable declared before the lambda.
            firstLoad = (s, a) => {
                Loaded -= firstLoad;
                Blank();
                ShowStatus();
            };
            Loaded += firstLoad;

            CMNew.Click += CMNew_Click;
            CMOpen.Click += CMOpen_Click;
            CMSave.Click += CMSave_Click;
            CMDelete.Click += CMDelete_Click;

            MINew.SetBinding(IsEnabledProperty, new System.Windows.Data.Binding(nameof(IsNewEnabled)));
            MIOpen.SetBinding(IsEnabledProperty, new System.Windows.Data.Binding(nameof(IsOpenEnabled)));
            MISave.SetBinding(IsEnabledProperty, new System.Windows.Data.Binding(nameof(IsSaveEnabled)));
            // Menu clicks are replayed as the buttons' Click events. That way, overrides of the
            // CM*_Click handlers and any handlers a subclass attaches to the buttons run for menu
            // actions too.
            MINew.Click += (s, a) =>{ CMNew.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent)); };
            MIOpen.Click += (s, a) => { CMOpen.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent)); };
            MISave.Click += (s, a) => { CMSave.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent)); };
            MISaveAs.Click += MISaveAs_Click;
            // MakeMenu is virtual and called from this constructor, so an override runs before the
            // subclass's own constructor body and can rely only on values set by field
            // initializers.
            MakeMenu();
        }

        /// <summary>
        /// The button handlers only forward to the Do* methods; overriding one replaces that action
        /// for both the button and its menu item.
        /// </summary>
        public virtual void CMDelete_Click(object sender, RoutedEventArgs e)
        {
            DoDelete();
        }

        public virtual void MakeMenu()
        {
            StatusMenuItem.Items.Add(MINew);
            StatusMenuItem.Items.Add(MIOpen);
            StatusMenuItem.Items.Add(MISave);
            StatusMenuItem.Items.Add(MISaveAs);
        }

        public virtual void CMSave_Click(object sender, RoutedEventArgs e)
        {
            DoSave();
        }

        public virtual void CMOpen_Click(object sender, RoutedEventArgs e)
        {
            DoOpen();
        }

        public virtual void CMNew_Click(object sender, RoutedEventArgs e)
        {
            New();
        }

        /// <summary>
        /// Save as has no button, so MISaveAs is the only way to reach this handler.
        /// </summary>
        private void MISaveAs_Click(object sender, RoutedEventArgs e)
        {
            DoSaveAs();
        }

        /// <summary>
        /// Read-only mirrors of the buttons' enabled state for the menu bindings; the empty setters
        /// discard any value written to them.
        /// </summary>
        public bool IsNewEnabled { get { return CMNew.IsEnabled; } set { } }
        public bool IsOpenEnabled { get { return CMOpen.IsEnabled; } set { } }
        public bool IsSaveEnabled { get { return CMSave.IsEnabled; } set { } }

        /// <summary>
        /// Save is enabled only while there are unsaved changes, and Delete only while Status is
        /// Document. The notifications make the bound menu items reread the button states just set.
        /// </summary>
        public virtual void ShowStatus()
        {
            CMSave.IsEnabled = HasChanges;
            CMDelete.IsEnabled = (status != InfoStatus.Blank);
            NotifyPropertyChanged(nameof(IsNewEnabled));
            NotifyPropertyChanged(nameof(IsOpenEnabled));
            NotifyPropertyChanged(nameof(IsSaveEnabled));
        }

        /// <summary>
        /// Every modification reported to this control re-runs ShowStatus, so the Save button turns
        /// on as soon as data change.
        /// </summary>
        public override void SetModified(object source)
        {
            base.SetModified(source);
            ShowStatus();
        }

        /// <summary>
        /// Returns true when the caller may replace the current data: nothing changed, the user
        /// chose No, or the user chose Yes and Save succeeded. Cancel or a failed Save returns
        /// false. Yes calls the Save hook directly, so resetting HasChanges and Status is left to
        /// the caller.
        /// </summary>
        public virtual bool CheckChanges()
        {
            if (HasChanges)
            {
                MessageBoxResult mbr = MessageBox.Show(
                        DTOSys.dto.Translate("Data were changed! Do you want to save changes?", "Данные были изменены! Вы хотите сохранить изменения?"),
                        "?",
                        MessageBoxButton.YesNoCancel
                    );
                // Closing the message box without pressing a button also yields Cancel, because
                // the box offers a Cancel button.
                if (mbr == MessageBoxResult.Cancel)
                    return false;
                else if (mbr == MessageBoxResult.No)
                    return true;
                else if (mbr == MessageBoxResult.Yes)
                {
                    if (!Save())
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Hook that clears the form for a new document; the base version does nothing and reports
        /// success.
        /// </summary>
        public virtual bool Blank()
        {
            return true;
        }

        /// <summary>
        /// If the user cancels or Blank returns false, the form, Status and HasChanges stay as they
        /// were.
        /// </summary>
        public virtual void New()
        {
            if (!CheckChanges())
                return;
            if (Blank())
            {
                Status = InfoStatus.Blank;
                HasChanges = false;
                ShowStatus();
            }
        }

        public virtual void DoOpen()
        {
            // Open runs before the unsaved-changes check, so the user picks what to open first;
            // cancelling the check then drops that choice and keeps the current data.
            if (!Open())
                return;
            if (!CheckChanges())
                return;
            if (Load())
            {
                Status = InfoStatus.Document;
                HasChanges = false;
                ShowStatus();
            }
        }

        /// <summary>
        /// Like the other hooks, returning false makes the calling Do* method stop before it
        /// changes any state.
        /// </summary>
        public virtual bool Open()
        {
            return true;
        }

        public virtual bool Load()
        {
            return true;
        }

        public virtual void DoSave()
        {
            if (!Save())
                return;
            // A successful save turns a Blank form into a Document.
            Status = InfoStatus.Document;
            HasChanges = false;
            ShowStatus();
        }

        public virtual bool Save()
        {
            return true;
        }

        public virtual void DoSaveAs()
        {
            if (!SaveAs())
                return;
            Status = InfoStatus.Document;
            HasChanges = false;
            ShowStatus();
        }

        public virtual bool SaveAs()
        {
            return true;
        }

        public virtual void DoDelete()
        {
            if (!Delete())
                return;
            HasChanges = false;
            // Blank's result is ignored here: after a successful Delete the form is reset and
            // marked Blank either way.
            Blank();
            Status = InfoStatus.Blank;
            ShowStatus();
        }

        public virtual bool Delete()
        {
            return true;
        }
    }
}
