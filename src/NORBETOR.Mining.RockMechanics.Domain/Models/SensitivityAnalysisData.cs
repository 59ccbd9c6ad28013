/*
 * One sweep point: the swept input value X and its factor of safety Y.
 */
namespace NORBETOR.Mining.RockMechanics.Domain.Models
{
    public class SensitivityAnalysisData
    {
        public double X { get; set; }

        public double Y { get; set; }
    }
}
