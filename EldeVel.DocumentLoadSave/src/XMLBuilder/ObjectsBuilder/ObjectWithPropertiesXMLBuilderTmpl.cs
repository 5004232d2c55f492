/*
 * Writes the shared state of every object with properties as children in a fixed order under the
 * base element. This covers the flips, property set, link, shade, lock mode, position, scale,
 * angle, matrix elements, clip id, id and frame. Progress is cut into consecutive slices; each
 * step sets CurrSaveProgress to the slice start and passes the slice end to GetLimitedBuilderArgs.
 * Before it is saved, the angle is adjusted for flipped ancestors.
 */
using System.Xml;
using EldeVel.Model;
using EldeVel.Model.Abstractions;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
	internal class ObjectWithPropertiesXMLBuilderTmpl<T> : AbstractObjectXMLBuilderTmpl<T>
		where T : ObjectWithProperties
	{
        #region public methods

        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName,
            T pObject)
        {
            pBuilderArgs.CurrSaveProgress = 0;

            // The slices are: base 0 to 4; each flip, link, shade, lock mode, position, scale and
            // angle 5 wide; properties 15 to 29; matrix, IDClip, ID and Frame 10 wide, ending at
            // 99; then 100.
            XMLBuilderArgs builderArgs = pBuilderArgs.GetLimitedBuilderArgs(1 + 3);

            XmlElement result = base.CreateElement(builderArgs, pParent, pElementName, pObject);

            pBuilderArgs.CurrSaveProgress = 4 + 1;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(4 + 4 + 1);
            BuildElement(builderArgs, result, "m_flippedH", pObject.FlippedH);

            pBuilderArgs.CurrSaveProgress = 9 + 1;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(9 + 4 + 1);
            BuildElement(builderArgs, result, "m_flippedV", pObject.FlippedV);

            pBuilderArgs.CurrSaveProgress = 14 + 1;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(14 + 14 + 1);
            BuildElement(builderArgs, result, "Properties", pObject.Properties);

            pBuilderArgs.CurrSaveProgress = 29 + 1;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(29 + 4 + 1);
            BuildElement(builderArgs, result, "Link", pObject.Link);

            pBuilderArgs.CurrSaveProgress = 34 + 1;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(34 + 4 + 1);
            BuildElement(builderArgs, result, "Shade", pObject.Shade);

            pBuilderArgs.CurrSaveProgress = 39 + 1;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(39 + 4 + 1);
            BuildElement(builderArgs, result, "LockMode", pObject.LockMode);

            pBuilderArgs.CurrSaveProgress = 44 + 1;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(44 + 4 + 1);
            BuildElement(builderArgs, result, "Position", pObject.Position);

            pBuilderArgs.CurrSaveProgress = 49 + 1;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(49 + 4 + 1);
            // The cast to object routes Scale through the repository's builder for its runtime
            // type.
            BuildElement(builderArgs, result, "Scale", (object)pObject.Scale);

            pBuilderArgs.CurrSaveProgress = 54 + 1;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(54 + 4 + 1);
            BuildElement(builderArgs, result, "Angle", GetConvertedAngleForDocumentVer30(pObject));

            pBuilderArgs.CurrSaveProgress = 59 + 1;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(59 + 9 + 1);
            BuildElement(builderArgs, result, "pMatrEl", pObject.Matrix.Elements);

            pBuilderArgs.CurrSaveProgress = 69 + 1;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(69 + 9 + 1);
            BuildElement(builderArgs, result, "IDClip", pObject.IDClip);

            pBuilderArgs.CurrSaveProgress = 79 + 1;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(79 + 9 + 1);
            BuildElement(builderArgs, result, "ID", pObject.ID);

            pBuilderArgs.CurrSaveProgress = 89 + 1;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(89 + 9 + 1);
            BuildElement(builderArgs, result, "Frame", pObject.Frame);

            pBuilderArgs.CurrSaveProgress = 99 + 1;

			return result;
		}

        #endregion

        #region private methods

        private float GetConvertedAngleForDocumentVer30(T pObject)
        {
            // The object's own flips do not change the saved angle; they are written separately as
            // m_flippedH and m_flippedV.
            float angle = pObject.Angle;

            // Walks up the ancestors, stopping at a Page or at the top, and negates the angle once
            // per flipped axis. For example, 30 under a parent flipped only horizontally becomes
            // -30, while a parent flipped both ways leaves it at 30.
            for (ObjectWithProperties parent = pObject.Parent; parent != null && !(parent is Page); parent = parent.Parent)
            {
                if (parent.FlippedH)
                {
                    angle = -angle;
                }

                if (parent.FlippedV)
                {
                    angle = -angle;
                }
            }

            return angle;
        }

        #endregion
    }
}
