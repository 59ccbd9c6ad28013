/*
 * Code-behind for a user control; the constructor just loads the markup through
 * InitializeComponent and adds no state or handlers.
 */
using System.Windows;
using System.Windows.Controls;
using NORBETOR.Mining.RockMechanics.WPF.ViewModels;

namespace NORBETOR.Mining.RockMechanics.WPF.Views
{
    /// <summary>
    /// Interaction logic for SensitivityAnalysisChart.xaml
    /// </summary>
    public partial class SensitivityAnalysisChart : UserControl
    {
        public SensitivityAnalysisChart()
        {
            InitializeComponent();
        }
    }
}
