using System;
using System.Collections.Generic;

namespace Melmedex.Core.Units
{
    /// <summary>
    /// Units of each quantity by unit system, and the user unit system of the session.
    /// </summary>
    public static class UnitsManager
    {
        private static readonly Dictionary<string, Dictionary<string, string>> _unitSystems = new Dictionary<string, Dictionary<string, string>>
        {
            {
                "SI", new Dictionary<string, string>
                {
                    { "Length", "m" },
                    { "Angle", "radian" },
                    { "Mass", "kg" },
                    { "Moment of Inertia of Mass", "kg m^2" },
                }
            },
        };

        /// <summary>
        /// The user unit system; the solver rep manager sets it.
        /// </summary>
        public static string UserUnitSystem { get; set; }

        public static string GetQuantityUnitForUnitSystem(string unitSystem, string quantityName)
        {
            if (unitSystem == null || !_unitSystems.TryGetValue(unitSystem, out var units))
                throw new ArgumentException($"Unknown unit system '{unitSystem}'.");
            if (!units.TryGetValue(quantityName, out var unit))
                throw new ArgumentException($"Unknown quantity '{quantityName}'.");
            return unit;
        }

        public static string GetUserUnitForQuantity(string quantityName)
        {
            return GetQuantityUnitForUnitSystem(UserUnitSystem, quantityName);
        }
    }
}
