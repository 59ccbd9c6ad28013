/*
 * Units of the inputs; SpanOutput treats Unknown like English.
 */
namespace NORBETOR.Mining.RockMechanics.Domain.Enums
{
    public enum UnitSystem
    {
        Unknown,
        English,
        Metric
    }
}
