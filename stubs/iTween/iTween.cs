// Replacement of the iTween plug-in: the moves and paths that the game's scripts call, written from
// their calls. A tween is a component on its target, driven by its Update; moves are linear.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private Vector3 from;
	private Vector3 to;
	private float time;
	private float timer;
	private string oncomplete;
	private GameObject oncompleteTarget;

	/// <summary>Moves the target from where it is to args["position"] over args["time"] seconds, then
	/// sends args["oncomplete"] to args["oncompleteTarget"] (the target when none).</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, target.transform.position, (Vector3)args["position"], args);
	}

	/// <summary>Puts the target at args["position"] and moves it back to where it was.</summary>
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		Vector3 destination = target.transform.position;
		target.transform.position = (Vector3)args["position"];
		Launch(target, target.transform.position, destination, args);
	}

	private static void Launch(GameObject target, Vector3 from, Vector3 to, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.from = from;
		tween.to = to;
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1.0f;
		tween.oncomplete = args["oncomplete"] as string;
		tween.oncompleteTarget = args["oncompleteTarget"] as GameObject ?? target;
	}

	void Update()
	{
		timer += Time.deltaTime;
		transform.position = Vector3.Lerp(from, to, time > 0.0f ? timer / time : 1.0f);
		if (timer >= time)
		{
			Destroy(this);
			if (oncomplete != null)
			{
				oncompleteTarget.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>The point at fraction t of a smooth (Catmull-Rom) curve through every point in order.</summary>
	public static Vector3 PointOnPath(Vector3[] path, float t)
	{
		if (path.Length < 2)
		{
			return path.Length == 1 ? path[0] : Vector3.zero;
		}
		int segments = path.Length - 1;
		float along = Mathf.Clamp(t, 0.0f, 1.0f) * segments;
		int i = Math.Min((int)along, segments - 1);
		float u = along - i;
		Vector3 p0 = i > 0 ? path[i - 1] : path[0] * 2.0f - path[1];
		Vector3 p1 = path[i];
		Vector3 p2 = path[i + 1];
		Vector3 p3 = i + 2 < path.Length ? path[i + 2] : path[i + 1] * 2.0f - path[i];
		return 0.5f * ((2.0f * p1) + (p2 - p0) * u + (2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3) * (u * u) + (3.0f * p1 - p0 - 3.0f * p2 + p3) * (u * u * u));
	}

	/// <summary>Draws the curve through the transforms with Gizmos lines, 20 to a segment.</summary>
	public static void DrawPathGizmos(Transform[] path, Color color)
	{
		Vector3[] points = new Vector3[path.Length];
		for (int i = 0; i < path.Length; i++)
		{
			points[i] = path[i].position;
		}
		Gizmos.color = color;
		int steps = 20 * (points.Length - 1);
		Vector3 previous = PointOnPath(points, 0.0f);
		for (int step = 1; step <= steps; step++)
		{
			Vector3 next = PointOnPath(points, (float)step / steps);
			Gizmos.DrawLine(previous, next);
			previous = next;
		}
	}
}
