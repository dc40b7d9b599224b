// Stand-in for the Bezier path helper: cubic segments through the points, sampled into a point list.
using System.Collections.Generic;
using UnityEngine;

public class BezierPath {
	const int SAMPLES = 10;
	List<Vector3> controlPoints = new List<Vector3>();

	// Four control points per segment: p[i], p[i] + t[i], p[i+1] - t[i+1], p[i+1]; t from the neighbours.
	public void Interpolate(List<Vector3> segmentPoints, float scale) {
		controlPoints.Clear();
		int n = segmentPoints.Count;
		for (int i = 0; i < n - 1; i++) {
			controlPoints.Add(segmentPoints[i]);
			controlPoints.Add(segmentPoints[i] + Tangent(segmentPoints, i, scale));
			controlPoints.Add(segmentPoints[i + 1] - Tangent(segmentPoints, i + 1, scale));
			controlPoints.Add(segmentPoints[i + 1]);
		}
	}

	Vector3 Tangent(List<Vector3> p, int i, float scale) {
		if (i == 0) return (p[1] - p[0]) * scale;
		if (i == p.Count - 1) return (p[i] - p[i - 1]) * scale;
		return (p[i + 1] - p[i - 1]) * (0.5f * scale);
	}

	public List<Vector3> GetDrawingPoints2() {
		List<Vector3> points = new List<Vector3>();
		for (int s = 0; s + 3 < controlPoints.Count; s += 4) {
			for (int j = 0; j < SAMPLES; j++) {
				points.Add(Point(s, j / (float)SAMPLES));
			}
		}
		if (controlPoints.Count > 0) points.Add(controlPoints[controlPoints.Count - 1]);
		return points;
	}

	Vector3 Point(int s, float t) {
		float u = 1 - t;
		return u * u * u * controlPoints[s] + 3 * u * u * t * controlPoints[s + 1] + 3 * u * t * t * controlPoints[s + 2] + t * t * t * controlPoints[s + 3];
	}
}
