// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and Transform, as plain objects in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
#pragma warning disable 660, 661
	public class Object
	{
		string _name = "";
		internal bool destroyed;
		// a placeholder handed out by a lookup that found nothing: usable, but equal to null
		internal bool missing;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed || o.missing;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override string ToString()
		{
			return name;
		}

		internal Object ShallowCopy()
		{
			return (Object)MemberwiseClone();
		}

		internal virtual void AfterClone()
		{
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : (GameObject)target;
			go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return Engine.Instantiate(original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = Engine.Instantiate(original);
			(copy is Component c ? c.transform : (copy as GameObject).transform).position = position;
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keep;

		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			// Every object gets a RectTransform here, where Unity gives a plain Transform to
			// objects outside the UI.
			transform = new RectTransform();
			transform.go = this;
			components.Add(transform);
			Engine.roots.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.up == null || transform.up.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
				Engine.Activation(this, !was);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed)
					return t;
			// A missing engine component is added and returned here, where Unity's GetComponent
			// gives null.
			if (typeof(T).Assembly == typeof(Object).Assembly && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
				return (T)(object)AddComponent(typeof(T));
			return default(T);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.go = this;
			components.Add(c);
			if (activeInHierarchy && c is MonoBehaviour mb)
				Engine.Enable(mb);
			return c;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			found.AddRange(components.Where(c => !c.destroyed).OfType<T>());
			foreach (Transform child in transform.children.ToList())
				child.gameObject.Collect(found, includeInactive);
		}

		public static GameObject Find(string name)
		{
			// When nothing matches, this gives a blank placeholder that compares equal to null but
			// can still be used, where Unity returns null; FindGameObjectWithTag below does the
			// same.
			return Engine.Lookup(name) ?? Engine.Placeholder("name:" + name, name);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.Find(go => go.tag == tag) ?? Engine.Placeholder("tag:" + tag, tag, tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.FindAll(go => go.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		public override string name
		{
			get { return go.name; }
			set { go.name = value; }
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		// calls that method of every script of the object and of its parents
		public void SendMessageUpwards(string methodName)
		{
			for (Transform t = transform; t != null; t = t.up)
				foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
					Engine.Call(mb, methodName);
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
					Engine.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
	}

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal Transform up { get { return _parent; } }
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
		// turned so far about each axis, in degrees
		internal Vector3 angles;

		// the parents' positions plus its own (no rotation or scale is applied)
		public Vector3 position
		{
			get
			{
				Vector3 p = _parent == null ? new Vector3() : _parent.position;
				return new Vector3(p.x + localPosition.x, p.y + localPosition.y, p.z + localPosition.z);
			}
			set
			{
				Vector3 p = _parent == null ? new Vector3() : _parent.position;
				localPosition = new Vector3(value.x - p.x, value.y - p.y, value.z - p.z);
			}
		}

		public void Rotate(Vector3 axis, float angle)
		{
			angles = new Vector3(angles.x + axis.x * angle, angles.y + axis.y * angle, angles.z + axis.z * angle);
		}

		public Transform parent
		{
			get
			{
				// a placeholder's parents are placeholders too, as far up as the code looks
				if (_parent == null && go.missing)
					SetParent(Engine.Placeholder(null, "").transform);
				return _parent;
			}
			set { SetParent(value); }
		}

		internal Transform root
		{
			get { return _parent == null ? this : _parent.root; }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			// An index past the last child makes empty children up to it here, where Unity throws.
			while (children.Count <= index)
				new GameObject("").transform.SetParent(this);
			return children[index];
		}

		public Transform Find(string n)
		{
			Transform found = children.FirstOrDefault(c => c.name == n);
			// A missing child is made and attached here, where Unity's Find returns null.
			if (found == null) {
				found = new GameObject(n).transform;
				found.SetParent(this);
			}
			return found;
		}

		public Transform FindChild(string n)
		{
			return Find(n);
		}

		public void SetParent(Transform p)
		{
			bool was = go.activeInHierarchy;
			if (_parent != null)
				_parent.children.Remove(this);
			else
				Engine.roots.Remove(go);
			_parent = p;
			if (p != null)
				p.children.Add(this);
			else
				Engine.roots.Add(go);
			if (was != go.activeInHierarchy)
				Engine.Activation(go, !was);
		}

		public void DetachChildren()
		{
			foreach (Transform child in children.ToList())
				child.SetParent(null);
		}

		public void SetAsLastSibling()
		{
			if (_parent != null) {
				_parent.children.Remove(this);
				_parent.children.Add(this);
			}
		}

		internal virtual void CopyPose(Transform t)
		{
			localPosition = t.localPosition;
			localScale = t.localScale;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
		public Vector2 offsetMax { get; set; }
		public Vector2 offsetMin { get; set; }
		public Vector2 anchoredPosition { get; set; }
		public Vector2 anchorMin { get; set; }
		public Vector2 anchorMax { get; set; }
		public Vector2 pivot { get; set; }

		internal override void CopyPose(Transform t)
		{
			base.CopyPose(t);
			RectTransform r = (RectTransform)t;
			sizeDelta = r.sizeDelta;
			offsetMax = r.offsetMax;
			offsetMin = r.offsetMin;
			anchoredPosition = r.anchoredPosition;
		}
	}
}
