/*
 * Plays phase music on one AudioSource. Each phase start handler picks a clip and fades it in
 * instantly, and each phase end handler fades out over 2 seconds, all guarded by enableMusic.
 * Starting a fade stops every running coroutine on this component, so a new fade cuts off the
 * previous one midway.
 */
using UnityEngine;
using System.Collections;

public class MusicManager : MonoBehaviour 
{
	public AudioClip waveMusic;
	public AudioClip splashMusic;
	public AudioClip buildMusic;
	public bool enableMusic = true;
	
	private static MusicManager _instance = null;
	public static MusicManager instance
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
			Debug.LogWarning("Duplicate MusicManager");
			DestroyImmediate(this.gameObject);
		}
		else
		{
			_instance = this;
		}
	}
	
	public void FadeInMusic(int time)
	{
		if (enableMusic)
		{
			// Stopping all coroutines first keeps an older fade-out from lowering the volume again
			// after this fade-in starts.
			StopAllCoroutines();
			StartCoroutine(FadeInMusicInternal(time));
		}
	}
	
	private IEnumerator FadeOutMusicInternal(int time)
	{
		AudioSource audioSource = GetComponent<AudioSource>();
		float timer = 0.0f;
		float alpha = 0.0f;
		
		// alpha is elapsed time divided by time, so FadeOutMusic(2) leaves the volume at 0.5 after
		// one second. The loop ends on the frame alpha passes 1, and a time of 0 skips it and cuts
		// to silence at once.
		while (time > 0 && alpha <= 1.0f)
		{
			timer += Time.deltaTime;
			alpha = timer / time;
			
			audioSource.volume = Mathf.Lerp(1.0f, 0.0f, alpha);

			yield return null;
		}
		
		audioSource.volume = 0.0f;
		
		audio.Stop();
	}
	
	public void FadeOutMusic(int time)
	{
		if (enableMusic)
		{
			StopAllCoroutines();
			StartCoroutine(FadeOutMusicInternal(time));
		}
	}
	
	public IEnumerator FadeInMusicInternal(int time)
	{
		AudioSource audioSource = GetComponent<AudioSource>();
		float timer = 0.0f;
		float alpha = 0.0f;
		
		// Play starts before the ramp. With time 0, as every phase start here passes, the loop is
		// skipped and the clip plays at full volume immediately.
		audio.Play();
		
		while (time > 0 && alpha <= 1.0f)
		{
			timer += Time.deltaTime;
			alpha = timer / time;
			
			audioSource.volume = Mathf.Lerp(0.0f, 1.0f, alpha);

			yield return null;
		}
		
		audioSource.volume = 1.0f;
	}	
	
	private void OnStartSplashPhase()
	{
		if (enableMusic)
		{
			audio.clip = splashMusic;
			FadeInMusic(0);
		}
	}
	
	public void OnEndSplashPhase()
	{
		if (enableMusic)
		{
			FadeOutMusic(2);
		}
	}
	
	private void OnStartBattlePhase()
	{
		if (enableMusic)
		{
			int wave = PersistenceManager.instance.persistentData.wave;
			
			// Waves 3, 7 and 11 reuse the splash clip as battle music, and all other waves use
			// waveMusic.
			if (wave == 3 || wave == 7 || wave == 11)
			{
				audio.clip = splashMusic;
			}
			else
			{
				audio.clip = waveMusic;
			}
			
			FadeInMusic(0);
		}
	}
	
	private void OnEndBattlePhase()
	{
		if (enableMusic)
		{
			FadeOutMusic(2);
		}
	}
	
	private void OnStartBuildPhase()
	{
		if (enableMusic)
		{
			audio.clip = buildMusic;
			FadeInMusic(0);
		}
	}
	private void OnEndBuildPhase()
	{
		if (enableMusic)
		{
			FadeOutMusic(2);
		}
	}
}
