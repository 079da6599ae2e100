/*
 * Wraps Unity's Log and LogWarning so messages appear only in debug builds. Each message is
 * followed by a blank line and a horizontal rule that separates entries in the console.
 */
using UnityEngine;

class DebugM 
{
	private static string hr = "\n\n-------------------------------------------------------------------------------";

	public static void Log(object message)
	{ 
		if (Debug.isDebugBuild)
		{
			Debug.Log (message+hr);
		}
	} 
	
	public static void Log(object message, UnityEngine.Object context)
	{ 
		if (Debug.isDebugBuild)
		{
			Debug.Log (message+hr,context);
		}
	} 
	
	public static void LogWarning(object message)
	{ 
		if (Debug.isDebugBuild)
		{
			Debug.LogWarning (message+hr);
		}
	}
	
	public static void LogWarning(object message, UnityEngine.Object context)
	{ 
		if (Debug.isDebugBuild)
		{
			Debug.LogWarning (message+hr,context);
		}
	}
}
