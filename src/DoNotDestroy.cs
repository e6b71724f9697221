/*
 * Keeps this object alive across scene loads, starting from its Start call.
 */
using UnityEngine;

public class DoNotDestroy : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(transform.gameObject);
    }
}
