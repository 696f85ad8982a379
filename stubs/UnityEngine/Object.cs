// A stand-in for the Unity engine, written for this project: objects, game objects and components.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		static int lastId;
		internal readonly int id = ++lastId;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return id; }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float seconds) {
			if (obj) { Host.ScheduleDestroy(obj, seconds); }
		}

		/// <summary>
		/// Only a GameObject original is passed on to Host.Copy, so a Component original arrives
		/// there as null; Unity instead clones that component's game object and returns the copied
		/// component.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return Host.Copy(original as GameObject, position, rotation) as T;
		}

		public static T FindObjectOfType<T>() where T : Object {
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			foreach (GameObject go in Host.Live()) {
				foreach (Component c in go.components) {
					if (c is T) { found.Add((T)(object)c); }
				}
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool isPrefab;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.owner = this;
			components.Add(transform);
			Host.Register(this);
		}

		internal GameObject root { get { Transform t = transform; while (t.parent != null) { t = t.parent; } return t.gameObject; } }
		internal bool inScene { get { return !destroyed && !root.isPrefab; } }
		internal bool live { get { return inScene && activeInHierarchy && !Host.loading; } }

		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy { get { return activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (activeFlag == value) { return; }
			activeFlag = value;
			Host.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(need.type) == null) { AddComponent(need.type); }
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Serializer.Fill(c);
			c.owner = this;
			components.Add(c);
			if (live) { Host.Wake(c); }
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T) { return (T)(object)c; }
			}
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) { return c; }
			}
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (c is T) { found.Add((T)(object)c); }
			}
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			if (activeInHierarchy) { Collect(found); }
			return found.ToArray();
		}

		void Collect<T>(List<T> found) {
			found.AddRange(GetComponents<T>());
			foreach (Transform child in transform.children) {
				if (child.gameObject.activeSelf) { child.gameObject.Collect(found); }
			}
		}

		public void SendMessage(string methodName) { SendMessage(methodName, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) {
			bool received = false;
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour && Host.Message(c, methodName)) { received = true; }
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>
		/// A tag that matches no live object gives null; an undefined tag also gives null in this
		/// stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) {
			foreach (GameObject go in Host.Live()) {
				if (go.tag == tag) { return go; }
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
	}

	public class Component : Object {
		internal GameObject owner;
		internal bool awoken;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
	}

	public class Behaviour : Component {
		bool enabledFlag = true;
		// True between the OnEnable and the OnDisable that the host sends.
		internal bool running;
		internal bool started;

		public bool enabled {
			get { return enabledFlag; }
			set { enabledFlag = value; Host.Refresh(this); }
		}
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Host.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Host.IsInvoking(this, methodName); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame;
		internal float until;
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute {
		public Type type;
		/// <summary>
		/// Only a single required type can be given here; Unity also has constructors taking two or
		/// three types.
		/// </summary>
		public RequireComponent(Type type) { this.type = type; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute {
		/// <summary>
		/// The header text is dropped in this stub; Unity keeps it in a header field.
		/// </summary>
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
}
