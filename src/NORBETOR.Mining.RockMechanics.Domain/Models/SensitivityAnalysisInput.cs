/*
 * Describes a requested sensitivity sweep: what to vary, on which support level, and over which
 * range and step.
 */
using Newtonsoft.Json;
using NORBETOR.Mining.RockMechanics.Domain.Enums;

namespace NORBETOR.Mining.RockMechanics.Domain.Models
{
    public class SensitivityAnalysisInput
    {
        public Sensitivity SensitivityType { get; set; }

        public int SupportLevel { get; set; }

        /// <summary>
        /// This name is derived from SupportLevel, so JsonIgnore keeps it out of JSON. Levels
        /// outside 1 to 5 read "Unknown".
        /// </summary>
        [JsonIgnore]
        public string SupportLevelString => SupportLevel switch
        {
            1 => "Primary",
            2 => "Secondary",
            3 => "Tertiary",
            4 => "Quaternary",
            5 => "Quinary",
            _ => "Unknown"
        };

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public double Step { get; set; }
    }
}
