using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using NORBETOR.Mining.RockMechanics.WPF.Services;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
namespace NORBETOR.Mining.RockMechanics.WPF
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Unique guid per application execution.
        /// </summary>
        public static Guid SessionId { get; set; }

        public App()
        {
            // A new identifier is created once per process start, so every run gets its own
            // session.
            SessionId = Guid.NewGuid();
            // WPF formats bindings with en-US by default, ignoring regional settings; overriding
            // Language metadata here, before any window exists, makes numbers and dates follow
            // CurrentCulture.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            // The services that the main window and its view models ask for, registered before
            // StartupUri makes the main window.
            SimpleIoc.Default.Register<IRockMechanicsMetricsEngine, RockMechanicsMetricsEngine>();
            SimpleIoc.Default.Register<IRecentProjects, RecentProjects>();
            SimpleIoc.Default.Register<IDialogService, DialogService>();
        }

        /// <summary>
        /// Ends the metrics session that the main window began.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().EndSession(SessionId.ToString());
            base.OnExit(e);
        }
    }
}
