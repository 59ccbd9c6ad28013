namespace NORBETOR.Mining.RockMechanics.WPF.Properties
{
    /// <summary>
    /// The program's texts.
    /// </summary>
    internal static class Resources
    {
        public static string ApplicationName => "Ground Support - 1/2 Span Deadweight FoS Calculator";
    }
}
