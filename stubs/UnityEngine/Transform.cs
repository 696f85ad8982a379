// A stand-in for the Unity engine, written for this project: the transform hierarchy.
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		internal Vector3 lossyScale { get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); } }

		public Vector3 position {
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		internal Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 s = lossyScale;
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
		}

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays) {
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (parentTransform != null) { parentTransform.children.Remove(this); }
			parentTransform = newParent;
			if (newParent != null) { newParent.children.Add(this); }
			// Only world position and rotation are kept; Unity also adjusts local scale so the
			// world scale stays the same.
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
			}
		}

		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Rotate(float x, float y, float z) { localRot = localRot * Quaternion.Euler(x, y, z); }
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
	}
}
