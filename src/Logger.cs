/*
 * Provides a Logger singleton that GetInstance creates on first use on a new GameObject named
 * Logger.
 */
using UnityEngine;

/// <summary>
/// Logger class.
/// </summary>
public class Logger : MonoBehaviour 
{
	/// <summary>
	/// Instance of the logger.
	/// </summary>
	static Logger instance;

	/// <summary>
	/// Container that holds all logger objects.
	/// </summary>
	static GameObject container;

	/// <summary>
	/// Return Logger instance.
	/// </summary>
	/// <returns></returns>
	public static Logger GetInstance()
	{
		// Unity's bool test also treats a destroyed instance as missing, so a new one is built
		// then.
		if( !instance )
		{
			container = new GameObject();
			container.name = "Logger";
			instance = container.AddComponent( typeof( Logger ) ) as Logger;
		}

		return instance;
	}

	/// <summary>
	/// Logger constructor.
	/// </summary>
	public Logger ()
	{
	}
	
}
