/*
 * Marks one waypoint of a FlightPath. pointType decides whether StartPath moves it to the spawn
 * point, and action, with the hidden fields below, describes what should happen at it.
 */
using UnityEngine;

public class FlightPathNode : MonoBehaviour
{
    public enum PointType
    {
        local = 0,
        snapToSpawnPoint,
    }

    public enum Action
    {
        none = 0,
        pause,
        playSpriteAnimation,
        fireOnce,
        startFiring,
        stopFiring,
        sendMessage,
    }

    [SerializeField][HideInInspector]
    public bool isShowingInEditor;

    public PointType pointType;
    public Action action;

    [HideInInspector]
    [SerializeField]
    public float pauseTime;

    [HideInInspector]
    [SerializeField]
    public GameObject messageTarget;

    /// <summary>
    /// Start as empty strings rather than null.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    public string spriteAnimationName = string.Empty;

    [HideInInspector]
    [SerializeField]
    public string message = string.Empty;
}
