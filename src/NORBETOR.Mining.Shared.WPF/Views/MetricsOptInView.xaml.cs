using GalaSoft.MvvmLight.Messaging;
using System.Windows;

namespace NORBETOR.Mining.Shared.WPF.Views
{
    /// <summary>
    /// Asks whether usage data may be sent: Yes gives a DialogResult of true, No or closing false.
    /// </summary>
    public partial class MetricsOptInView : Window
    {
        public MetricsOptInView()
        {
            InitializeComponent();
        }

        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void MoreInformation_Click(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Send(new NotificationMessage(MiningSharedMessages.OpenUsageDataMoreInfo));
        }
    }
}
