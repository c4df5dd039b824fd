// A small working replacement for the Bezier-curve asset, which can't be had here: a curve through
// world-space control points, set by the scene. Two points make a straight rail.
using UnityEngine;

public class BezierCurve : MonoBehaviour
{
	public Vector3[] points;

	// The point at t (clamped to 0..1), by de Casteljau's construction.
	public Vector3 GetPointAt(float t)
	{
		t = t < 0 ? 0 : t > 1 ? 1 : t;
		Vector3[] p = (Vector3[])points.Clone();
		for (int n = p.Length - 1; n > 0; n--)
			for (int i = 0; i < n; i++)
				p[i] = Vector3.Lerp(p[i], p[i + 1], t);
		return p[0];
	}
}
