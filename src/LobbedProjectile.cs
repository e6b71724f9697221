using UnityEngine;

public class LobbedProjectile : Projectile {
	public bool enableLobJitter = false;
	public bool enableTumble = false;
	public float sinkRate = 0.01f;
	public float arc = 1f;
	public float tumbleRate = 100f;
	public float arcJitter;
	public float sinkJitter;
	private float firedSinkRate;
	
	void Start () {
		
	}
	
	/// <summary>
	/// Destroys the projectile once timer reaches life; Fire resets timer to zero.
	/// </summary>
	void Update () {
		timer+=Time.deltaTime;
		if(timer>=life){
			DestroyProjectile();
		}
		if(enableTumble){
			transform.Find("Sprite").Rotate(Vector3.forward*Time.deltaTime*tumbleRate);
		}
	}
	
	/// <summary>
	/// Constant lift along local up and a sink along local left every physics step bend the path
	/// into an arc.
	/// </summary>
	void FixedUpdate(){
		
		gameObject.rigidbody.AddRelativeForce(Vector3.up * acceleration,ForceMode.Acceleration);
		gameObject.rigidbody.AddRelativeForce(- Vector3.right * firedSinkRate,ForceMode.Acceleration);
		
	}

	/// <summary>
	/// Jitter only adds (0 to jitter) to this shot's arc and sink, so values never drop below their
	/// set base, and a pooled projectile starts each shot from that base.
	/// </summary>
	public override void Fire(Gun gun){
		float firedArc = arc;
		firedSinkRate = sinkRate;
		//jitters
		if(enableLobJitter){
			if(arcJitter>0){
				firedArc+=UnityEngine.Random.Range(0,arcJitter);
			}
			if(sinkJitter>0){
				firedSinkRate+=UnityEngine.Random.Range(0,sinkJitter); 
			}
		}
		
		
		//fire
		gunFiredFrom = gun;
		// Activation must come before the impulses, or forces on the inactive rigidbody would be
		// lost.
		gameObject.SetActiveRecursively(true);
		gameObject.rigidbody.AddRelativeForce(Vector3.up*velocity,ForceMode.Impulse);
		gameObject.rigidbody.AddRelativeForce(Vector3.right*firedArc,ForceMode.Impulse);

		//if it tumbles, set a random direction
		if(enableTumble){
			// Random start tilt of 15 to 75 degrees; needs a child named "Sprite".
			transform.Find("Sprite").Rotate(Vector3.forward*UnityEngine.Random.Range(15,75));
		}
		
		//if has tail
		if(trailEffectPrefab!=null){
			//make trail
			trailEffectInstance = Instantiate(trailEffectPrefab) as ParticleEmitter;
			trailEffectInstance.emit=true;
			trailEffectInstance.transform.position = gameObject.transform.position;
			trailEffectInstance.transform.rotation = gameObject.transform.rotation;
			// Parenting makes the trail follow the projectile and go away with it.
			trailEffectInstance.transform.parent = gameObject.transform;
		}
		
		timer = 0;
	}
}
