namespace Melmedex.Asm.Services.Kinematic.SolverRepGenerator
{
    using System.Linq;
    using Melmedex.Asm.Services.DataTransferObjects.BoundaryConditions;
    using Melmedex.Asm.Services.DataTransferObjects.Common;
    using Melmedex.Asm.Services.DataTransferObjects.Connections;
    using Melmedex.Asm.Services.Kinematic.Sections;
    using Melmedex.Asm.Services.Kinematic.SolverReps;
    using Melmedex.Asm.Services.SolverRepManagement;
    using Melmedex.Core.Units;
    using Melmedex.Libraries.MathObjects;
    
    /// <summary>
    /// Utilitites for the generation of the multibody preprocessing objects used for RBD runs.
    /// </summary>
    public class GeneratorUtilities
    {
        /// <summary>
        /// This is a helper / utility method used to create and Populate the KinematicCoordinateSystemRep and
        /// add it to given DTO object.
        /// </summary>
        /// <param name="dtoObj">Dto Object.</param>
        /// <param name="bodyRep">Body rep.</param>
        /// <param name="origin">Origin.</param>
        /// <param name="xAxis">xAxis.</param>
        /// <param name="yAxis">yAxis.</param>
        /// <param name="zAxis">zAxis.</param>
        /// <param name="solverRepManager">Preprocessing solver rep manager.</param>
        /// <returns>KinematicCoordinateSystemRep.</returns>
        public static KinematicCoordinateSystemRep CreateAndAddReferenceFrameRepToDTO(
            object dtoObj,
            KinematicBodyRep bodyRep,
            Point3D origin,
            Vector3D xAxis,
            Vector3D yAxis,
            Vector3D zAxis,
            SolverRepManager solverRepManager)
        {
            // Uses the first coordinate system section; with no section First throws
            // InvalidOperationException.
            KinematicCoordinateSystemSection coordSection =
                solverRepManager.GetSectionsBySectionType<KinematicCoordinateSystemSection>().First();
            // The section's NextId supplies the id that later forms the "coordSysN" script name.
            KinematicCoordinateSystemRep rep = solverRepManager.CreateAndAddSolverRep<KinematicCoordinateSystemRep>(
                dtoObj, coordSection.NextId);

            rep.Xaxis = xAxis;
            rep.Yaxis = yAxis;
            rep.Zaxis = zAxis;
            rep.Origin = new[] { origin.X, origin.Y, origin.Z };
            rep.BodyRep = bodyRep;
            // A null body attaches the frame to the fixed ground instead of a moving body.
            rep.BodyScriptName = bodyRep == null ? "ground" : bodyRep.GetBodyScriptName();
            return rep;
        }

        /// <summary>
        /// This is a helper / utility method used to create and Populate the KinematicJointRep and
        /// add it to given DTO object.
        /// </summary>
        /// <param name="dtoObj">Dto Object.</param>
        /// <param name="jointType">Joint type.</param>
        /// <param name="baseCoordSysReferenceFrameRep">Base frame.</param>
        /// <param name="mobileCoordSysReferenceFrameRep">Mobile frame.</param>
        /// <param name="solverRepManager">Preprocessing solver rep manager.</param>
        /// <param name="freeX">Is Free x.</param>
        /// <param name="freeY">Is Free y.</param>
        /// <param name="freeZ">Is Free z.</param>
        /// <param name="freeRX">Is Free Rx.</param>
        /// <param name="freeRY">Is Free Ry.</param>
        /// <param name="freeRZ">Is Free Rz.</param>
        /// <param name="nameOverride">Name Override.</param>
        /// <returns>KinematicJointRep.</returns>
        public static KinematicJointRep CreateAndAddJointRepToDTO(
            object dtoObj,
            JointType jointType,
            KinematicCoordinateSystemRep baseCoordSysReferenceFrameRep,
            KinematicCoordinateSystemRep mobileCoordSysReferenceFrameRep,
            SolverRepManager solverRepManager,
            bool freeX,
            bool freeY,
            bool freeZ,
            bool freeRX,
            bool freeRY,
            bool freeRZ,
            string nameOverride)

        {
            // Uses the first joint section; with no section First throws
            // InvalidOperationException.
            KinematicJointSection jointSection = solverRepManager.GetSectionsBySectionType<KinematicJointSection>().First();

            KinematicJointRep rep = solverRepManager.CreateAndAddSolverRep<KinematicJointRep>(dtoObj, jointSection.NextId);
            rep.JointType = jointType;
            // Both frames must be non-null; their script names are read here.
            rep.BaseCoordSysScriptName = baseCoordSysReferenceFrameRep.GetCoordSysScriptName();
            rep.MobileCoordSysScriptName = mobileCoordSysReferenceFrameRep.GetCoordSysScriptName();
            rep.BaseCoordSysRep = baseCoordSysReferenceFrameRep;
            rep.MobileCoordSysRep = mobileCoordSysReferenceFrameRep;
            rep.SolverJointName = nameOverride;

            // The parent id is set only for JointData or ContactData; for other DTOs it stays
            // null.
            if (dtoObj is JointData)
            {
                rep.ParentObjectId = (dtoObj as JointData).Id.ToString();
            }
            else if (dtoObj is ContactData)
            {
                rep.ParentObjectId = (dtoObj as ContactData).Id.ToString();
            }

            // The free flags are written only for General joints; other types keep the defaults of
            // 0 whatever is passed.
            if (jointType == JointType.General)
            {
                rep.FreeX = freeX ? 1 : 0;
                rep.FreeY = freeY ? 1 : 0;
                rep.FreeZ = freeZ ? 1 : 0;
                rep.FreeRX = freeRX ? 1 : 0;
                rep.FreeRY = freeRY ? 1 : 0;
                rep.FreeRZ = freeRZ ? 1 : 0;
            }

            return rep;
        }

        /// <summary>
        /// This method creates RBD joint rep from DTO.
        /// </summary>
        /// <param name="usrObj">User Object.</param>
        /// <param name="jointType">Joint Type.</param>
        /// <param name="baseCoordSysReferenceFrameRep">baseCoordSysReferenceFrameRep.</param>
        /// <param name="mobileCoordSysReferenceFrameRep">mobileCoordSysReferenceFrameRep.</param>
        /// <param name="solverRepManager">solverRepManager.</param>
        /// <param name="nameOverride">nameOverride.</param>
        /// <returns>Kinematic Joint Rep.</returns>
        public static KinematicJointRep CreateAndAddJointRepToDTO(
            object usrObj,
            JointType jointType,
            KinematicCoordinateSystemRep baseCoordSysReferenceFrameRep,
            KinematicCoordinateSystemRep mobileCoordSysReferenceFrameRep,
            SolverRepManager solverRepManager,
            string nameOverride)
        {
            // Passes every degree of freedom as fixed; this matters only for General joints.
            return CreateAndAddJointRepToDTO(
                usrObj,
                jointType,
                baseCoordSysReferenceFrameRep,
                mobileCoordSysReferenceFrameRep,
                solverRepManager,
                false,
                false,
                false,
                false,
                false,
                false,
                nameOverride);
        }

        /// <summary>
        /// Checks if the dof has a function that defines the variable parameter as free.
        /// </summary>
        /// <param name="displacement">The displacement to be processed.</param>
        /// <param name="dofName">The dof to be processed.</param>
        /// <returns>True if the dof is free, false otherwise.</returns>
        public static bool IsTranslationRotationFree(DisplacementData displacement, string dofName)
        {
            ExpressionData expr = null;
            switch (dofName)
            {
                case "Translation X":
                    {
                        expr = displacement.TranslationX;
                        break;
                    }
                case "Translation Y":
                    {
                        expr = displacement.TranslationY;
                        break;
                    }
                case "Translation Z":
                    {
                        expr = displacement.TranslationZ;
                        break;
                    }
                case "Rotation X":
                    {
                        expr = displacement.RotationX;
                        break;
                    }
                case "Rotation Y":
                    {
                        expr = displacement.RotationY;
                        break;
                    }
                case "Rotation Z":
                    {
                        expr = displacement.RotationZ;
                        break;
                    }
            }

            // A DOF counts as free only when the first domain of its first function expression has
            // a field variable containing "Free"; an unmatched dofName or a missing function gives
            // false.
            return expr != null &&
                expr.Function != null &&
                expr.Function.Expressions.Any() &&
                expr.Function.Expressions.First().Domains.First().FieldVariable.Contains("Free");
        }

        /// <summary>
        /// Checks if the dof has an expression with a quantity equal to zero.
        /// </summary>
        /// <param name="displacement">The displacement to be processed.</param>
        /// <param name="dofName">The dof to be processed.</param>
        /// <returns>True if the expression value is equal to zero, false otherwise.</returns>
        public static bool IsTranslationRotationZero(DisplacementData displacement, string dofName)
        {
            ExpressionData expr = null;
            switch (dofName)
            {
                case "Translation X":
                    {
                        expr = displacement.TranslationX;
                        break;
                    }
                case "Translation Y":
                    {
                        expr = displacement.TranslationY;
                        break;
                    }
                case "Translation Z":
                    {
                        expr = displacement.TranslationZ;
                        break;
                    }
                case "Rotation X":
                    {
                        expr = displacement.RotationX;
                        break;
                    }
                case "Rotation Y":
                    {
                        expr = displacement.RotationY;
                        break;
                    }
                case "Rotation Z":
                    {
                        expr = displacement.RotationZ;
                        break;
                    }
            }

            // An unmatched dofName gives false; the value is compared with DoubleComparator, not
            // ==.
            return expr != null && DoubleComparator.Equals(expr.Quantity.Value, 0);
        }

        /// <summary>
        /// Checks if the vector is not zero.
        /// </summary>
        /// <param name="vector">the vector to be checked.</param>
        /// <returns>True if the vector is nonzero, false otherwise.</returns>
        public static bool IsVectorNonZero(VectorData vector)
        {
            // Both definition modes are judged only by Magnitude; any other mode counts as zero.
            if (vector.DefineBy == VectorDefineBy.Component)
            {
                return IsVectorNonZero(vector.Magnitude);
            }
            else if (vector.DefineBy == VectorDefineBy.Vector)
            {
                return IsVectorNonZero(vector.Magnitude);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks if the vector expression is not zero.
        /// </summary>
        /// <param name="expr">The expression to be checked.</param>
        /// <returns>True if the expression value is nonzero, false otherwise.</returns>
        private static bool IsVectorNonZero(ExpressionData expr)
        {
            // Values DoubleComparator treats as equal to zero count as a zero vector.
            return !DoubleComparator.Equals(expr.Quantity.Value, 0);
        }

        /// <summary>
        /// Creates a body and adds its rep to sole Model DTO.
        /// </summary>
        /// <param name="dtoObj">This can be null when previewing/syncing.</param>
        /// <param name="referenceId">Unique reference Id.</param>
        /// <param name="mass">
        /// Quantity of mass.
        /// </param>
        /// <param name="principalMassMoments">Array of Quantities representing the principal mass moments.</param>
        /// <param name="centerOfMass">
        /// Coordinates of center of mass.
        /// </param>
        /// <param name="orientationMatrix">
        /// This matrix specifies the orientation of the body wrt. the global XYZ frame.
        /// </param>
        /// <param name="solverRepManager">Solver Rep manager.</param>
        /// <param name="size">Size as defined above.</param>
        /// <returns>New body.</returns>
        public static KinematicBodyRep CreateAndAddBodyRepToDTO(
            object dtoObj,
            ulong referenceId,
            ulong partId,
            Quantity mass,
            Quantity[] principalMassMoments,
            PointData centerOfMass,
            RotationMatrix orientationMatrix,
            SolverRepManager solverRepManager,
            Quantity size)
        {
            // Uses the first body section; with no section First throws InvalidOperationException.
            KinematicBodySection bodySection = solverRepManager.GetSectionsBySectionType<KinematicBodySection>().First();
            KinematicBodyRep rep = solverRepManager.CreateAndAddSolverRep<KinematicBodyRep>(dtoObj, bodySection.NextId);
            // Centre-of-mass coordinates are copied as stored, with no unit conversion.
            rep.CenterOfMass = new Point3D(centerOfMass.X.Value, centerOfMass.Y.Value, centerOfMass.Z.Value);
            rep.OrientationMatrix = orientationMatrix;
            // Mass is converted to kg, moments to kg m^2 and size to m, so the solver record holds
            // SI values whatever unit the quantities came in.
            rep.Mass = mass.GetConvertedValue("kg");
            // Expects at least three principal moments in the same order as the orientation axes.
            rep.Ixx = principalMassMoments[0].GetConvertedValue("kg m^2");
            rep.Iyy = principalMassMoments[1].GetConvertedValue("kg m^2");
            rep.Izz = principalMassMoments[2].GetConvertedValue("kg m^2");
            rep.ReferenceId = referenceId;
            rep.PartId = partId;
            rep.Size = size.GetConvertedValue("m");
            return rep;
        }
    }
}
