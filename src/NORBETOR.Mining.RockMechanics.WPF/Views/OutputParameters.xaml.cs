/*
 * Code-behind for a user control whose constructor only loads its markup; no logic lives here.
 */
using System.Windows;
using System.Windows.Controls;

namespace NORBETOR.Mining.RockMechanics.WPF.Views
{
    /// <summary>
    /// Interaction logic for OutputParameters.xaml
    /// </summary>
    public partial class OutputParameters : UserControl
    {
        public OutputParameters()
        {
            InitializeComponent();
        }
    }
}
