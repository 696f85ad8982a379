// A stand-in for the Unity engine, written for this project: Host is the engine's own part, which loads
// scenes, runs the frames and takes the input. The example and the tests drive the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<string> scenes = new List<string>();
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string loadedScene;
		internal static bool loading;
		public static bool quit;
		public static string dataPath = Path.GetTempPath();
		static int frameCount;
		static List<Behaviour> pendingStart = new List<Behaviour>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();

		class Invocation {
			public MonoBehaviour owner;
			public string method;
			public float due, rate;
		}

		// Clears all state, as between two runs of the engine.
		public static void Reset() {
			objects.Clear();
			scenes.Clear();
			builders.Clear();
			loadedScene = null;
			loading = quit = false;
			frameCount = 0;
			pendingStart.Clear();
			invokes.Clear();
			coroutines.Clear();
			destroys.Clear();
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.mouse = Vector3.zero;
			Input.mouseHeld = Input.mouseWasHeld = false;
			Input.keysDown.Clear();
			Input.axes.Clear();
			Input.buttons.Clear();
			Input.buttonsWere.Clear();
			PlayerPrefs.floats.Clear();
			Physics.Reset();
			Random.source = new System.Random(1);
			dataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataPath);
		}

		public static void Scene(string name, Action build) {
			if (!scenes.Contains(name)) { scenes.Add(name); }
			builders[name] = build;
		}

		// A GameObject kept out of the scene, never woken or found, for Instantiate.
		public static GameObject Prefab(string name) {
			GameObject prefab = new GameObject(name);
			prefab.isPrefab = true;
			return prefab;
		}

		public static void Load(string name) { Load(name, false); }

		internal static void Load(string name, bool additive) {
			if (!additive) {
				foreach (GameObject go in objects.ToArray()) {
					if (go.transform.parent == null) { DestroyNow(go); }
				}
			}
			loadedScene = name;
			int first = objects.Count;
			loading = true;
			// Building and waking finish inside this call, so the new scene's objects exist as
			// soon as Load returns; Unity's LoadLevel only completes on the next frame.
			try { builders[name](); }
			finally { loading = false; }
			foreach (GameObject go in objects.GetRange(first, objects.Count - first)) {
				if (go.live) { WakeAll(go); }
			}
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static GameObject[] Live() {
			return objects.FindAll(go => go.inScene && go.activeInHierarchy).ToArray();
		}

		public static void SetMouse(float x, float y) { Input.mouse = new Vector3(x, y, 0); }
		public static void SetMouseButton(bool held) { Input.mouseHeld = held; }
		public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		public static void SetButton(string name, bool held) {
			if (held) { Input.buttons.Add(name); } else { Input.buttons.Remove(name); }
		}

		public static void Run(float seconds) {
			// Each frame here lasts exactly one fixed step and runs FixedUpdate once. In Unity
			// frame length varies and a frame may run no FixedUpdate or several. A span shorter
			// than half a step runs no frame at all.
			for (int i = Mathf.RoundToInt(seconds / Physics.step); i > 0 && !quit; i--) { Step(); }
		}

		// One frame: FixedUpdate and physics, Start, Update, Invokes and coroutines, LateUpdate, destroys.
		public static void Step() {
			frameCount++;
			Time.deltaTime = Physics.step * Time.timeScale;
			Time.time += Time.deltaTime;
			if (Time.timeScale > 0) {
				EachRunning("FixedUpdate");
				Physics.Step(Time.deltaTime);
			}
			foreach (Behaviour b in pendingStart.ToArray()) {
				if (b.destroyed) { pendingStart.Remove(b); }
				else if (b.running) {
					pendingStart.Remove(b);
					b.started = true;
					object routine = Call(b, "Start");
					if (routine is IEnumerator) { StartCoroutine((MonoBehaviour)b, (IEnumerator)routine); }
				}
			}
			EachRunning("Update");
			foreach (Invocation i in invokes.ToArray()) {
				if (!invokes.Contains(i) || Time.time < i.due) { continue; }
				if (i.rate < 0) { invokes.Remove(i); } else { i.due += i.rate; }
				if (!i.owner.destroyed) { Call(i.owner, i.method); }
			}
			foreach (Coroutine c in coroutines.ToArray()) {
				if (coroutines.Contains(c) && frameCount > c.frame && Time.time >= c.until) { Resume(c); }
			}
			EachRunning("LateUpdate");
			for (int i = 0; i < destroys.Count; i++) {
				if (destroys[i].Value <= Time.time) {
					Object obj = destroys[i].Key;
					destroys.RemoveAt(i--);
					if (obj is GameObject) { DestroyNow((GameObject)obj); }
					else if (obj is Component) { DestroyNow((Component)obj); }
				}
			}
			Input.EndFrame();
		}

		static void EachRunning(string message) {
			foreach (GameObject go in Live()) {
				foreach (Component c in go.components.ToArray()) {
					Behaviour b = c as Behaviour;
					if (b is MonoBehaviour && b.running && b.started && !b.destroyed) { Call(b, message); }
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float seconds) {
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + seconds));
		}

		static void DestroyNow(GameObject go) {
			if (go.destroyed) { return; }
			foreach (Transform child in go.transform.children.ToArray()) { DestroyNow(child.gameObject); }
			foreach (Component c in go.components.ToArray()) { DestroyNow(c); }
			go.destroyed = true;
			if (go.transform.parent != null) { go.transform.parent.children.Remove(go.transform); }
			objects.Remove(go);
		}

		static void DestroyNow(Component c) {
			if (c.destroyed) { return; }
			c.destroyed = true;
			if (c is Behaviour) { Refresh((Behaviour)c); }
			if (!(c is Transform)) { c.owner.components.Remove(c); }
		}

		internal static void WakeAll(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				if (!c.awoken && go.live) { Wake(c); }
			}
		}

		internal static void Wake(Component c) {
			c.awoken = true;
			if (c is MonoBehaviour) {
				Call(c, "Awake");
				pendingStart.Add((Behaviour)c);
			}
			if (c is Behaviour) { Refresh((Behaviour)c); }
		}

		// Sends OnEnable or OnDisable when a behaviour starts or stops running.
		internal static void Refresh(Behaviour b) {
			bool run = b.awoken && b.enabled && !b.destroyed && b.gameObject.inScene && b.gameObject.activeInHierarchy;
			if (run == b.running) { return; }
			b.running = run;
			if (b is MonoBehaviour) { Call(b, run ? "OnEnable" : "OnDisable"); }
		}

		internal static void Refresh(GameObject go) {
			if (loading || !go.inScene) { return; }
			if (go.activeInHierarchy) { WakeAll(go); }
			foreach (Component c in go.components.ToArray()) {
				if (c is Behaviour) { Refresh((Behaviour)c); }
				if (!go.activeInHierarchy) { coroutines.RemoveAll(r => r.owner == c); }
			}
			foreach (Transform child in go.transform.children.ToArray()) { Refresh(child.gameObject); }
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) {
			invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method) {
			invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method) {
			return invokes.Exists(i => i.owner == owner && i.method == method);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		static void Resume(Coroutine c) {
			bool more;
			try { more = !c.owner.destroyed && c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); more = false; }
			if (!more) { coroutines.Remove(c); return; }
			c.frame = frameCount;
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.until = wait == null ? 0 : Time.time + wait.seconds;
		}

		// Calls the parameterless method of that name, as SendMessage does; false when there is none.
		internal static bool Message(Component c, string name) {
			if (Find(c.GetType(), name, Type.EmptyTypes) == null) { return false; }
			Call(c, name);
			return true;
		}

		internal static void Broadcast(GameObject go, string message, object argument) {
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour && c.awoken && !c.destroyed) { Call(c, message, argument); }
			}
		}

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		static MethodInfo Find(Type type, string name, Type[] parameters) {
			string key = type.FullName + "." + name + "/" + parameters.Length;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) { return found; }
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
			}
			methods[key] = found;
			return found;
		}

		// Runs a script's method by name; an exception is logged and the frame goes on, as in the engine.
		internal static object Call(Component c, string name, params object[] arguments) {
			Type[] types = Array.ConvertAll(arguments, a => a.GetType());
			MethodInfo method = Find(c.GetType(), name, types);
			if (method == null) { return null; }
			try { return method.Invoke(c, arguments); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
		}

		internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, map);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform)) { Serializer.Copy(pair.Key, pair.Value, map); }
			}
			if (!loading && copy.live) { WakeTree(copy); }
			return copy;
		}

		static void WakeTree(GameObject go) {
			WakeAll(go);
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) { WakeTree(child.gameObject); }
			}
		}

		static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.activeFlag = original.activeFlag;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.components) {
				if (c is Transform) { continue; }
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				made.owner = copy;
				copy.components.Add(made);
				map[c] = made;
			}
			foreach (Transform child in original.transform.children) {
				CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
			}
			return copy;
		}
	}

	// Fills and copies fields as the engine's serializer does: public fields only.
	static class Serializer {
		static IEnumerable<FieldInfo> Fields(Type type) {
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				// Private fields marked SerializeField, which Unity also serializes, are skipped
				// here, so they are neither copied to clones nor filled.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
					if (!f.IsInitOnly && Serialized(f.FieldType)) { yield return f; }
				}
			}
		}

		static bool Serialized(Type t) {
			return !typeof(Delegate).IsAssignableFrom(t) && (t.IsValueType || t == typeof(string) || t.IsArray || typeof(Object).IsAssignableFrom(t)
				|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || t.IsDefined(typeof(SerializableAttribute), false));
		}

		internal static void Fill(object target) {
			foreach (FieldInfo f in Fields(target.GetType())) {
				Type t = f.FieldType;
				if (f.GetValue(target) != null || t.IsValueType || typeof(Object).IsAssignableFrom(t)) { continue; }
				object value;
				if (t.IsArray) { value = Array.CreateInstance(t.GetElementType(), 0); }
				else if (t == typeof(string)) { value = ""; }
				else { value = Activator.CreateInstance(t, true); Fill(value); }
				f.SetValue(target, value);
			}
		}

		internal static void Copy(object from, object to, Dictionary<Object, Object> map) {
			foreach (FieldInfo f in Fields(from.GetType())) { f.SetValue(to, Value(f.GetValue(from), map)); }
			if (from is Behaviour) { ((Behaviour)to).enabled = ((Behaviour)from).enabled; }
		}

		static object Value(object value, Dictionary<Object, Object> map) {
			if (value == null || value is string || value.GetType().IsValueType) { return value; }
			if (value is Object) {
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			if (value is Array) {
				Array array = (Array)((Array)value).Clone();
				for (int i = 0; i < array.Length; i++) { array.SetValue(Value(array.GetValue(i), map), i); }
				return array;
			}
			if (value is IList) {
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) { list.Add(Value(item, map)); }
				return list;
			}
			object copy = Activator.CreateInstance(value.GetType(), true);
			Copy(value, copy, map);
			return copy;
		}
	}
}
