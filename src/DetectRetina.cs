/*
 * Lazily created singleton, built with double-checked locking, that returns a display scale
 * factor. The constructor fixes the factor at 1, and nothing here changes it.
 */
using UnityEngine;

public class DetectRetina
{
	private static volatile DetectRetina _instance;
	private static object _lock = new object();
	private float scaleFactor;

	private DetectRetina()
	{
		scaleFactor = 1.0f;
	}

	public static DetectRetina Instance
	{
		get 
		{
			if (_instance == null) 
			{
				lock (_lock)
				{
					if (_instance == null)
						_instance = new DetectRetina();
				}
			}
			return _instance;  
		}
	}

	public float GetRetina()
	{
		return scaleFactor;
	}
}
