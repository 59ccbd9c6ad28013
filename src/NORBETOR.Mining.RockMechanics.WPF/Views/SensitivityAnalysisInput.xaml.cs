/*
 * Code-behind for a user control whose constructor only calls InitializeComponent to build its
 * markup, with no other logic.
 */
using NORBETOR.Mining.RockMechanics.WPF.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace NORBETOR.Mining.RockMechanics.WPF.Views
{
    /// <summary>
    /// Interaction logic for SensitivityAnalysisInput.xaml
    /// </summary>
    public partial class SensitivityAnalysisInput : UserControl
    {
        public SensitivityAnalysisInput()
        {
            InitializeComponent();
        }

    }
}
