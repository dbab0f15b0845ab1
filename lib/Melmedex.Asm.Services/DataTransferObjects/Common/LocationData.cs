using System.Collections.Generic;

namespace Melmedex.Asm.Services.DataTransferObjects.Common
{
    /// <summary>
    /// Where a DTO applies: the entities it references.
    /// </summary>
    public class LocationData
    {
        public List<ReferenceData> References { get; set; } = new List<ReferenceData>();
    }
}
