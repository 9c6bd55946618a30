namespace GameUtil
{
	/// <summary>
	/// Stands in for the debug log where logging is compiled out: it logs nothing.
	/// </summary>
	public static class DebugDummy
	{
	}
}
