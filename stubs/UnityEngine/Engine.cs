// Stand-in for the Unity player loop: frames, the scripts' messages, coroutines, Invoke, deferred Destroy,
// scene loads, and blank placeholders for the scene content that no file holds (there are no scene files).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		// how many placeholders an array field gets: the largest index the code uses on such arrays (ticket ids run to 20)
		const int ArrayPlaceholders = 21;

		internal static List<GameObject> roots = new List<GameObject>();
		static Dictionary<string, GameObject> placeholders = new Dictionary<string, GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<KeyValuePair<int, Action>> callbacks = new List<KeyValuePair<int, Action>>();
		static List<Object> destroyQueue = new List<Object>();
		static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		static string pendingScene;
		static int frame;

		class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public int frame;
		}

		// forgets every object, as a new start of the player does
		public static void Reset()
		{
			roots.Clear();
			placeholders.Clear();
			coroutines.Clear();
			invokes.Clear();
			callbacks.Clear();
			destroyQueue.Clear();
			pendingScene = null;
			Time.time = 0f;
			Time.timeScale = 1f;
			Application.loadedLevelName = "";
		}

		// one frame: Start, Update, coroutines, Invoke, end of frame, Destroy, then a scene load asked for in it
		public static void Frame(float deltaTime)
		{
			frame++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> scripts = Behaviours();
			foreach (MonoBehaviour mb in scripts) {
				if (mb.awoken && !mb.started && !mb.destroyed && mb.isActiveAndEnabled) {
					mb.started = true;
					Call(mb, "Start");
				}
			}
			// Only Start and Update are called each frame. LateUpdate, FixedUpdate and OnGUI are
			// never called here, unlike Unity's player loop.
			foreach (MonoBehaviour mb in scripts)
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
					Call(mb, "Update");
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && !co.endOfFrame && co.frame < frame && Time.time >= co.until)
					Step(co);
			foreach (Invocation inv in invokes.ToList()) {
				if (inv.frame < frame && Time.time >= inv.time) {
					invokes.Remove(inv);
					if (!Object.IsNull(inv.target))
						Call(inv.target, inv.method);
				}
			}
			foreach (KeyValuePair<int, Action> callback in callbacks.Where(c => c.Key < frame).ToList()) {
				callbacks.Remove(callback);
				try {
					callback.Value();
				} catch (Exception e) {
					Report("callback", e);
				}
			}
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && co.endOfFrame)
					Step(co);
			coroutines.RemoveAll(co => co.done);
			while (destroyQueue.Count > 0) {
				Object obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
			if (pendingScene != null) {
				string scene = pendingScene;
				pendingScene = null;
				foreach (GameObject root in roots.ToList())
					if (!root.keep)
						DestroyNow(root);
				placeholders.Clear();
				Application.loadedLevelName = scene;
				SceneManager.Loaded(scene);
			}
		}

		// what a service (the ads) reports back, on the next frame
		internal static void NextFrame(Action callback)
		{
			callbacks.Add(new KeyValuePair<int, Action>(frame, callback));
		}

		internal static void LoadScene(string name)
		{
			pendingScene = name;
		}

		// every object of the scene and the kept ones, also inactive
		public static IEnumerable<GameObject> All()
		{
			return roots.ToList().SelectMany(root => root.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject);
		}

		// the scripts of all these objects
		public static List<MonoBehaviour> Behaviours()
		{
			return All().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
		}

		static IEnumerable<GameObject> Active(GameObject go)
		{
			if (!go.active)
				yield break;
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
				foreach (GameObject found in Active(child.gameObject))
					yield return found;
		}

		// the active objects of the scene, then those hung under placeholders
		static IEnumerable<GameObject> Searchable()
		{
			foreach (GameObject root in roots.ToList())
				foreach (GameObject go in Active(root))
					yield return go;
			foreach (GameObject p in placeholders.Values.ToList())
				foreach (Transform child in p.transform.children.ToList())
					foreach (GameObject go in Active(child.gameObject))
						yield return go;
		}

		internal static GameObject Find(Func<GameObject, bool> match)
		{
			return Searchable().FirstOrDefault(match);
		}

		internal static IEnumerable<GameObject> FindAll(Func<GameObject, bool> match)
		{
			return Searchable().Where(match);
		}

		// what GameObject.Find(name) gives without making a placeholder: an active object, else the placeholder already made by that name, else null
		public static GameObject Lookup(string name)
		{
			GameObject go;
			return Find(g => g.name == name) ?? (placeholders.TryGetValue("name:" + name, out go) && !go.destroyed ? go : null);
		}

		// a blank object kept under that key, for a lookup that found nothing real
		internal static GameObject Placeholder(string key, string name, string tag = null)
		{
			GameObject go;
			if (key != null && placeholders.TryGetValue(key, out go) && !go.destroyed)
				return go;
			go = new GameObject(name);
			roots.Remove(go);
			go.missing = true;
			if (tag != null)
				go.tag = tag;
			if (key != null)
				placeholders[key] = go;
			return go;
		}

		// the object became active (Awake, OnEnable) or inactive (OnDisable) in the hierarchy
		internal static void Activation(GameObject go, bool nowActive)
		{
			foreach (MonoBehaviour mb in Affected(go)) {
				if (mb.destroyed)
					continue;
				if (nowActive) {
					Enable(mb);
				} else if (mb.awoken) {
					if (mb.enabled)
						Call(mb, "OnDisable");
					StopCoroutines(mb);
				}
			}
		}

		static List<MonoBehaviour> Affected(GameObject go)
		{
			List<MonoBehaviour> found = go.components.OfType<MonoBehaviour>().ToList();
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.active)
					found.AddRange(Affected(child.gameObject));
			return found;
		}

		internal static void Enable(MonoBehaviour mb)
		{
			if (!mb.awoken) {
				FillFields(mb);
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
				Call(mb, "OnEnable");
		}

		// calls a script's message method (Awake, Start, Update... or an Invoke target), if it has one
		internal static void Call(MonoBehaviour mb, string method)
		{
			MethodInfo m = Message(mb.GetType(), method);
			if (m == null)
				return;
			try {
				m.Invoke(mb, null);
			} catch (TargetInvocationException e) {
				Report(mb.GetType().Name + "." + method, e.InnerException);
			}
		}

		static MethodInfo Message(Type type, string method)
		{
			string key = type.FullName + "." + method;
			MethodInfo m;
			if (!messages.TryGetValue(key, out m)) {
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				// A message method that returns a value is dropped. So a Start written as an
				// IEnumerator never runs here, where Unity starts it as a coroutine.
				if (m != null && m.ReturnType != typeof(void))
					m = null;
				messages[key] = m;
			}
			return m;
		}

		// an exception thrown by a script is printed and the frame goes on, as in Unity
		public static void Report(string where, Exception e)
		{
			string at = e.StackTrace == null ? "" : " " + e.StackTrace.Split('\n')[0].Trim();
			Console.WriteLine("Exception: " + where + ": " + e.GetType().Name + ": " + e.Message + at);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.endOfFrame = false;
			if (Object.IsNull(co.owner) || !co.owner.gameObject.activeInHierarchy) {
				co.done = true;
				return;
			}
			bool more = false;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				Report(co.owner.GetType().Name + " coroutine", e);
			}
			if (!more) {
				co.done = true;
				return;
			}
			co.frame = frame;
			co.until = 0f;
			// Any other yielded value, a nested Coroutine or IEnumerator included, resumes the
			// routine on the next frame here. Unity waits for the nested routine to finish.
			object wait = co.routine.Current;
			if (wait is WaitForSeconds w)
				co.until = Time.time + w.seconds;
			else if (wait is WaitForEndOfFrame)
				co.endOfFrame = true;
		}

		// all the owner's coroutines, or those started by that method's name
		internal static void StopCoroutines(MonoBehaviour owner, string method = null)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner && (method == null || co.method == method))
					co.done = true;
		}

		internal static void Invoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new Invocation { target = target, method = method, time = Time.time + delay, frame = frame });
		}

		internal static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null) && !obj.destroyed && !destroyQueue.Contains(obj))
				destroyQueue.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is Component c) {
				// Destroying a Transform does nothing here, where Unity refuses it with an error
				// message.
				if (c is Transform)
					return;
				if (c is MonoBehaviour mb && mb.awoken) {
					if (mb.isActiveAndEnabled)
						Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
					StopCoroutines(mb);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject go = (GameObject)obj;
			if (go.activeInHierarchy)
				Activation(go, false);
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
				if (mb.awoken)
					Call(mb, "OnDestroy");
			if (go.transform.up != null)
				go.transform.up.children.Remove(go.transform);
			roots.Remove(go);
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) {
				t.gameObject.destroyed = true;
				foreach (Component comp in t.gameObject.components)
					comp.destroyed = true;
			}
		}

		// a copy of the object and its children with their components; references inside it point into the copy
		internal static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
			if (ReferenceEquals(source, null) || source.destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (Object o in map.Values.ToList()) {
				if (o is Component c && !(c is Transform))
					Remap(c, map);
				o.AfterClone();
			}
			if (copy.activeInHierarchy)
				Activation(copy, true);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.active = source.active;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.CopyPose(source.transform);
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed)
					continue;
				// MemberwiseClone copies every field, private and non-serialized ones too. Unity's
				// Instantiate copies only serialized fields and leaves the rest as a new instance
				// has them.
				Component cc = (Component)c.ShallowCopy();
				cc.go = copy;
				if (cc is MonoBehaviour mb)
					mb.awoken = mb.started = false;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
			return copy;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(c);
					if (value is Object o && map.ContainsKey(o)) {
						f.SetValue(c, map[o]);
					} else if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType())) {
						Array copy = (Array)a.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is Object e && map.ContainsKey(e))
								copy.SetValue(map[e], i);
						f.SetValue(c, copy);
					}
				}
			}
		}

		// each unassigned public field of an engine object type gets a blank placeholder before Awake;
		// lists and other arrays start empty, as Unity serializes them
		static void FillFields(MonoBehaviour mb)
		{
			for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					if (f.GetValue(mb) is null && !f.IsInitOnly)
						f.SetValue(mb, Blank(f.FieldType, f.Name, mb));
		}

		static object Blank(Type type, string name, MonoBehaviour owner)
		{
			if (type.IsArray) {
				Type element = type.GetElementType();
				Array array = Array.CreateInstance(element, typeof(Object).IsAssignableFrom(element) ? ArrayPlaceholders : 0);
				for (int i = 0; i < array.Length; i++)
					array.SetValue(Blank(element, name + i, owner), i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(type);
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
				return null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				if (type.Assembly != typeof(Object).Assembly) {
					// A field typed as one of the game's own scripts takes the first script of
					// that type found among all objects. Unity leaves an unassigned field empty.
					MonoBehaviour existing = Behaviours().FirstOrDefault(b => type.IsInstanceOfType(b));
					if (existing != null)
						return existing;
				}
				GameObject go = new GameObject(name);
				go.transform.SetParent(owner.transform);
				if (type == typeof(GameObject))
					return go;
				return typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
			}
			Object blank = (Object)Activator.CreateInstance(type);
			blank.name = name;
			return blank;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		internal bool endOfFrame;
		internal int frame;
		internal float until;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) {
				Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}

		// the coroutine method of that name (StopCoroutine with the name stops it)
		public Coroutine StartCoroutine(string methodName)
		{
			Coroutine co = StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(this, null));
			if (co != null)
				co.method = methodName;
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.done = true;
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Invoke(this, methodName, time);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
