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
		Recovery
	}
}
