namespace Melmedex.Asm.Services.DataTransferObjects.Connections
{
    /// <summary>
    /// The behaviour of a contact.
    /// </summary>
    public class ContactBehaviorData
    {
        public ContactType ContactType { get; set; }
    }
}
