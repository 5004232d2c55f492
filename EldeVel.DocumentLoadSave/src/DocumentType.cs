namespace EldeVel.DocumentLoadSave
{
	/// <summary>
	/// Default and Document_4_0 share the value 0, so Document_3_0 is 1 and each later member
	/// follows on from there.
	/// </summary>
	public enum DocumentType
	{
		Default,
		Document_4_0 = Default,
		Document_3_0,
		Document_2_0,
		IPB,
		IPS,
		Recovery,
		// Names the program's other versions give these formats.
		Pex = Default,
		DOCTYPE_PEBBOOK = Default,
		Pebx = Document_2_0,
		Owl = Document_2_0,
		iPackage = IPB,
		EldeVelXML = Recovery,
		MacPowerPoint = Recovery
	}
}
