/*
 * Keeps one scene-wide GUIManager that holds a shared GUI skin and plays the message box sound on
 * its own AudioSource; later duplicates destroy themselves.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour
{
	public GUISkin skin;
	public AudioClip showMessageBoxSound;
	
	private static GUIManager _instance = null;
	public static GUIManager instance
	{
	    get
	    { 
	        return _instance; 
	    }
	}
	
	private void Awake()
	{
		if (_instance != null)
		{
			Debug.LogWarning("Duplicate GUIManager");
			DestroyImmediate(this.gameObject);
		}
		else
		{
			_instance = this;
		}
	}
	
	public void PlayShowMessageBoxSound()
	{
		audio.clip = showMessageBoxSound;
		audio.Play();
	}
}
