using UnityEngine;

// Used for playing hit sounds and such
[RequireComponent (typeof (AudioSource))]
[RequireComponent (typeof (Rigidbody))]
public class Projectile : MonoBehaviour {

	/// <summary>
	/// Pooled shot; it is activated by Fire and handed back to its gun on expiry instead of being
	/// destroyed.
	/// </summary>
	public DesignEnums.DamageType damageType = DesignEnums.DamageType.enemy;
	public int damage = 1;

	public float velocity = 1.0f;
	public float acceleration = 0.0f;
	
	public float life = 2.0f;
	
	public AudioClip hitSound;

	public ParticleEmitter trailEffectPrefab;
	protected ParticleEmitter trailEffectInstance;

    public ParticleEmitter explosionEffectPrefab;

	protected Gun gunFiredFrom = null;

	protected float timer = 0.0f;
	
	void Update() {
		timer += Time.deltaTime;

		if (timer >= life) {
			DestroyProjectile();
		}
	}

	public virtual void Fire(Gun gun) {

		gunFiredFrom = gun;

		// The pooled object is reactivated before forces are applied.
		gameObject.SetActiveRecursively(true);

		// Initialize rigidbody
		gameObject.rigidbody.AddRelativeForce(Vector3.up * velocity, ForceMode.VelocityChange);
		// This is a single push given once, not a steady acceleration over the flight.
		gameObject.rigidbody.AddRelativeForce(Vector3.up * acceleration, ForceMode.Acceleration);

		// Spawn trail effect if it's available
		if (trailEffectPrefab != null) {
			trailEffectInstance = Instantiate(trailEffectPrefab) as ParticleEmitter;
			trailEffectInstance.emit = true;
			trailEffectInstance.transform.position = gameObject.transform.position;
			trailEffectInstance.transform.rotation = gameObject.transform.rotation;
			
			// Attach it to us so it always follows
			trailEffectInstance.transform.parent = gameObject.transform;
		}
		
		// Reset timer
		timer = 0.0f;
	}
	
	public void DestroyProjectile() {
		
		// Velocity is cleared so the next Fire of this pooled instance starts from rest.
		gameObject.rigidbody.velocity = Vector3.zero;
		// Spawn the explosion
		if (explosionEffectPrefab != null) {
			Instantiate(explosionEffectPrefab, transform.position, Quaternion.identity);
		}
		
		// Detach any trail effects it had and stop emitting
		if (trailEffectInstance != null) {

			// The trail is unparented so it stays in place and fades after the projectile is
			// pooled.
			trailEffectInstance.transform.parent = null;
			trailEffectInstance.emit = false;
		}

		// Requires that Fire has run first; before that gunFiredFrom is null.
		gunFiredFrom.ReturnProjectileToPool(this);
	}
}
