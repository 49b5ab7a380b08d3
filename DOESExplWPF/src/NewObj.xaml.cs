/*
 * Builds a window where the user picks a type name and enters a name for a new object, then hands
 * both back through public fields. The constructor fills the tree once: first a fixed list of
 * common System types, then each assembly loaded in the current application domain, with those of
 * its exported types that pass a constructor check. Every tree node carries an integer Tag: 0 for
 * grouping nodes, 1 for a common type and 2 for an assembly type. Selecting a node with a nonzero
 * Tag copies its header into the type box. Ok stores the trimmed texts and closes, while Cancel
 * just closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DOESExplWPF
{
    /// <summary>
    /// Logika interakcji dla klasy NewObj.xaml
    /// </summary>
    public partial class NewObj : Window
    {
        /// <summary>
        /// The caller reads these after the window closes. Both stay empty unless Ok succeeds, and
        /// Ok never closes with a blank name, so an empty _Name means the window was closed some
        /// other way.
        /// </summary>
        public string _Type = "";
        public string _Name = "";

        public NewObj()
        {
            InitializeComponent();
            // ReadTypes must run after InitializeComponent, because it fills the ICommon and
            // IAssemblies items that the XAML creates.
            ReadTypes();
        }
        public void ReadTypes()
        {
            // The group nodes get Tag 0 so that the int cast in Tree_SelectedItemChanged also
            // works on them, and selecting them leaves the type box unchanged.
            ICommon.Tag = 0;
            IAssemblies.Tag = 0;

            // Each entry is added, then fetched back as the last item to set its header, blue
            // colour and Tag 1. The headers are full type names, so choosing one puts, for
            // example, "System.Int32" into the type box.
            ICommon.Items.Add(new TreeViewItem());
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Header = "System.Byte";
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Blue;
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Tag = 1;
            ICommon.Items.Add(new TreeViewItem());
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Header = "System.SByte";
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Blue;
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Tag = 1;
            ICommon.Items.Add(new TreeViewItem());
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Header = "System.Int16";
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Blue;
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Tag = 1;
            ICommon.Items.Add(new TreeViewItem());
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Header = "System.Int32";
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Blue;
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Tag = 1;
            ICommon.Items.Add(new TreeViewItem());
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Header = "System.Int64";
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Blue;
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Tag = 1;
            ICommon.Items.Add(new TreeViewItem());
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Header = "System.UInt16";
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Blue;
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Tag = 1;
            ICommon.Items.Add(new TreeViewItem());
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Header = "System.UInt32";
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Blue;
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Tag = 1;
            ICommon.Items.Add(new TreeViewItem());
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Header = "System.UInt64";
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Blue;
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Tag = 1;
            ICommon.Items.Add(new TreeViewItem());
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Header = "System.Single";
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Blue;
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Tag = 1;
            ICommon.Items.Add(new TreeViewItem());
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Header = "System.Double";
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Blue;
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Tag = 1;
            ICommon.Items.Add(new TreeViewItem());
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Header = "System.Boolean";
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Blue;
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Tag = 1;
            ICommon.Items.Add(new TreeViewItem());
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Header = "System.Char";
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Blue;
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Tag = 1;
            ICommon.Items.Add(new TreeViewItem());
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Header = "System.Decimal";
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Blue;
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Tag = 1;
            ICommon.Items.Add(new TreeViewItem());
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Header = "System.String";
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Blue;
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Tag = 1;
            ICommon.Items.Add(new TreeViewItem());
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Header = "System.DateTime";
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Blue;
            (ICommon.Items.GetItemAt(ICommon.Items.Count - 1) as TreeViewItem).Tag = 1;

            // Only assemblies already loaded when the window is built are listed. Assemblies
            // loaded later appear only in a newly created window.
            foreach (System.Reflection.Assembly asbl in AppDomain.CurrentDomain.GetAssemblies())
            {
                IAssemblies.Items.Add(new TreeViewItem());
                TreeViewItem tvi = IAssemblies.Items.GetItemAt(IAssemblies.Items.Count - 1) as TreeViewItem;
                tvi.Header = asbl.FullName;
                tvi.Foreground = Brushes.Green;
                // Assembly nodes keep Tag 0, so selecting one does not copy the assembly's full
                // name into the type box.
                tvi.Tag = 0;
                foreach (Type type in ExportedTypes(asbl))
                {
                    // GetConstructors() returns only public instance constructors, so protected,
                    // private and static constructors do not count here.
                    System.Reflection.ConstructorInfo[] tc = type.GetConstructors();
                    bool ok = false;
                    // A type qualifies at once when it has at least one public constructor and no
                    // open generic parameters.
                    if (tc.Count() > 0 && !type.ContainsGenericParameters)
                    {
                        ok = true;
                    }
                    else
                    {
                        // Otherwise it qualifies only if one of its public constructors reports no
                        // generic parameters. A type with no public constructors, such as an
                        // interface or a static class, gives the loop nothing to check, so it
                        // stays excluded.
                        foreach (System.Reflection.ConstructorInfo ti in tc)
                        {
                            if (!ti.ContainsGenericParameters)
                            {
                                ok = true;
                                break;
                            }
                        }
                    }
                    // Qualifying types become magenta children with Tag 2, headed by
                    // Type.FullName.
                    if (ok)
                    {
                        tvi.Items.Add(new TreeViewItem());
                        (tvi.Items.GetItemAt(tvi.Items.Count - 1) as TreeViewItem).Header = type.FullName;
                        (tvi.Items.GetItemAt(tvi.Items.Count - 1) as TreeViewItem).Foreground = Brushes.Magenta;
                        (tvi.Items.GetItemAt(tvi.Items.Count - 1) as TreeViewItem).Tag = 2;
                    }
                }
            }
        }

        // The exported types of asbl; none when it is dynamic or its types cannot be loaded.
        private static Type[] ExportedTypes(System.Reflection.Assembly asbl)
        {
            try { return asbl.GetExportedTypes(); }
            catch (Exception) { return Type.EmptyTypes; }
        }

        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Every node's Tag must be a boxed int, or this unboxing cast fails. A nonzero Tag
            // means the header is a type name.
            if ((int)((Tree.SelectedItem as TreeViewItem).Tag) != 0)
            {
                OType.Text = (string)((Tree.SelectedItem as TreeViewItem).Header);
            }
        }

        private void CM_Ok_Click(object sender, RoutedEventArgs e)
        {
            // A blank or whitespace-only name keeps the window open. The type text is not checked,
            // so an empty type is accepted.
            if (OName.Text.Trim() == "")
            {
                MessageBox.Show("Enter new object name!", "Error!");
                return;
            }
            // Both values are trimmed before they are stored, so spaces around the text in the
            // boxes never reach the caller.
            _Type = OType.Text.Trim();
            _Name = OName.Text.Trim();
            Close();
        }

        private void CM_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing here without setting the fields leaves _Type and _Name at their empty
            // defaults.
            Close();
        }
    }
}
