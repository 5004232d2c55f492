/*
 * Short-backed codes for the I2 unit field of PBObjStroke; a zeroed field reads as PB_UNIT_DOT.
 */
namespace EldeVel.DocumentLoadSave.DocumentBuilder.Bin.IPS
{
	enum Unit: short
	{
		PB_UNIT_DOT		= 0,
		PB_UNIT_INCH		= 1,
		PB_UNIT_MILLI	= 2,
	}
}
