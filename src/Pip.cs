/*
 * A short-lived floating label. On Start, iTween drifts it 20 pixels up over life seconds.
 * OnPipComplete then starts a 0.2-second fade, after which the object destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Pip : MonoBehaviour
{	
	/********************************************************************************/

	public GUIContent content;
	public Texture2D pipTail;
	public GUISkin skin;
	
	public float life = 2.0f;

	bool isFadingOut = false;
	float fadeTimer = 0.0f;
	float fadeTime = 0.2f;
	float alpha = 1.0f;

	/********************************************************************************/
	
	void Start() {
		Show();
	}

	void Show() {
		Hashtable ht = new Hashtable();
		// Start runs after spawning, so whatever position the spawner set becomes the tween's
		// starting point.
		ht.Add("position", transform.position + new Vector3(0.0f, -20.0f, 0.0f));
		ht.Add("time", life);
		ht.Add("oncomplete", "OnPipComplete");
		ht.Add("oncompleteTarget", gameObject);
		iTween.MoveTo(gameObject, ht);
	}

	void OnGUI() {
		GUI.skin = skin;
		
		if (content != null && skin != null) {
			
			GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			
			// The transform position is read as GUI pixels. The 300-pixel area is centred on x,
			// and the 16-pixel tail below it is centred there too.
			GUILayout.BeginArea(new Rect(transform.position.x - 150.0f, transform.position.y, 300.0f, 64.0f));
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			
			GUILayout.Label(content, skin.GetStyle("PipBackground"));
			
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			GUILayout.EndArea();
			
			GUI.DrawTexture(new Rect(transform.position.x - 8.0f, transform.position.y + 32.0f - 2.0f, 16.0f, 6.0f), pipTail);
			
			// Resetting the colour keeps the fade from tinting GUI drawn after this.
			GUI.color = Color.white;
		}
	}

	/********************************************************************************/
	
	// Update is called once per frame
	void Update () {
	
		if (isFadingOut) {
			fadeTimer += Time.deltaTime;
			
			alpha = Mathf.Lerp(1.0f, 0.0f, fadeTimer / fadeTime);
			if (fadeTimer >= fadeTime) {
				Destroy(gameObject);
			}
		}
	}
	
	void OnPipComplete() {
		isFadingOut = true;
	}
}
