/*
 * Ten joint kinds; DegreeOfFreedomUtility gives free dofs for eight, while Fixed and General get
 * none from it.
 */
namespace Melmedex.Asm.Services.DataTransferObjects.Connections
{
    /// <summary>
    /// The kinds of joint.
    /// </summary>
    public enum JointType
    {
        Revolute,
        Cylindrical,
        Fixed,
        Translational,
        Planar,
        Slot,
        Spherical,
        General,
        Bushing,
        Universal
    }
}
