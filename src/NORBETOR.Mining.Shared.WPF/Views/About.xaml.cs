/*
 * Fills the About window from the caller's name and limitations control, with the version of the
 * entry assembly.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace NORBETOR.Mining.Shared.WPF.Views
{
    /// <summary>
    /// The application's name, its version and its limitations.
    /// </summary>
    public partial class About : Window
    {
        public About(string applicationName, UserControl limitations)
        {
            InitializeComponent();
            Title = "About " + applicationName;
            applicationNameText.Text = applicationName;
            // With no entry assembly the null-conditional gives null, and the text reads just
            // "Version ".
            versionText.Text = "Version " + Assembly.GetEntryAssembly()?.GetName().Version;
            limitationsContent.Content = limitations;
        }
    }
}
