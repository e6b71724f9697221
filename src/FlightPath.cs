/*
 * Moves its object through its nodes' positions over a set time. A start call, made directly or
 * through the OnSpawnedEnemy message, detaches the nodes, snapshots their positions and sets
 * isFlying. Update then advances a timer, shapes it with timeCurve and places the object on the
 * iTween path. On completion it broadcasts PathComplete and may destroy itself, and OnDestroy
 * removes the detached nodes.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlightPath : MonoBehaviour
{
    protected bool isFlying;
    protected float timer;
    protected Vector3[] vectors;
		
    public float time = 10f;
    public AnimationCurve timeCurve = new AnimationCurve();
    public bool destroyOnComplete = true;

    [HideInInspector]
    [SerializeField]
    public List<FlightPathNode> nodes = new List<FlightPathNode>();

    public void Start ()
    {
    }

	public virtual void StartPath(Transform spawnPoint)
    {
        timer = 0;
        isFlying = true;

        // Nodes want to fly freely, so detach them from the waypoint control object.
        foreach (var node in nodes)
        {
            if (node.pointType == FlightPathNode.PointType.snapToSpawnPoint)
            {
                // Snap points are moved before detaching, so they take the spawn point's world
                // position.
                node.transform.position = spawnPoint.position;
            }
            // Unparented so the nodes stay fixed in the world while this object moves along them.
            node.transform.parent = null;
        }

        // Positions are read once here, so moving a node later does not change the path.
        vectors = GetVectorArray();
        // Keeps timer / time in Update from dividing by zero.
        if (time < 0.0001f)
        {
            time = 0.0001f;
        }
    }
	
	public virtual void StartPath()
    {
        timer = 0;
        isFlying = true;

        // Nodes want to fly freely, so detach them from the waypoint control object.
        foreach (var node in nodes)
        {
            node.transform.parent = null;
        }

        vectors = GetVectorArray();
        if (time < 0.0001f)
        {
            time = 0.0001f;
        }
    }

    public void Update ()
    {
        if (isFlying)
        {
            timer += Time.deltaTime;
            // Fraction of time elapsed, shaped by the curve: with time 10 and timer 5, the curve
            // is read at 0.5.
            var lerpTime = timeCurve.Evaluate(timer / time);

            var point = iTween.PointOnPath(vectors, lerpTime);
            transform.position = point;

            // Completion depends on the curve output, not the timer, so a curve that never reaches
            // 1 keeps the flight going.
            if (lerpTime >= 1)
            {
                OnCompletedPath();
                isFlying = false;
            }
        }
    }
	
    public void OnDrawGizmos()
    {
        if (nodes != null && nodes.Count > 1)
        {
            iTween.DrawPathGizmos(GetTransformArray(), Color.green);
        }
    }

    /// <summary>
    /// Counting the non-null nodes first gives an array with no gaps where nodes were destroyed.
    /// </summary>
    protected Vector3[] GetVectorArray()
    {
        var count = 0;
        foreach (var node in nodes)
        {
            if (node != null)
            {
                count++;
            }
        }

        var vectors = new Vector3[count];
        var index = 0;
        foreach (var node in nodes)
        {
            if (node != null)
            {
                vectors[index] = node.transform.position;
                index++;
            }
        }

        return vectors;
    }

    protected Transform[] GetTransformArray()
    {
        var count = 0;
        foreach (var node in nodes)
        {
            if (node != null)
            {
                count++;
            }
        }

        var transforms = new Transform[count];
        var index = 0;
        foreach (var node in nodes)
        {
            if (node != null)
            {
                transforms[index] = node.transform;
                index++;
            }
        }

        return transforms;
    }

    //************************************ EVENT HANDLERS ***************************************//

    void OnSpawnedEnemy(Transform spawnPoint)
    {
        StartPath(spawnPoint);
    }
	
	void OnCompletedPath()
    {
        // DontRequireReceiver lets the broadcast go out even when no component handles
        // PathComplete.
        BroadcastMessage("PathComplete", SendMessageOptions.DontRequireReceiver);

        if (destroyOnComplete)
        {
            Destroy(gameObject);
        }
    }

    // Make sure we delete any remaining waypoints.  This requires that we make them separate objects so they can fly freely.
    void OnDestroy()
    {
        // Detached nodes are no longer children, so they would outlive this object without this
        // loop.
        foreach (var node in nodes)
        {
            if (node != null && node.gameObject != null)
            {
                Destroy(node.gameObject);
            }
        }
    }
}
