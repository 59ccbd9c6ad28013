namespace NORBETOR.Mining.Shared.WPF
{
    /// <summary>
    /// Notifications that the shared views send through Messenger.Default for the program to handle.
    /// </summary>
    public static class MiningSharedMessages
    {
        public const string OpenUsageDataMoreInfo = "OpenUsageDataMoreInfo";
    }
}
