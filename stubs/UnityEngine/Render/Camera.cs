// Stands in for UnityEngine.Camera: keeps its settings and projects with its field of view on the 1280 x 720 screen.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;

		static Camera last;
		public static Camera main => last && last.enabled && last.gameObject.activeInHierarchy && last.tag == "MainCamera" ? last
			: (last = (Camera)EngineLoop.FindAll(typeof(Camera)).Find(c => ((Camera)c).enabled && ((Camera)c).tag == "MainCamera"));

		float TanHalf => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		static float Aspect => (float)Screen.width / Screen.height;

		public Ray ViewportPointToRay(Vector3 p)
		{
			Vector3 d = transform.rotation * new Vector3((2f * p.x - 1f) * TanHalf * Aspect, (2f * p.y - 1f) * TanHalf, 1f);
			return new Ray(transform.position + d * nearClipPlane, d);
		}

		public Vector3 WorldToViewportPoint(Vector3 world)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			return new Vector3(0.5f + l.x / (l.z * TanHalf * Aspect) * 0.5f, 0.5f + l.y / (l.z * TanHalf) * 0.5f, l.z);
		}
	}
}
