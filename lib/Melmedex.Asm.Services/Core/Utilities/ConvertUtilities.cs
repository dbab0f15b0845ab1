using Melmedex.Asm.Services.DataTransferObjects.Common;
using Melmedex.Core.Units;

namespace Melmedex.Asm.Services.Core.Utilities
{
    /// <summary>
    /// Conversions between DTO values and unit objects.
    /// </summary>
    public static class ConvertUtilities
    {
        /// <summary>
        /// The quantity with the same value and unit.
        /// </summary>
        public static Quantity QuantityDataToQuantity(QuantityData quantityData)
        {
            return new Quantity(quantityData.Value, quantityData.Unit);
        }
    }
}
