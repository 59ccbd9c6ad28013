using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using NORBETOR.Mining.RockMechanics.WPF.Services;

namespace GroundSupportFOS.Tests
{
    /// <summary>
    /// The services registered with SimpleIoc as App registers them, once for the test run.
    /// </summary>
    internal static class AppServices
    {
        static AppServices()
        {
            SimpleIoc.Default.Register<IRockMechanicsMetricsEngine, RockMechanicsMetricsEngine>();
            SimpleIoc.Default.Register<IRecentProjects, RecentProjects>();
            SimpleIoc.Default.Register<IDialogService, DialogService>();
        }

        public static void Register()
        {
        }
    }
}
