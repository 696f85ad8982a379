// A stand-in for the Unity engine, written for this project: components that would draw or play keep
// their state in plain members instead.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public float pitch = 1;
		public float volume = 1;
		public bool playOnAwake = true;
		public bool paused;
		public AudioClip lastPlayed;

		public void PlayOneShot(AudioClip clip) { lastPlayed = clip; paused = false; }
		public void Pause() { paused = true; }
	}

	public class AnimationClip : Object { }

	public class Animation : Behaviour {
		public string lastPlayed;
		public bool playing;

		/// <summary>
		/// Always true here, even for a name with no clip; Unity returns false when the animation
		/// can't be played.
		/// </summary>
		public bool Play(string animation) { lastPlayed = animation; playing = true; return true; }
		public bool IsPlaying(string animation) { return playing && lastPlayed == animation; }
		public void Stop() { playing = false; }
		// Clips have no length here, so there is no time to set back.
		public void Rewind() { }
	}

	public class Animator : Behaviour {
		public Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public Dictionary<string, float> floats = new Dictionary<string, float>();
		public List<string> triggers = new List<string>();

		public void SetBool(string name, bool value) { bools[name] = value; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetTrigger(string name) { triggers.Add(name); }
	}

	public class ParticleSystem : Component {
		public int emitted;
		public void Emit(int count) { emitted += count; }
	}

	public class Light : Behaviour {
		public float intensity = 1;
	}

	public class Material : Object {
		public Color color = Color.white;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material[] materials;
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component {
		public string text;
		public Color color = Color.white;
	}

	public class Texture2D : Object { }

	public class GUIStyle { }

	public enum TransparencySortMode { Default, Perspective, Orthographic }

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public TransparencySortMode transparencySortMode;

		public static Camera main {
			get {
				foreach (Camera c in FindObjectsOfType<Camera>()) {
					if (c.tag == "MainCamera") { return c; }
				}
				return null;
			}
		}

		/// <summary>
		/// The ray starts at the camera position here; Unity starts it on the camera's near
		/// clipping plane.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) {
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float x = (position.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height;
			float y = (position.y / Screen.height * 2 - 1) * tan;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		public Color color = Color.white;
	}
}
