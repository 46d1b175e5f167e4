namespace Protocol
{
	/// <summary>
	/// Union events by the million of their battle ids: escort battles are 12xxxxxx and magic tower
	/// battles 16xxxxxx (the same numbers as eManorType's).
	/// </summary>
	public enum UNIONEVENT
	{
		UNIONEVENT_APERATE = 12,
		UNIONEVENT_MAGICTOWER = 16,
	}
}
