using System;
using System.Collections.Generic;
using System.Globalization;

namespace Melmedex.Core.Units
{
    /// <summary>
    /// A value with its unit; converts between units of one dimension.
    /// </summary>
    public class Quantity
    {
        // Each unit by its dimension and its factor to the dimension's SI unit.
        private static readonly Dictionary<string, Tuple<string, double>> _units = new Dictionary<string, Tuple<string, double>>
        {
            { "m", Tuple.Create("Length", 1.0) },
            { "mm", Tuple.Create("Length", 0.001) },
            { "radian", Tuple.Create("Angle", 1.0) },
            { "degree", Tuple.Create("Angle", Math.PI / 180.0) },
            { "kg", Tuple.Create("Mass", 1.0) },
            { "kg m^2", Tuple.Create("Moment of Inertia of Mass", 1.0) },
        };

        public Quantity(double value, string unit)
        {
            Value = value;
            Unit = unit;
        }

        public double Value { get; }

        public string Unit { get; }

        /// <summary>
        /// The value in the given unit; throws ArgumentException for an unknown unit or one of another dimension.
        /// </summary>
        public double GetConvertedValue(string unit)
        {
            var from = Lookup(Unit);
            var to = Lookup(unit);
            if (from.Item1 != to.Item1)
                throw new ArgumentException($"Cannot convert '{Unit}' to '{unit}'.");
            return Value * from.Item2 / to.Item2;
        }

        public override string ToString()
        {
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Unit;
        }

        private static Tuple<string, double> Lookup(string unit)
        {
            if (unit == null || !_units.TryGetValue(unit, out var entry))
                throw new ArgumentException($"Unknown unit '{unit}'.");
            return entry;
        }
    }
}
