using System.Windows;

using DalveDor;
using WPFClasses;

namespace SolrovexLib
{
    /// <summary>
    /// Base of the Solrovex settings panels: a WPF_UserControlGrid that also holds the ERP source
    /// of its entity. A change of ERPSrc runs DisplayControls, so the panel follows the source type.
    /// </summary>
    public class SolrovexContainer : WPF_UserControlGrid
    {
        public static readonly DependencyProperty ERPSrcProperty =
            DependencyProperty.Register("ERPSrc", typeof(SolrovexERPDataSource), typeof(SolrovexContainer),
                new PropertyMetadata(null, (s, a) => { ((SolrovexContainer)s).DisplayControls(); }));

        public SolrovexERPDataSource ERPSrc
        {
            get { return (SolrovexERPDataSource)GetValue(ERPSrcProperty); }
            set { SetValue(ERPSrcProperty, value); }
        }
    }
}
