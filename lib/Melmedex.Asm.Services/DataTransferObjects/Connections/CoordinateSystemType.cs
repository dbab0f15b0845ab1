namespace Melmedex.Asm.Services.DataTransferObjects.Connections
{
    /// <summary>
    /// Which axis vectors a coordinate system uses.
    /// </summary>
    public enum CoordinateSystemType
    {
        Global,
        Local,
        Global_Offset,
        Local_Offset
    }
}
