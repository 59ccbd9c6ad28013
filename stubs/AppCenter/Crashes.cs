// Stand-in for Microsoft.AppCenter.Crashes (not served here): errors are dropped, nothing is sent.
using System;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception)
        {
        }
    }
}
