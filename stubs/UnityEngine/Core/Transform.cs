// Stands in for UnityEngine.Transform: parent/children, local values and world values through the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform p;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return p; }
			set
			{
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				p?.children.Remove(this);
				p = value is null || value.destroyed ? null : value;
				if (p is not null)
				{
					p.children.Add(this);
					if (p.go.prefab) EngineLoop.MarkPrefab(go);
				}
				position = pos;
				rotation = rot;
				localScale = p is null ? scale : Div(scale, p.lossyScale);
				EngineLoop.ActiveChanged(go);
			}
		}
		public Vector3 position
		{
			get { return p is null ? localPosition : p.TransformPoint(localPosition); }
			set { localPosition = p is null ? value : p.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return p is null ? localRotation : p.rotation * localRotation; }
			set { localRotation = p is null ? value : Quaternion.Inverse(p.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		/// <summary>
		/// These members are internal here, so scripts in other assemblies cannot call them; in
		/// Unity, lossyScale, TransformPoint and InverseTransformPoint are public.
		/// </summary>
		internal Vector3 lossyScale { get { return p is null ? localScale : Vector3.Scale(p.lossyScale, localScale); } }

		internal Vector3 TransformPoint(Vector3 v)
		{
			v = localPosition + localRotation * Vector3.Scale(localScale, v);
			return p is null ? v : p.TransformPoint(v);
		}
		internal Vector3 InverseTransformPoint(Vector3 v)
		{
			if (p is not null) v = p.InverseTransformPoint(v);
			return Div(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
		}
		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? a.x : a.x / b.x, b.y == 0f ? a.y : a.y / b.y, b.z == 0f ? a.z : a.z / b.z);
		}

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 target)
		{
			var d = target - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d);
		}

		public int childCount { get { return children.Count; } }
		public Transform FindChild(string name) { return Find(name); }
		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				var next = t.children.Find(c => c.go.name == part);
				if (next is null) return null;
				t = next;
			}
			return t;
		}
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
