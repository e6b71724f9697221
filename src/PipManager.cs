using UnityEngine;

/// <summary>
/// Spawns floating hint bubbles; the first instance to wake is the shared one and later duplicates
/// destroy themselves.
/// </summary>
public class PipManager : MonoBehaviour
{
    public Pip pipPrefab;

    private static PipManager _instance = null;

    public static PipManager instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // Check if another instance of the object has been created
        if (_instance != null)
        {
            Debug.LogWarning("Duplicate PipManager");
            DestroyImmediate(gameObject);
            return;
        }

        // Setup local variables
        _instance = this;
    }

    public void ShowPip(GUIContent content, Vector3 position)
    {
        // Without a prefab assigned the request is ignored silently.
        if (pipPrefab != null)
        {
            // Spawn prefab
            Pip pip = Instantiate(pipPrefab) as Pip;

            // Init
            pip.content = content;
            // The position is in GUI pixel space, since Pip draws at its transform position in
            // OnGUI.
            pip.transform.position = position;
        }
    }
}
