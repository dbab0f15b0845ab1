using Melmedex.Asm.Services.DataTransferObjects.Common;

namespace Melmedex.Asm.Services.DataTransferObjects.Connections
{
    /// <summary>
    /// A contact between the parts of Location1 and those of Location2.
    /// </summary>
    public class ContactData
    {
        public uint Id { get; set; }

        public ContactBehaviorData ContactBehaviorData { get; set; }

        public LocationData Location1 { get; set; }

        public LocationData Location2 { get; set; }
    }
}
