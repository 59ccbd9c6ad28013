using Newtonsoft.Json;

namespace NORBETOR.Mining.RockMechanics.Domain.Models
{
    /// <summary>
    /// The bolts of one support level; the span methods read the in-plane and out-of-plane
    /// spacings, the cone method the X and Y spacings and the exclusion ratio.
    /// </summary>
    public class SupportParameters
    {
        public int SupportLevel { get; set; }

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

        public bool IsEnabled { get; set; }

        public bool IsForceCenterBolt { get; set; }

        public double BoltLength { get; set; }

        public double InPlaneBoltSpacing { get; set; }

        public double OutOfPlaneBoltSpacing { get; set; }

        public double XBoltSpacing { get; set; }

        public double YBoltSpacing { get; set; }

        public double BoltCapacity { get; set; }

        public double BondStrength { get; set; }

        public double ExclusionRatio { get; set; } = 0.5;
    }
}
