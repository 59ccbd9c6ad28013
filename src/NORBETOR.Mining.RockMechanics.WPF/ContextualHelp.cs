namespace NORBETOR.Mining.RockMechanics.WPF
{
    /// <summary>
    /// The help topics that MainViewModel.HelpCommand opens. 0 names no topic, so a help command
    /// without a parameter opens the help at its start page.
    /// </summary>
    public enum ContextualHelp
    {
        CalculationParameters = 1,
        ExcavationParameters,
        Span2SupportParameters,
        ProjectSettings,
        FactorOfSafetyCalculationParameters,
        IndividualBoltParameters,
        Span12NetSpan3NetSection,
        ConeIntersectionSupportParameters,
        FOSSensitivityAnalysis,
        AppendixAApplicationMetrics,

        /// <summary>
        /// The usage-data topic, which the metrics opt-in dialog's "more information" opens.
        /// </summary>
        UsageData = AppendixAApplicationMetrics
    }
}
