// Stand-in for the Unity engine's player loop, scene loading and object copying: not Unity.
// The host (example/, or a test) registers the scenes with the method that builds each, registers the
// prefabs that Resources.Load finds, delivers input and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>The fixed length of one frame, in seconds of unscaled time.</summary>
		public static float step = 1f / 30f;

		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<MonoBehaviour> awaitingAwake = new List<MonoBehaviour>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		private static bool building;
		private static bool inFrame;
		private static string pendingScene;
		private static int frameCount;

		public static void RegisterScene(string sceneName, Action build) { scenes[sceneName] = build; }

		internal static bool HasScene(string sceneName) { return scenes.ContainsKey(sceneName); }

		/// <summary>Whether a scene load asked for in the last frame waits for the next one.</summary>
		public static bool LoadPending() { return pendingScene != null; }

		/// <summary>Makes the object a prefab: an asset outside the scene that only copies of it join.</summary>
		public static GameObject Prefab(GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.asset = true;
			return go;
		}

		/// <summary>Makes the object a prefab that Resources.Load finds under the path.</summary>
		public static void RegisterPrefab(string path, GameObject go) { prefabs[path] = Prefab(go); }

		/// <summary>Destroys every object, the kept ones too, and clears the prefabs, stored prefs, time and input.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) Destroy(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			awaitingAwake.Clear();
			prefabs.Clear();
			pendingScene = null;
			PlayerPrefs.DeleteAll();
			Time.timeScale = 1f;
			Time.time = 0f;
			AudioListener.volume = 1f;
			Input.Clear();
		}

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(go => !go.destroyed && !go.asset); }

		internal static void Register(GameObject go) { objects.Add(go); }

		/// <summary>
		/// Awake runs when a component joins an active object; while a scene is being built, and for
		/// a copy still being made, it waits until the whole tree stands.
		/// </summary>
		internal static void Added(Component c, bool awakeNow)
		{
			if (!(c is MonoBehaviour mb)) return;
			behaviours.Add(mb);
			if (building || !awakeNow) awaitingAwake.Add(mb);
			else if (mb.gameObject.activeInHierarchy && !mb.gameObject.asset) Wake(mb);
		}

		private static void Wake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			Call(mb, "Awake", new object[0], out _);
		}

		internal static void AwakeTree(GameObject root)
		{
			if (building) return;
			foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>())
			{
				if (!mb.destroyed && !mb.gameObject.asset && mb.gameObject.activeInHierarchy) Wake(mb);
			}
		}

		internal static void Disabled(GameObject root)
		{
			foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (mb.awoken && mb.enabled) Call(mb, "OnDisable", new object[0], out _);
			}
		}

		private static void WakeWaiting()
		{
			var waiting = awaitingAwake.ToArray();
			awaitingAwake.Clear();
			foreach (MonoBehaviour mb in waiting)
			{
				if (!mb.destroyed && !mb.gameObject.asset && mb.gameObject.activeInHierarchy) Wake(mb);
			}
		}

		internal static void Destroy(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			// Objects and components are marked destroyed at once here, whereas Unity's
			// Object.Destroy waits until the current frame's update loop has finished.
			if (obj is GameObject go)
			{
				foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
				{
					t.gameObject.destroyed = true;
					foreach (Component c in t.gameObject.components) c.destroyed = true;
				}
				go.transform.SetParent(null, false);
				objects.RemoveAll(o => o.destroyed);
				behaviours.RemoveAll(b => b.destroyed);
			}
			else if (obj is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		internal static void LoadScene(string sceneName)
		{
			if (!scenes.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' is not registered.");
			if (inFrame) { pendingScene = sceneName; return; }
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null && !go.asset && !go.keepOnLoad) Destroy(go);
			}
			building = true;
			try { scenes[sceneName](); }
			finally { building = false; }
			WakeWaiting();
		}

		/// <summary>Runs frames for that many seconds of unscaled time.</summary>
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - step * 0.5f; t += step) Frame();
		}

		/// <summary>One frame: a scene load requested in the frame before, then Start where due, Update, coroutines, LateUpdate.</summary>
		public static void Frame()
		{
			if (pendingScene != null)
			{
				string next = pendingScene;
				pendingScene = null;
				LoadScene(next);
			}
			inFrame = true;
			frameCount++;
			try
			{
				Time.unscaledDeltaTime = step;
				Time.deltaTime = step * Time.timeScale;
				Time.time += Time.deltaTime;
				var live = behaviours.ToArray();
				foreach (MonoBehaviour mb in live)
				{
					if (Runs(mb) && !mb.started)
					{
						mb.started = true;
						Call(mb, "Start", new object[0], out object result);
						if (result is IEnumerator routine) mb.StartCoroutine(routine);
					}
				}
				foreach (MonoBehaviour mb in live) if (Runs(mb)) Call(mb, "Update", new object[0], out _);
				foreach (Coroutine co in coroutines.ToArray())
				{
					if (co.done) continue;
					if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
					if (frameCount >= co.resumeFrame && Time.time >= co.resumeAt - 1e-5f) Advance(co);
				}
				coroutines.RemoveAll(c => c.done);
				foreach (MonoBehaviour mb in live) if (Runs(mb)) Call(mb, "LateUpdate", new object[0], out _);
			}
			finally
			{
				inFrame = false;
				Input.Clear();
			}
		}

		private static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && !mb.gameObject.asset && mb.gameObject.activeInHierarchy;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in coroutines) if (co.routine == routine) co.done = true;
		}

		private static void Advance(Coroutine co)
		{
			if (!co.routine.MoveNext()) { co.done = true; return; }
			if (co.done) return;
			// Only WaitForSeconds delays a resume here; any other yielded value, even a nested
			// IEnumerator or Coroutine, resumes next frame, whereas Unity waits until a yielded
			// coroutine has finished.
			var wait = co.routine.Current as WaitForSeconds;
			co.resumeFrame = frameCount + 1;
			co.resumeAt = wait == null ? 0f : Time.time + wait.seconds;
		}

		/// <summary>Runs a method of that name declared on the object's class or its bases, if there is one.</summary>
		internal static bool Call(object target, string methodName, object[] args, out object result)
		{
			result = null;
			Type type = target.GetType();
			var key = (type, methodName, args.Length);
			if (!methods.TryGetValue(key, out MethodInfo method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
				}
				methods[key] = method;
			}
			if (method == null) return false;
			// An exception thrown by Awake, Start, Update or a similar message leaves this method
			// and ends the whole frame in this stub, so the scripts after it don't run that frame;
			// Unity logs the exception and goes on with the other scripts.
			try { result = method.Invoke(target, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			return true;
		}

		/// <summary>
		/// Instantiate: copies the whole tree of the original with its components and their serialized
		/// fields; references into the copied tree point at the copies. Awake runs on the copy.
		/// </summary>
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component from, Component to)>();
			GameObject copy = CopyTree(source, map, pairs);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			copy.transform.localScale = source.transform.lossyScale;
			foreach (var (from, to) in pairs) CopyFields(from, to, from.GetType(), map);
			if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
			if (!building) WakeWaiting();
			return map[original];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(source.name) { layer = source.layer };
			go.SetActiveRaw(source.activeSelf);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components.Skip(1))
			{
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(go);
				go.components.Add(copy);
				Added(copy, false);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map, pairs);
				childCopy.transform.SetParent(go.transform, false);
			}
			return go;
		}

		private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object obj) return map.TryGetValue(obj, out Object copy) ? copy : obj;
			Type type = value.GetType();
			if (type.IsValueType || value is string) return value;
			if (value is Array array)
			{
				Array result = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map), i);
				return result;
			}
			if (value is IList list && type.IsGenericType)
			{
				var result = (IList)Activator.CreateInstance(type);
				foreach (object item in list) result.Add(CopyValue(item, map));
				return result;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false))
			{
				object result = RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, result, type, map);
				return result;
			}
			// An object of a class without [Serializable], or a collection that isn't an array or
			// a generic list, is shared by the original and the copy in this stub; Unity doesn't
			// serialize such fields, so its copy keeps the field's default value.
			return value;
		}
	}
}
