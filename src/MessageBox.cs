/*
 * Shows a modal, fading message box drawn with immediate-mode GUI. Every static Show overload
 * funnels into InitMessage, which creates a fresh GameObject carrying a MessageBox and fills in
 * its fields. Start then either shows it at once, or Update waits out the delay. Once shown,
 * Update fades alpha in and the button starts a fade-out. At the end of the fade-out the callback
 * message is sent to the target and the object destroys itself.
 */
using UnityEngine;
using System.Collections;

public class MessageBox : MonoBehaviour
{
	[HideInInspector]
	public string title;
	
	[HideInInspector]
	public GUIContent content;
	
	[HideInInspector]
	public string callbackMessage;
	
	[HideInInspector]
	public GameObject messageTarget;
	
	
	// Skin to use for rendering the message box
	public GUISkin skin;
	
	// Fade variables
	private bool isFadingIn;
	private bool isFadingOut;
	private bool isShowing;
	private float timer;
	private float alpha;
	
	// How long to wait before showing
	private float delay;
	private float delayTimer;
	
	// Size variables
	private float width = 500.0f;
	private float height = 400.0f;
	
	// Fade speeds
	private float fadeInTime = 0.5f;
	private float fadeOutTime = 0.1f;
	
	// Scroll position
	private Vector2 scrollPosition = new Vector2(0.0f, 0.0f);
	
	// Static method to show a message
	public static void Show(string title, GUIContent content, string callbackMessage, GameObject messageTarget) {
		MessageBox.InitMessage(title, content, callbackMessage, messageTarget, 0.0f);
	}
	
	public static void Show(string title, GUIContent content, string callbackMessage, GameObject messageTarget, float delay) {
		MessageBox.InitMessage(title, content, callbackMessage, messageTarget, delay);
	}
	
	
	public static void Show(string title, GUIContent content) {
		MessageBox.InitMessage(title, content, null, null, 0.0f);
	}
	
	public static void Show(string title, GUIContent content, float delay) {
		MessageBox.InitMessage(title, content, null, null, delay);
	}
	
	
	public static void Show(string title, string text, string callbackMessage, GameObject messageTarget) {
		MessageBox.InitMessage(title, new GUIContent(text), callbackMessage, messageTarget, 0.0f);
	}
	
	public static void Show(string title, string text, string callbackMessage, GameObject messageTarget, float delay) {
		MessageBox.InitMessage(title, new GUIContent(text), callbackMessage, messageTarget, delay);
	}
	
	
	
	public static void Show(string title, string text) {
		MessageBox.InitMessage(title, new GUIContent(text), null, null, 0.0f);
	}
	
	public static void Show(string title, string text, float delay) {
		MessageBox.InitMessage(title, new GUIContent(text), null, null, delay);
	}
	
	// Private method to create an instance
	private static void InitMessage(string title, GUIContent content, string callbackMessage, GameObject messageTarget, float delay) {
		// Each call makes its own object, so several boxes can be open at once. The fields are set
		// here, before Start runs on a later frame.
		GameObject go = new GameObject();
		MessageBox mb = go.AddComponent(typeof(MessageBox)) as MessageBox;
		
		mb.title = title;
		mb.content = content;
		mb.callbackMessage = callbackMessage;
		mb.messageTarget = messageTarget;
		mb.delay = delay;
	}
	
	void Start() {
		
		skin = GUIManager.instance.skin;
		
		// A delay at or near zero shows the box right away. Otherwise isShowing stays false and
		// Update counts delayTimer up until it passes delay.
		if(delay <= float.Epsilon)
		{
			ShowMessage();
		}
	}
	
	void ShowMessage()
	{
		// The transform position serves as GUI pixel coordinates for the box's top-left corner; on
		// a 1280x720 screen it is (390, 160). iTween then slides it 30 pixels up during the
		// fade-in.
		transform.position = new Vector3((Screen.width / 2) - (width / 2), (Screen.height / 2) - (height / 2), 0.0f);
		Hashtable ht = new Hashtable();
		ht.Add("position", transform.position + new Vector3(0.0f, -30.0f, 0.0f));
		ht.Add("time", fadeInTime);
		iTween.MoveTo(gameObject, ht);
		isFadingIn = true;
		timer = 0.0f;
		isShowing = true;
		
		GUIManager.instance.PlayShowMessageBoxSound();
	}
	
	void Update() {
		
		if(isShowing)
		{
			if (isFadingIn) {
				
				timer += Time.deltaTime;
				
				// With fadeInTime 0.5, a timer of 0.25 gives alpha 0.5.
				alpha = Mathf.Lerp(0.0f, 1.0f, timer / fadeInTime);
				if (timer >= fadeInTime) {
					alpha = 1.0f;
					isFadingIn = false;
				}
				
			} else if (isFadingOut) {
				
				timer += Time.deltaTime;
				
				alpha = Mathf.Lerp(1.0f, 0.0f, timer / fadeOutTime);
				if (timer >= fadeOutTime) {
					// The callback is sent only when both a target and a message name were given,
					// and only after the fade-out completes.
					if(messageTarget != null && callbackMessage != null){
						messageTarget.SendMessage(callbackMessage, SendMessageOptions.DontRequireReceiver);
					}
					Destroy(gameObject);
				}
			}
		} else {
			
			delayTimer += Time.deltaTime;
			if(delayTimer > delay)
			{
				ShowMessage();
			}
			
		}
		
	}
	
	void StartFadingOut() {
		isFadingIn = false;
		isFadingOut = true;
		// Resetting the timer lets the same field time the fade-out.
		timer = 0.0f;
	}
	
	void OnGUI() {
		
		// Nothing is drawn, the blocker included, until the delay has passed.
		if(!isShowing) {
			return;
		}
		
		GUI.depth = 0;
		
		GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
		
		GUILayout.BeginArea(new Rect(transform.position.x, transform.position.y, width, height), skin.GetStyle("MessageBox"));
		
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		
		GUILayout.Label(title, skin.GetStyle("LargeHeader"));
		
		if(content != null)
		{
			if(content.image != null)
			{
				GUILayout.Box(content.image, skin.GetStyle("MessageImage"));
			}
			
			if(content.text != null)
			{
				GUILayout.Label(content.text, skin.GetStyle("MessageText"));
			}
		}
		
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
		
		GUILayout.FlexibleSpace();

		if (GUILayout.Button("JAAAA!", skin.GetStyle("GreenButton"), GUILayout.Width(150), GUILayout.Height(32))) {
			StartFadingOut();
		}
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
		
		 GUILayout.EndScrollView();
		
		GUILayout.EndArea();
		
		// The full-screen blocker comes after the box's controls, so their clicks are handled
		// first. It swallows clicks anywhere else, so nothing underneath reacts while the box is
		// open.
		if(GUI.Button( new Rect(0.0f,0.0f, Screen.width, Screen.height), string.Empty, skin.GetStyle("ModalBlocker"))){
			Event.current.Use();
		}
		
	}
}
