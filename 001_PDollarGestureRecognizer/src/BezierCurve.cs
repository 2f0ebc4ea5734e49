/*
 * Builds and previews sample points along a chain of segments that starts at startBezier and runs
 * through bezierPoints. CalcularDivisoes fills middlePoints with evenly spaced points for each
 * segment, taken either on the straight line or on the cubic Bézier by matching x.
 * OnDrawGizmosSelected draws those points, the control points, and a marker at timer on the first
 * segment. middlePoints must be built by CalcularDivisoes before gizmos are drawn with noDivisoes
 * above zero.
 */
using UnityEngine;
using V_Lib;

[System.Serializable]
public class BezierPoint
{
	public Vector3 localPoint;
	public Vector3 localHandler;
	public Vector3 point;
	public Vector3 handler;
}

public class BezierCurve : MonoBehaviour {

	public int noDivisoes;
	public bool useBezierCurve;
	public BezierPoint startBezier;
	public BezierPoint[] bezierPoints;
	public BezierPoint[] middlePoints;
	[Range(0f,1f)]
	public float timer;

	[HideInInspector]
	public GameObject holder;

	public float lineSize = 5;
	public float sphereRadius = .2f;
	public float cubeSize = .1f;

	private void OnDrawGizmosSelected()
	{
		if (bezierPoints == null)
			return;
		
		for (int i = 0; i < bezierPoints.Length; i++)
		{
			if (noDivisoes > 0)
			{
				for (int y = 0; y < middlePoints.Length; y++)
				{
					Gizmos.color = Color.yellow;
					Gizmos.DrawSphere(middlePoints[y].point, sphereRadius);
				}

				Gizmos.color = Color.green;

				BezierPoint bzpTemp0 = startBezier;
				BezierPoint bzpTemp1 = bezierPoints[0];

				// The green marker always follows the first segment, startBezier to
				// bezierPoints[0], at fraction timer.
				Vector3 pointTemp = MathfDouble.CalculateBezierPoint(timer,
																	bzpTemp0.point,
																	bzpTemp0.handler,
																	bzpTemp1.handler,
																	bzpTemp1.point);
				
				Gizmos.DrawSphere(pointTemp, sphereRadius);

			}
			DrawGizmos(bezierPoints[i]);
		}
		DrawGizmos(startBezier);
	}

	public void CalcularDivisoes()
	{
		if (noDivisoes > 0)
		{
			// Counting one extra step makes the last point of each segment land on its end point.
			// With noDivisoes 2 and three bezierPoints the array holds 3 * 3 + 1 = 10 points, and
			// the decrement at the end restores the field.
			noDivisoes++;
			middlePoints = new BezierPoint[noDivisoes * bezierPoints.Length + 1];
			middlePoints [0] = new BezierPoint ();
			middlePoints [0] = startBezier;
			int countPoint = 1;
			float noDiv = 1f / noDivisoes;

			BezierPoint point0 = startBezier;
			for (int i = 0; i < bezierPoints.Length; i++)
			{
				BezierPoint point1 = bezierPoints [i];
				Vector3 LocalDist = point1.localPoint - point0.localPoint;

				for (int n = 0; n < noDivisoes; n++) 
				{
					middlePoints [countPoint] = new BezierPoint ();

					if (useBezierCurve)
					{
						// Samples t from 0 to 0.99 in steps of 0.01 and keeps the sample whose x
						// is nearest the straight-line target x, stopping at the first sample that
						// is no closer.
						float dist = 999;
						float x = (LocalDist * (noDiv * (1 + n)) + point0.point).x;
						for(int b = 0; b < 100; b++)
						{
							Vector3 p = MathfDouble.CalculateBezierPoint(
								b * (.01f),
								point0.point,
								point0.handler,
								point1.handler,
								point1.point);
							
							float xx = Mathf.Abs(p.x - x);
							if(xx < dist)
							{
								dist = xx;
								middlePoints[countPoint].point = p;
							}
							else
							{
								break;
							}
						}
					}
					else
					{
						// Offsets come from localPoint differences but are added to point0.point,
						// so only point holds a scene position; in the Bézier branch localPoint
						// stays zero.
						middlePoints[countPoint].localPoint = LocalDist * (noDiv * (1 + n));
						middlePoints[countPoint].point = middlePoints[countPoint].localPoint + point0.point;
					}

					countPoint++;
				}

				point0 = point1;
			}
			noDivisoes--;
		}
	}

	private void DrawGizmos(BezierPoint bzp)
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(bzp.handler, sphereRadius);

		Gizmos.color = Color.red;
		Gizmos.DrawCube(bzp.point, Vector3.one * cubeSize);
	}
}
