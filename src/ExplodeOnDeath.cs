/*
 * When an OnKilled message arrives, spawns the effect prefab at this object's pose; the sound
 * plays only if an effect prefab is also set.
 */
using UnityEngine;

public class ExplodeOnDeath : MonoBehaviour
{

    public GameObject effectPrefab;
    public AudioClip explosionSound;

    void OnKilled()
    {
        if (effectPrefab != null)
        {
            Instantiate(effectPrefab, gameObject.transform.position, gameObject.transform.rotation);

            if (explosionSound != null)
            {
                AudioSource.PlayClipAtPoint(explosionSound, transform.position);
            }
        }
    }
}
