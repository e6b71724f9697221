// Stand-in for the Unity engine: the player loop, levels, copying by Instantiate, and the host's calls.
// Plain replacement written for this project; the members of Engine are the host's part (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's side of the engine: levels, prefabs, frames, input and what was drawn.</summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Object> destroyQueue = new List<Object>();
		static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static string levelToLoad;
		static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		/// <summary>Registers the builder that makes a level's objects when the level loads.</summary>
		public static void RegisterLevel(string name, Action builder) { levels[name] = builder; }

		/// <summary>Takes an object (with its children) out of the scene as a prefab asset.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			go.isPrefab = true;
			objects.Remove(go);
			components.RemoveAll(c => c.gameObject == go);
			foreach (Transform child in go.transform.children)
				MakePrefab(child.gameObject);
			return go;
		}

		/// <summary>The live objects of the scene, in the order they were made.</summary>
		public static List<GameObject> Objects { get { return objects.FindAll(go => !go.destroyed); } }

		/// <summary>Destroys everything, kept objects too, and sets the engine back to its start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
				go.destroyed = true;
			foreach (Component component in components)
				component.destroyed = true;
			objects.Clear();
			components.Clear();
			destroyQueue.Clear();
			levelToLoad = null;
			Application.loadedLevelName = null;
			Application.persistentDataPath = ".";
			Time.timeScale = 1.0f;
			Input.Reset();
			GUI.Reset();
			Gizmos.drawn.Clear();
		}

		/// <summary>Runs one frame of 0.02 s.</summary>
		public static void RunFrame()
		{
			if (levelToLoad != null)
				LoadLevel();
			bool again = true;
			while (again)
			{
				again = false;
				foreach (Component component in components.ToArray())
				{
					if (!component.awoken && Live(component))
					{
						component.awoken = again = true;
						Call(component, "Awake", null);
					}
				}
				foreach (Component component in components.ToArray())
				{
					if (component.awoken && !component.started && Running(component))
					{
						component.started = again = true;
						Call(component, "Start", null);
					}
				}
			}
			// FixedUpdate runs exactly once per frame here, before Update; Unity runs it on its
			// own fixed timestep, so zero or several times in a frame.
			ForEachRunning("FixedUpdate");
			foreach (Component component in components.ToArray())
			{
				Rigidbody body = component as Rigidbody;
				if (body != null && Live(body))
					body.transform.position += body.velocity * Time.deltaTime;
			}
			ForEachRunning("Update");
			foreach (Component component in components.ToArray())
			{
				foreach (IEnumerator routine in component.coroutines.ToArray())
				{
					if (Live(component) && component.coroutines.Contains(routine) && !routine.MoveNext())
						component.coroutines.Remove(routine);
				}
			}
			GUI.BeginFrame();
			foreach (Component component in components.ToArray())
			{
				if (component.started && Running(component))
				{
					GUI.owner = component;
					// OnGUI is called once per frame here, while Unity calls it once for each GUI
					// event, at least for layout and repaint.
					Call(component, "OnGUI", null);
				}
			}
			GUI.EndFrame();
			while (destroyQueue.Count > 0)
			{
				Object[] queued = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object obj in queued)
					DestroyNow(obj);
			}
			Input.EndFrame();
		}

		/// <summary>Moves the mouse to a screen point in pixels, origin bottom left.</summary>
		public static void MoveMouse(float x, float y) { Input.mousePosition = new Vector3(x, y, 0.0f); }
		/// <summary>Presses a mouse button: GetMouseButtonDown in the next frame, GetMouseButton until released.</summary>
		public static void Press(int button) { Input.Press(button); }
		/// <summary>Releases a mouse button: GetMouseButtonUp in the next frame.</summary>
		public static void Release(int button) { Input.Release(button); }
		/// <summary>Clicks a button of the last frame by its text or image name; it answers true in the next frame.</summary>
		public static bool Click(string label) { return GUI.Click(label); }
		/// <summary>The last frame's GUI, a line a label, box, button or texture.</summary>
		public static List<string> GUILines { get { return GUI.lines; } }

		/// <summary>Calls each OnDrawGizmos, as the editor does, and gives what was drawn.</summary>
		public static List<string> DrawGizmos()
		{
			Gizmos.drawn.Clear();
			foreach (Component component in components.ToArray())
			{
				if (Live(component))
					Call(component, "OnDrawGizmos", null);
			}
			return Gizmos.drawn;
		}

		static void ForEachRunning(string methodName)
		{
			foreach (Component component in components.ToArray())
			{
				if (component.started && Running(component))
					Call(component, methodName, null);
			}
		}

		static bool Live(Component component)
		{
			return !component.destroyed && component.gameObject.active && !component.gameObject.isPrefab;
		}

		static bool Running(Component component)
		{
			Behaviour behaviour = component as Behaviour;
			return Live(component) && (behaviour == null || behaviour.enabled);
		}

		static void LoadLevel()
		{
			string name = levelToLoad;
			levelToLoad = null;
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null && !go.keptOnLoad)
					DestroyNow(go);
			}
			Application.loadedLevelName = name;
			levels[name]();
		}

		/// <summary>Calls a method by name, public or not, with the value when it takes one.</summary>
		internal static bool Call(Component component, string methodName, object value)
		{
			Type type = component.GetType();
			string key = type.FullName + "." + methodName;
			MethodInfo method;
			if (!methodCache.TryGetValue(key, out method))
			{
				for (Type t = type; method == null && t != typeof(Component); t = t.BaseType)
				{
					foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (candidate.Name == methodName && candidate.GetParameters().Length <= 1)
							method = candidate;
					}
				}
				methodCache[key] = method;
			}
			if (method == null)
				return false;
			try
			{
				method.Invoke(component, method.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
			return true;
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				go.destroyed = true;
				foreach (Component component in go.components.ToArray())
					DestroyComponent(component);
				go.transform.SetParent(null);
				objects.Remove(go);
			}
			else
			{
				DestroyComponent((Component)obj);
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
		}

		static void DestroyComponent(Component component)
		{
			if (component.destroyed)
				return;
			component.destroyed = true;
			components.Remove(component);
			if (component.awoken)
				Call(component, "OnDestroy", null);
		}

		/// <summary>Copies an object as Unity's serializer does: new components with their serialized fields.</summary>
		internal static Object Instantiate(Object original, bool setPose, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map, typeof(Component));
			}
			copy.name = source.name + "(Clone)";
			// The copy is always made active here, while Unity's copy keeps the original's active
			// state.
			copy.active = true;
			copy.transform.position = setPose ? position : source.transform.position;
			copy.transform.rotation = setPose ? rotation : source.transform.rotation;
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.tag = source.tag;
			copy.active = source.active;
			copy.transform.SetParent(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			foreach (Component component in source.components)
			{
				if (component is Transform || component.destroyed)
					continue;
				Component made = (Component)Activator.CreateInstance(component.GetType(), true);
				copy.Attach(made);
				map[component] = made;
			}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, Type stopAt)
		{
			for (Type type = source.GetType(); type != stopAt && type != typeof(object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = field.IsPublic ? !field.IsNotSerialized : field.IsDefined(typeof(SerializeField), false);
					if (serialized && !field.IsInitOnly && IsSerializable(field.FieldType))
						field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, map));
				}
			}
		}

		static bool IsSerializableClass(Type type)
		{
			return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System") && !typeof(Object).IsAssignableFrom(type);
		}

		static bool IsSerializable(Type type)
		{
			if (type.IsArray)
				return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(type.GetGenericArguments()[0]);
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| (type.IsValueType && (type.Namespace == "UnityEngine" || type.IsDefined(typeof(SerializableAttribute), false)))
				|| IsSerializableClass(type);
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
		{
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object copy;
				return value != null && map.TryGetValue((Object)value, out copy) ? copy : value;
			}
			if (type.IsArray)
			{
				Array source = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
				Array array = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
					array.SetValue(CopyValue(source.GetValue(i), type.GetElementType(), map), i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				if (value != null)
				{
					foreach (object item in (IList)value)
						list.Add(CopyValue(item, type.GetGenericArguments()[0], map));
				}
				return list;
			}
			if (IsSerializableClass(type))
			{
				object copy = Activator.CreateInstance(type, true);
				if (value != null)
					CopyFields(value, copy, map, typeof(object));
				return copy;
			}
			return value;
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		/// <summary>Where saves go; the host may point it elsewhere.</summary>
		public static string persistentDataPath = ".";
		public static void LoadLevel(string name) { Engine.levelToLoad = name; }
	}

	public static class Time
	{
		public static float timeScale = 1.0f;
		/// <summary>
		/// A fixed 0.02 s per frame scaled by timeScale, while Unity measures the time the last
		/// frame took.
		/// </summary>
		public static float deltaTime { get { return 0.02f * timeScale; } }
		/// <summary>
		/// The same as deltaTime here, while Unity smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 x 720, while Unity reports the size of the actual window.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; internal set; }
		static bool[] held = new bool[3], down = new bool[3], up = new bool[3];

		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }

		internal static void Press(int button) { held[button] = down[button] = true; }
		internal static void Release(int button) { held[button] = false; up[button] = true; }

		internal static void EndFrame()
		{
			down = new bool[3];
			up = new bool[3];
		}

		internal static void Reset()
		{
			EndFrame();
			held = new bool[3];
			mousePosition = Vector3.zero;
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random();
		public static int seed { set { generator = new System.Random(value); } }
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		/// <summary>
		/// Always true here, while Unity gives false in a release build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		/// <summary>
		/// Does nothing here, while Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	/// <summary>Editor drawing: each line, box and icon is kept as text in drawn.</summary>
	public static class Gizmos
	{
		public static Color color = Color.white;
		internal static List<string> drawn = new List<string>();
		public static void DrawLine(Vector3 from, Vector3 to) { drawn.Add("Line " + from + " " + to); }
		public static void DrawWireCube(Vector3 center, Vector3 size) { drawn.Add("WireCube " + center + " " + size); }
		public static void DrawIcon(Vector3 center, string name) { drawn.Add("Icon " + center + " " + name); }
	}
}
