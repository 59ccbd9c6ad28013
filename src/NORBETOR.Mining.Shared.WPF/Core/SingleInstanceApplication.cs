/*
 * Lets only one process run per unique id: startup tries to take a named mutex built from that id,
 * and a launch that finds the mutex already exists requests shutdown.
 */
using System.Threading;
using System.Windows;

namespace NORBETOR.Mining.Shared.WPF.Core
{
    public class SingleInstanceApplication : Application
    {
        private string _uniqueId;
        /// <summary>
        /// Held in a static field so the mutex stays referenced for the life of the process.
        /// </summary>
        private static Mutex _mutex;

        public SingleInstanceApplication(string uniqueId) 
        {
            _uniqueId = uniqueId;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            bool createdNew;
            _mutex = new Mutex(true, _uniqueId, out createdNew);
            if (!createdNew)
            {
                // App is already running! Exiting the application  
                Application.Current.Shutdown();
            }

            base.OnStartup(e);
        }
    }
}
