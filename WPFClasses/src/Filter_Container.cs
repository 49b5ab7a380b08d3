/*
 * Hosts the root bracket group for one entity type in a scroll viewer filling the grid. Its delete
 * button is hidden so the top group cannot be removed through it, and PickOut gives it the light
 * shade with no indent, as it has no enclosing group.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPFClasses
    {
    public class Filter_Container : System.Windows.Controls.Grid
        {
        public Type EntityType;

        public Filter_Brackets FRoot;

        public ScrollViewer SV = new ScrollViewer() { Margin = new Thickness(3), HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };

        public Filter_Container(Type etp)
            {
            EntityType = etp;
            FRoot = new Filter_Brackets(etp);
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            Children.Add(SV);
            SV.Content = FRoot;
            FRoot.CMDelete.Visibility = Visibility.Collapsed;
            FRoot.PickOut();
            }
        }
    }
