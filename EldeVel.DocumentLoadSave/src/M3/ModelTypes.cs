using System;

namespace EldeVel.DocumentLoadSave.M3
{
	/// <summary>
	/// Element names of the M3 format: the common names plus the image object.
	/// </summary>
	internal sealed class ModelTypes : DocumentLoadSave.ModelTypes
	{
		public const string ImageObject = "ImageObject";

		public static readonly ModelTypes Instance = new ModelTypes();

		private ModelTypes()
		{
		}

		public override string GetXMLElementName(Type pType)
		{
			if (pType == typeof(Model.Drawn.ImageObject))
				return ImageObject;
			return base.GetXMLElementName(pType);
		}
	}
}
