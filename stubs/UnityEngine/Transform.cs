// Stand-in for the Unity engine: Transform and RectTransform. Rotation is kept but not applied to
// children.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Transform : Component {

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		[NonSerialized] Transform _parent;
		[NonSerialized] internal List<Transform> children = new List<Transform> ();

		internal Vector3 lossyScale {
			get { return _parent == null ? localScale : Scale (_parent.lossyScale, localScale); }
		}

		// World position = parent's world position + parent's world scale × localPosition.
		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.position + Scale (_parent.lossyScale, localPosition); }
			set {
				Vector3 s = _parent == null ? Vector3.one : _parent.lossyScale;
				Vector3 d = _parent == null ? value : value - _parent.position;
				localPosition = new Vector3 (d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}

		public Transform parent {
			get { return _parent; }
			set { SetParent (value, true); }
		}

		public void SetParent (Transform newParent, bool worldPositionStays) {
			Vector3 world = position;
			_parent?.children.Remove (this);
			_parent = newParent;
			newParent?.children.Add (this);
			if (worldPositionStays) {
				position = world;
			}
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild (int index) {
			return children [index];
		}

		static Vector3 Scale (Vector3 a, Vector3 b) {
			return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		}
	}

	// A rectangle of sizeDelta centred on its position.
	public class RectTransform : Transform {

		public Vector2 sizeDelta;

		// Bottom-left, top-left, top-right, bottom-right, scaled like the transform.
		public void GetWorldCorners (Vector3[] fourCorners) {
			Vector3 p = position;
			float w = sizeDelta.x * lossyScale.x * 0.5f;
			float h = sizeDelta.y * lossyScale.y * 0.5f;
			fourCorners [0] = new Vector3 (p.x - w, p.y - h, p.z);
			fourCorners [1] = new Vector3 (p.x - w, p.y + h, p.z);
			fourCorners [2] = new Vector3 (p.x + w, p.y + h, p.z);
			fourCorners [3] = new Vector3 (p.x + w, p.y - h, p.z);
		}
	}
}
