/*
 * Code-behind for a user control that only loads its markup in the constructor and adds no
 * behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace NORBETOR.Mining.RockMechanics.WPF.Views
{
    /// <summary>
    /// Interaction logic for SensitivityAnalysis.xaml
    /// </summary>
    public partial class SensitivityAnalysis : UserControl
    {
        public SensitivityAnalysis()
        {
            InitializeComponent();
        }
    }
}
