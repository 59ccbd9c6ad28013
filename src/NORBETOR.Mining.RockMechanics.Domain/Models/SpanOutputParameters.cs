namespace NORBETOR.Mining.RockMechanics.Domain.Models
{
    /// <summary>
    /// The span result of one support level; the figures stay null when the level is not valid.
    /// </summary>
    public class SpanOutputParameters
    {
        public int SupportLevel { get; set; }

        public string SupportLevelString { get; set; }

        public bool IsValid { get; set; }

        public double? WedgeHeight { get; set; }

        /// <summary>
        /// Weight of the slice of wedge or block that one row of bolts holds.
        /// </summary>
        public double? WedgeWeight { get; set; }

        public int? BoltQuantity { get; set; }

        public double? EmbeddedLength { get; set; }

        public double? SupportCapacity { get; set; }

        public double? SafetyFactor { get; set; }
    }
}
