/*
 * Holds one bolt position of a support pattern. Its inputs (level, X and Y, length, capacity, bond
 * strength, radius) are set first; the bond and support results are filled in afterwards.
 */
namespace NORBETOR.Mining.RockMechanics.Domain.Models
{
    public class BoltData
    {
        public int SupportLevel { get; set; }

        /// <summary>
        /// Maps support levels 1 to 5 to their names; any other value, including 0, reads as
        /// "Unknown".
        /// </summary>
        public string SupportLevelString => SupportLevel switch
        {            
            1 => "Primary",
            2 => "Secondary",
            3 => "Tertiary",
            4 => "Quaternary",
            5 => "Quinary",
            _ => "Unknown"
        };

        public double X { get; set; }

        public double Y { get; set; }

        public double BoltCapacity { get; set; }

        public double BoltLength { get; set; }

        public double BondStrength { get; set; }

        public double BondLength { get; set; }

        public double BoltSupport { get; set; }

        public double BoltSupportPercentage { get; set; }

        public double Radius { get; set; }

        public string Notes { get; set; } = "";
    }
}
