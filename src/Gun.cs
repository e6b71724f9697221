using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fires pooled projectiles from its muzzle on each OnFire; a projectile goes back to the pool when
/// its life ends.
/// </summary>
public class Gun : MonoBehaviour
{
	public Projectile projectilePrefab;
	public int poolSize = 10;
	
	public Transform muzzleLocation;
	
	private List<Projectile> pool = new List<Projectile>();
	
	void Start()
	{
		for (int i = 0; i < poolSize; i++)
		{
			Projectile projectile = Instantiate(projectilePrefab) as Projectile;
			projectile.gameObject.SetActiveRecursively(false);
			pool.Add(projectile);
		}
	}
	
	public Vector3 GetAimVector()
	{
		if (muzzleLocation != null)
		{
			return muzzleLocation.up;
		}
		
		return transform.up;
	}
	
	// An inactive projectile is one that is free to fire
	public Projectile GetFirstAvailableProjectile()
	{
		foreach (Projectile projectile in pool)
		{
			if (!projectile.gameObject.active)
			{
				return projectile;
			}
		}
		
		return null;
	}
	
	protected virtual void OnFire()
	{
		Projectile projectile = GetFirstAvailableProjectile();
		
		if (projectile)
		{
			if (muzzleLocation != null)
			{
				projectile.transform.position = muzzleLocation.position;
				projectile.transform.rotation = muzzleLocation.rotation;
				projectile.Fire(this);
			}
			else
			{
				Debug.LogWarning("Invalid muzzle location");
			}
		}
	}
	
	public void ReturnProjectileToPool(Projectile projectile)
	{
		projectile.gameObject.SetActiveRecursively(false);
	}
}
