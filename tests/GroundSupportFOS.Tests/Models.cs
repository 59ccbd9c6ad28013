using NORBETOR.Mining.RockMechanics.Domain.Enums;
using NORBETOR.Mining.RockMechanics.Domain.Models;

namespace GroundSupportFOS.Tests
{
    /// <summary>
    /// Inputs of the worked examples: the default span case and a small cone worked by hand.
    /// </summary>
    internal static class Models
    {
        public static InputParameters Span(CalculationMethod method = CalculationMethod.OneHalfSpanWedge, bool centerBolt = false)
        {
            var input = new InputParameters
            {
                UnitSystem = UnitSystem.English,
                CalculationMethod = method,
                RockBulkDensity = 165,
                SpanWidth = 16
            };
            var level = input.SupportParametersLevel1;
            level.SupportLevel = 1;
            level.IsEnabled = true;
            level.IsForceCenterBolt = centerBolt;
            level.BoltLength = 8;
            level.InPlaneBoltSpacing = 4;
            level.OutOfPlaneBoltSpacing = 4;
            level.BoltCapacity = 12;
            level.BondStrength = 3;
            input.SupportParametersLevel2.SupportLevel = 2;
            return input;
        }

        /// <summary>
        /// Diameter 4 and 1 ton/ft³: a cone of height 2 weighing 8π/3; spacing 1 lays the bolts
        /// at ±0.5 and ±1.5 on each axis.
        /// </summary>
        public static InputParameters Cone()
        {
            var input = new InputParameters
            {
                UnitSystem = UnitSystem.English,
                CalculationMethod = CalculationMethod.ConeSupport,
                RockBulkDensity = 2000,
                ConeDiameter = 4
            };
            var level = input.SupportParametersLevel1;
            level.SupportLevel = 1;
            level.IsEnabled = true;
            level.BoltLength = 2;
            level.XBoltSpacing = 1;
            level.YBoltSpacing = 1;
            level.BoltCapacity = 5;
            level.BondStrength = 10;
            return input;
        }
    }
}
