// Stand-in for UnityEngine (Unity's engine is not here): box colliders, raycasts, a Rigidbody that integrates its velocities (no collisions), Camera rays.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		/// <summary>
		/// Returning false means only a BoxCollider is ever found by Physics.Raycast here, while in
		/// Unity every collider shape takes part in raycasts.
		/// </summary>
		internal virtual bool Hit(Ray ray, float max, out float dist) { dist = 0; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;

		// 世界空间里包住转过的盒子的轴对齐包围盒
		public override Bounds bounds
		{
			get
			{
				Vector3 min = Vector3.one * float.MaxValue, max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3(i & 1, (i >> 1) & 1, i >> 2) * 2f - Vector3.one));
					for (int k = 0; k < 3; k++) { min[k] = Math.Min(min[k], p[k]); max[k] = Math.Max(max[k], p[k]); }
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		// 射线换到盒子的本地空间做 slab 检测；参数 t 在仿射变换下不变，即世界距离
		internal override bool Hit(Ray ray, float max, out float dist)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			// With t0 starting at 0, a ray whose origin lies inside the box reports a hit at
			// distance 0, whereas Unity's raycasts do not detect a collider that contains the
			// ray's origin.
			float t0 = 0f, t1 = max;
			dist = 0f;
			for (int k = 0; k < 3; k++)
			{
				float lo = center[k] - size[k] * 0.5f, hi = center[k] + size[k] * 0.5f;
				if (Math.Abs(d[k]) < 1e-8f) { if (o[k] < lo || o[k] > hi) return false; continue; }
				float a = (lo - o[k]) / d[k], b = (hi - o[k]) / d[k];
				if (a > b) { float x = a; a = b; b = x; }
				t0 = Math.Max(t0, a);
				t1 = Math.Min(t1, b);
				if (t0 > t1) return false;
			}
			dist = t0;
			return true;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		// 与场景里激活、启用的碰撞体相交，取最近的
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance, d;
			foreach (GameObject g in Host.objs.ToArray())
			{
				if (g.dead || !g.activeInHierarchy) continue;
				foreach (Collider c in g.GetComponents<Collider>())
					if (c.enabled && c.Hit(ray, best, out d))
					{
						best = d;
						hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
					}
			}
			return hitInfo.collider != null;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1f, drag = 0f, angularDrag = 0.05f, maxAngularVelocity = 7f;
		public bool useGravity = true, isKinematic;
		public Vector3 velocity, angularVelocity, centerOfMass;

		public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }
		// 没有惯性张量：用质量代替
		public void AddTorque(Vector3 torque) { angularVelocity += torque / mass * Time.fixedDeltaTime; }

		// 每个固定步长：阻尼，再按速度移动、按角速度（弧度/秒，世界轴）转动；不做重力与碰撞（没有地面可落）
		internal void Step(float dt)
		{
			if (isKinematic) return;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			Transform t = transform;
			t.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * t.rotation;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		// 第一个激活、启用且 tag 为 "MainCamera" 的摄像机
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Host.objs.ToArray())
					if (!g.dead && g.tag == "MainCamera")
						foreach (Camera c in g.GetComponents<Camera>()) if (c.isActiveAndEnabled) return c;
				return null;
			}
		}

		float TanHalf { get { return MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		// 简单透视：从摄像机位置穿过屏幕点
		public Ray ScreenPointToRay(Vector3 p)
		{
			float x = (p.x / Screen.width * 2f - 1f) * TanHalf * Aspect, y = (p.y / Screen.height * 2f - 1f) * TanHalf;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((l.x / (l.z * TanHalf * Aspect) + 1f) * 0.5f * Screen.width, (l.y / (l.z * TanHalf) + 1f) * 0.5f * Screen.height, l.z);
		}
	}
}
