/*
 * Wraps a BoltData with an index and a colour, exposing its X and Y and its bolt length as Z.
 */
using System;

namespace NORBETOR.Mining.RockMechanics.Domain.Models
{
    public class BoltDataItem
    {
        public int Index { get; set; }

        public double X => BoltData.X;

        public double Y => BoltData.Y;

        public double Z => BoltData.BoltLength;

        public BoltData BoltData { get; set; }

        public string Color { get; set; }
    }
}
