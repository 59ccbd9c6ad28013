/*
 * Load shape; SpanOutput draws a triangle only for OneHalfSpanWedge.
 */
namespace NORBETOR.Mining.RockMechanics.Domain.Enums
{
    public enum CalculationMethod
    {
        OneHalfSpanWedge,
        OneThirdSpanBlock,
        ConeSupport
    }
}
