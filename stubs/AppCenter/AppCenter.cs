// Stand-in for Microsoft.AppCenter (not served here): a usage-analytics service is not rebuilt.
// It keeps the enabled flag in memory and sends nothing anywhere.
using System;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static bool _enabled;

        public static void Start(string appSecret, params Type[] services)
        {
        }

        public static Task<bool> IsEnabledAsync()
        {
            return Task.FromResult(_enabled);
        }

        public static Task SetEnabledAsync(bool enabled)
        {
            _enabled = enabled;
            return Task.CompletedTask;
        }
    }
}
