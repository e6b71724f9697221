/*
 * Shows a damage amount as a floating GUI label. Show places it, records the severity and tweens
 * it 20 units down in y over 1.5 seconds; because the position is used as GUI coordinates, this
 * moves it up on screen. When the tween ends, iTween calls OnShowComplete, which starts a 0.2
 * second fade in Update that destroys the object.
 */
using UnityEngine;
using System.Collections;

public class DamageNumber : MonoBehaviour
{
	private int damage;
	
	private bool isShowing;
	private bool isFadingOut;
	
	private float fadeTime = 0.2f;
	private float fadeTimer;
	
	private float alpha = 1.0f;
	
	public GUIStyle normalDamageStyle;
	public GUIStyle weakDamageStyle;
	public GUIStyle resistedDamageStyle;
	public GUIStyle criticalDamageStyle;
	
	private DesignEnums.DamageSeverity damageSeverity = DesignEnums.DamageSeverity.normal;
		
	public void Show(int damageAmount, DesignEnums.DamageSeverity severity, Vector3 position)
	{
		damage = damageAmount;
		damageSeverity = severity;
		transform.position = position;
		
		Hashtable moveArgs = new Hashtable();
		
		moveArgs.Add("position", transform.position + new Vector3(0, -20, 0));
		moveArgs.Add("time", 1.5f);
		// oncompleteTarget sends the callback to this object, so OnShowComplete starts the fade.
		moveArgs.Add("oncomplete", "OnShowComplete");
		moveArgs.Add("oncompleteTarget", gameObject);
		
		iTween.MoveTo(gameObject, moveArgs);
		
		isShowing = true;
	}
	
	void OnGUI()
	{
		if(isShowing)
		{
			GUIStyle style;
			
			if(damageSeverity == DesignEnums.DamageSeverity.normal)
			{
				style = normalDamageStyle;
			}
			else if(damageSeverity == DesignEnums.DamageSeverity.weak)
			{
				style = weakDamageStyle;
			}
			else if(damageSeverity == DesignEnums.DamageSeverity.critical)
			{
				style = criticalDamageStyle;
			}
			else
			{
				// immune is the default
				style = resistedDamageStyle;
			}
			
			GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			
			// Critical hits get a suffix appended to the number.
			if(damageSeverity == DesignEnums.DamageSeverity.critical)
			{
				GUI.Label(new Rect(transform.position.x, transform.position.y, 200, 50), damage.ToString() + " JAA!!", style);
			}
			else
			{
				GUI.Label(new Rect(transform.position.x, transform.position.y, 200, 50), damage.ToString(), style);
			}
		
			// Restores the tint so later GUI drawing isn't faded.
			GUI.color = Color.white;
		}
	}
	
	void Update()
	{
		if(isFadingOut)
		{
			fadeTimer += Time.deltaTime;
			
			// Halfway through, at 0.1 seconds, alpha is 0.5.
			alpha = Mathf.Lerp(1.0f, 0.0f, fadeTimer / fadeTime);
			
			if(fadeTimer >= fadeTime)
			{
				Destroy(gameObject);
			}
		}
	}
	
	void OnShowComplete()
	{
		isFadingOut = true;
	}
}
