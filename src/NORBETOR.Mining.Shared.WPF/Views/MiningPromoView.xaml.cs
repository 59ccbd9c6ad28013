/*
 * A window whose content comes entirely from its XAML markup.
 */
using System.Windows;

namespace NORBETOR.Mining.Shared.WPF.Views
{
    public partial class MiningPromoView : Window
    {
        public MiningPromoView()
        {
            InitializeComponent();
        }
    }
}
