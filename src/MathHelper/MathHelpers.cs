/*
 * Provides linear and quadratic Bézier interpolation for Vector3 and Vector2, plus conversions
 * between angles and direction vectors.
 */
using UnityEngine;

namespace MathHelper
{
	public class MathVector3
	{
		public static Vector3 BezierCurve(float t, Vector3 p0, Vector3 p1)
		{
			Vector3 vResult_;
			// t = 0 gives p0, t = 1 gives p1, and 0.5 gives the midpoint. Values outside 0 to 1
			// extrapolate past the ends.
			vResult_ = (1.0f - t) * p0 + t * p1;

			return vResult_;
		}

		public static Vector3 BezierCurve(float t, Vector3 p0, Vector3 p1, Vector3 p2)
		{
			Vector3 v0_;
			Vector3 v1_;
			// Blends the two linear results again. For p0(0,0), p1(1,2), p2(2,0) and t = 0.5, v0
			// is (0.5,1), v1 is (1.5,1), and the result is (1,1).
			v0_ = BezierCurve(t, p0, p1);
			v1_ = BezierCurve(t, p1, p2);
			return BezierCurve(t, v0_, v1_);
		}
	}

	public class MathVector2
	{
		public static Vector2 BezierCurve(float t, Vector2 p0, Vector2 p1)
		{
			Vector2 vResult_;
			vResult_ = (1.0f - t) * p0 + t * p1;

			return vResult_;
		}

		public static Vector2 BezierCurve(float t, Vector2 p0, Vector2 p1, Vector2 p2)
		{
			// Only this three-point 2D version clamps t; the Vector3 version extrapolates.
			if (t < 0.0f)
			{
				t = 0.0f;
			}
			else if (t > 1.0f)
			{
				t = 1.0f;
			}

			Vector2 v0_;
			Vector2 v1_;
			v0_ = BezierCurve(t, p0, p1);
			v1_ = BezierCurve(t, p1, p2);
			return BezierCurve(t, v0_, v1_);
		}
	}

	public class MathDegree
	{
		/// <summary>
		/// 라디안 값을 Vector2 값으로 변환한다.
		/// </summary>
		public static Vector2 RadianToVector2(float radian)
		{
			// Returns a unit vector: 0 gives (1,0) and π/2 gives (0,1).
			return new Vector2(Mathf.Cos(radian), Mathf.Sin(radian));
		}

		/// <summary>
		/// 라디안 값을 Vector2 값으로 변환한다.
		/// </summary>
		public static Vector2 RadianToVector2(float radian, float length)
		{
			return RadianToVector2(radian) * length;
		}

		/// <summary>
		/// 각도 값을 Vector2 값으로 변환한다.
		/// </summary>
		public static Vector2 DegreeToVector2(float degree)
		{
			return RadianToVector2(degree * Mathf.Deg2Rad);
		}

		/// <summary>
		/// 각도 값을 Vector2 값으로 변환한다.
		/// </summary>
		public static Vector2 DegreeToVector2(float degree, float length)
		{
			// Scaling after the conversion makes length the vector's magnitude.
			return RadianToVector2(degree * Mathf.Deg2Rad) * length;
		}

		/// <summary>
		/// Vector2 값을 각도로 변환한다.
		/// </summary>
		public static float Vector2ToDegree(Vector2 _vec)
		{
			// Atan2 returns angles from -180 to 180, so (0,-1) gives -90. A zero vector gives 0.
			return Mathf.Atan2(_vec.y, _vec.x) * 180 / Mathf.PI;
		}
	}
}
