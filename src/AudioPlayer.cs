/*
 * Holds an AudioSource with group and number fields, and has no behaviour of its own.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour {
	
	public AudioSource Player;
	public int AudioGroup;
	public int AudioNo;

}
