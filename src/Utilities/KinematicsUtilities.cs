/*
 * Derives a body's principal moments of inertia and principal axes from its kinematic body DTO.
 * The per-body moments are scaled by the reference density, and the axes are flattened into nine
 * values. The diagonal tensor is then rotated into a full tensor, packed into six values and
 * diagonalised again through TransformMatrix.Jacob3. The results are returned as SI quantities
 * plus three axis vectors. The body rep generator feeds these into the body's inertia and
 * orientation.
 */
namespace Melmedex.Asm.Services.Kinematic.Utilities
{
    using System;
    using System.Linq;
    using Melmedex.Asm.Services.Core.Utilities;
    using Melmedex.Asm.Services.DataTransferObjects.Common;
    using Melmedex.Asm.Services.DataTransferObjects.Proxies.Kinematic;
    using Melmedex.Asm.Services.SolverRepManagement;
    using Melmedex.Asm.Services.SolverRepManagement.Utilities;
    using Melmedex.Core.Units;
    using Melmedex.Libraries.MathObjects;
    
    public static class KinematicsUtilities
    {
        public static void CalculatePrincipalMomentsOfInertia(SolverRepManager solverRepMgr, ReferenceData iRef, out Quantity[] principalMassMoments,out Vector3D pricipleAxis1, out Vector3D pricipleAxis2, out Vector3D pricipleAxis3)
        {
            double[] principalMomentOfInertia;
            double[] principalAxes;
            // The moments come back already scaled by density, and the axes come back flattened
            // row by row into nine values.
            CalculatePrincipalMomentsOfIntertiaForBody(solverRepMgr, iRef, out principalMomentOfInertia, out principalAxes);
            TransformMatrix orientation = new TransformMatrix(principalAxes);
            // The full tensor is nine values in row-major order, so indices 0, 4 and 8 hold the
            // diagonal and 1, 2 and 5 hold the upper off-diagonal terms.
            double[] fullInertiaTensor = orientation.RotateDiagonalTensorToFullTensorArray(principalMomentOfInertia);

            var Ixx = fullInertiaTensor[0] + 0.0;
            var Ixy = fullInertiaTensor[1] - 0.0;
            var Ixz = fullInertiaTensor[2] - 0.0;
            var Iyx = Ixy;
            var Iyy = fullInertiaTensor[4] + 0.0;
            var Iyz = fullInertiaTensor[5] - 0.0;
            var Izx = Ixz;
            var Izy = Iyz;
            var Izz = fullInertiaTensor[8] + 0.0;
            // This packs the six-value layout that CalculatePrincipalMomentsAndAxes reads: three
            // diagonal terms, then xy, xz and yz.
            var IMatrix = new[] { Ixx, Iyy, Izz, Ixy, Ixz, Iyz};
            // Calculate principal moments and axes.
            double[] principalMomentsArray;
            // The moments and axes produced here, not the DTO's own axes, are what the caller
            // turns into the body's orientation.
            CalculatePrincipalMomentsAndAxes(IMatrix, out principalMomentsArray, out pricipleAxis1, out pricipleAxis2, out pricipleAxis3);
            // Moments are labelled with the SI unit, which fits the later conversion to kg m^2
            // when the body rep is built.
            string massMomentOfInertiaUnit = Melmedex.Core.Units.UnitsManager.GetQuantityUnitForUnitSystem("SI", "Moment of Inertia of Mass");
            principalMassMoments = new Quantity[3];
            principalMassMoments[0] = new Quantity(principalMomentsArray[0],massMomentOfInertiaUnit);
            principalMassMoments[1] = new Quantity(principalMomentsArray[1], massMomentOfInertiaUnit);
            principalMassMoments[2] = new Quantity(principalMomentsArray[2], massMomentOfInertiaUnit);

        }

        private static void CalculatePrincipalMomentsAndAxes(double[] inertia, out double[] principalMoments,
            out Vector3D xDir, out Vector3D yDir, out Vector3D zDir)
        {
            if (inertia == null)
                throw new ArgumentNullException("inertia");

            // Mirroring each off-diagonal term keeps the matrix symmetric; input {10, 20, 30, 1,
            // 0, 0} gives the rows (10,1,0), (1,20,0) and (0,0,30).
            var mat = new double[3, 3];
            mat[0, 0] = inertia[0];
            mat[1, 1] = inertia[1];
            mat[2, 2] = inertia[2];
            mat[0, 1] = mat[1, 0] = inertia[3];
            mat[0, 2] = mat[2, 0] = inertia[4];
            mat[1, 2] = mat[2, 1] = inertia[5];

            TransformMatrix moments, axes;
            // Moments are read from the diagonal of the first output, and the axes from the
            // columns of the second.
            new TransformMatrix(mat).Jacob3(out moments, out axes);

            principalMoments = new double[3];
            principalMoments[0] = moments.Position(0, 0);
            principalMoments[1] = moments.Position(1, 1);
            principalMoments[2] = moments.Position(2, 2);

            //  x,y and z directions are read as Column Vectors from the transformation matrix
            xDir = axes.GetColumn(0);
            yDir = axes.GetColumn(1);
            zDir = axes.GetColumn(2);
        }

        private static void CalculatePrincipalMomentsOfIntertiaForBody(SolverRepManager solverRepMgr, ReferenceData iRef, out double[] principalMassMoments, out double[] principalAxes)
        {
           // Reads the same body DTO that the generator uses for volume and bounding box.
           KinematicBodyData kbData = solverRepMgr.GetDTOByID<KinematicBodyData>((uint)iRef.ReferenceId);
            Quantity massInertia_MXG = ConvertUtilities.QuantityDataToQuantity(kbData.MomentOfInertiaX);
            Quantity massInertia_MYG = ConvertUtilities.QuantityDataToQuantity(kbData.MomentOfInertiaY);
            Quantity massInertia_MZG = ConvertUtilities.QuantityDataToQuantity(kbData.MomentOfInertiaZ);
            var refDensity = GeneralUtilities.GetRefDensity(solverRepMgr, iRef.ReferenceId);
            principalMassMoments = new double[3];
            // The DTO moments are multiplied by the reference density; for example, 0.002 times
            // 7850 gives 15.7.
            principalMassMoments[0] = massInertia_MXG.Value * refDensity;
            principalMassMoments[1] = massInertia_MYG.Value * refDensity;
            principalMassMoments[2] = massInertia_MZG.Value * refDensity;
            // Inertia main components direction
            Vector3D inertiaDirectionMXG = new Vector3D(kbData.PrincipleXAxis);
            Vector3D inertiaDirectionMYG = new Vector3D(kbData.PrincipleYAxis);
            Vector3D inertiaDirectionMZG = new Vector3D(kbData.PrincipleZAxis);

            // Axes are flattened row by row, with X in 0–2, Y in 3–5 and Z in 6–8, the layout
            // passed to the TransformMatrix constructor in CalculatePrincipalMomentsOfInertia.
            principalAxes = new double[9];
            principalAxes[0] = inertiaDirectionMXG.X;
            principalAxes[1] = inertiaDirectionMXG.Y;
            principalAxes[2] = inertiaDirectionMXG.Z;

            principalAxes[3] = inertiaDirectionMYG.X;
            principalAxes[4] = inertiaDirectionMYG.Y;
            principalAxes[5] = inertiaDirectionMYG.Z;

            principalAxes[6] = inertiaDirectionMZG.X;
            principalAxes[7] = inertiaDirectionMZG.Y;
            principalAxes[8] = inertiaDirectionMZG.Z;
        }
    }
}
