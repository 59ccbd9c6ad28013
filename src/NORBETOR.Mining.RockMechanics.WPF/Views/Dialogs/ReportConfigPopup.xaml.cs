/*
 * Code-behind for a popup window whose Export handler does nothing but close the window; no export
 * work happens in this class.
 */
using NORBETOR.Mining.Shared.WPF.Views;
using System.Windows;
using System.Windows.Controls;

namespace NORBETOR.Mining.RockMechanics.WPF.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ReportConfigPopup.xaml
    /// </summary>
    public partial class ReportConfigPopup : WindowBase
    {
        public ReportConfigPopup()
        {
            InitializeComponent();
        }

        protected void Export_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
