/*
 * A plain field bag describing one support level's bolt grid over the cone: spacing, extent,
 * offset, centre flag and strengths. ExclusionRatio is 0.5 unless set.
 */
namespace NORBETOR.Mining.RockMechanics.Domain.Models
{
   public class ConeBoltPattern
    {       
        public double Diameter;

        public int CenterX;

        public int CenterY;

        public float XSpacing;

        public float YSpacing;

        public float ExtentX;

        public float ExtentY;

        public float OffsetX;

        public float OffsetY;

        public float BoltStrength;

        public float BondStrength;

        public float BoltLength;

        public float ExclusionRatio = 0.5f;

        public int SupportLevel;
    }
}
