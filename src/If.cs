using System;

/// <summary>
/// Runs an action only when a value is present.
/// </summary>
public static class If
{
	public static void IsNotNull(object value, Action action)
	{
		if (value != null)
		{
			action();
		}
	}
}
