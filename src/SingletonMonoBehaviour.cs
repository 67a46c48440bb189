/*
 * Finds the scene's T component on first Instance access and caches it, logging an error when none
 * exists.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;
	public static T Instance 
	{
		get 
		{
			if ( instance == null ) 
			{
				instance = (T)FindObjectOfType (typeof(T));
				if (instance == null) {
					Debug.LogError (typeof(T) + "is nothing");
				}
			}
			return instance;
		}
	}
}
