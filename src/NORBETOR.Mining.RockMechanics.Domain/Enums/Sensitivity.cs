/*
 * Inputs that SpanOutput.CalculateSensitivityAnalysis can sweep across a range.
 */
namespace NORBETOR.Mining.RockMechanics.Domain.Enums
{
    public enum Sensitivity
    {
        SpanWidth,
        IntersectionDiameter,
        BoltLength,
        BoltCapacity,
        BoltCellGrout,
        InPlaneSpacingConstantPlateYieldPressure,
        OutOfPlaneBoltSpacing,
        /// <summary>
        /// Also moves out-of-plane spacing, keeping the inputs' out-of-plane to in-plane ratio.
        /// </summary>
        InPlaneSpacingScaledOutOfPlaneSpacing,
        XBoltSpacing,
        YBoltSpacing
    }
}
