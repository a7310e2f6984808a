using UnityEngine;

/// <summary>
/// Draws a Hermite spline through controlPoints with a LineRenderer, each point shifted by its PCP
/// offset.
/// </summary>
public class ArrowScript : MonoBehaviour {
	
	public GameObject[]	controlPoints;
	public Color 		color = Color.white;
	public float		width = 0.2f;
	public int			numberOfPoints = 20;
	public Material		LineMaterial;
	
	public float		AnimationSpeed = 2f;
	public float 		MaxAnimationOffset;
	
	private Vector3[]	PCP;
	private Vector3		P1PT, P2PT, P3PT;
	void Start () {
		// At least four slots so Update can write PCP[1] to PCP[3] even when there are only two or
		// three control points.
		PCP = new Vector3[Mathf.Max(controlPoints.Length, 4)];
		P1PT = new Vector3();
		P2PT = new Vector3();
		P3PT = new Vector3();

		// Each component lies between -MaxAnimationOffset/2 and +MaxAnimationOffset/2; with 2 that
		// is -1 to 1.
		P1PT.x = (Random.value - 0.5f) * MaxAnimationOffset;
		P1PT.y = (Random.value - 0.5f) * MaxAnimationOffset;
		P1PT.z = (Random.value - 0.5f) * MaxAnimationOffset;

		P2PT.x = (Random.value - 0.5f)  * MaxAnimationOffset;
		P2PT.y = (Random.value - 0.5f)  * MaxAnimationOffset;
		P2PT.z = (Random.value - 0.5f)  * MaxAnimationOffset;

		P3PT.x = (Random.value - 0.5f)  * MaxAnimationOffset;
		P3PT.y = (Random.value - 0.5f)  * MaxAnimationOffset;
		P3PT.z = (Random.value - 0.5f)  * MaxAnimationOffset;

		LineRenderer l = GetComponent<LineRenderer>();
		if(l == null)
		{
			this.gameObject.AddComponent<LineRenderer>();
		}
		// Fetched again because l is still null when the renderer has just been added.
		l = GetComponent<LineRenderer>();
		l.useWorldSpace = true;
		l.material = LineMaterial;
	}
	
	// Update is called once per frame
	void Update ()
	{
		PCP[1] = new Vector3(0,0,0);
		
		PCP[2] = new Vector3(0,0,0);
		
		PCP[3] = new Vector3(0,0,0);

		if (Vector3.Distance (P1PT, PCP [1]) < 0.1f) {
					P1PT.x = (Random.value - 0.5f)  * MaxAnimationOffset;
					P1PT.y = (Random.value - 0.5f) * MaxAnimationOffset;
					P1PT.z = (Random.value - 0.5f) * MaxAnimationOffset;
				}
		
				// Elbow's new position
				if (Vector3.Distance (P2PT, PCP [2]) < 0.1f) {
					P2PT.x = (Random.value - 0.5f) * MaxAnimationOffset;
					P2PT.y = (Random.value - 0.5f) * MaxAnimationOffset;
					P2PT.z = (Random.value - 0.5f) * MaxAnimationOffset;
				}
		
				// End's new position
				if (Vector3.Distance (P3PT, PCP [3]) < 0.1f) {
					P3PT.x = (Random.value - 0.5f)* MaxAnimationOffset;
					P3PT.y = (Random.value - 0.5f)* MaxAnimationOffset;
					P3PT.z = (Random.value - 0.5f) * MaxAnimationOffset;
				}
	
		LineRenderer lineRenderer = GetComponent<LineRenderer>();
		if (lineRenderer == null ||
				controlPoints == null ||
				controlPoints.Length < 2)
			return;
		
		// line color
		lineRenderer.SetColors (color, color);
		// line width
		lineRenderer.SetWidth (width, width);
	
		// Kept at 2 or more because the last segment divides by numberOfPoints - 1. Each segment
		// gets numberOfPoints vertices, so 20 points and 4 control points give 60.
		if (numberOfPoints < 2)
			numberOfPoints = 2;
		
		// set number of line-points
		lineRenderer.SetVertexCount (numberOfPoints * (controlPoints.Length - 1));
		
		// points to make hermite spline
		Vector3 p0 = new Vector3();
		Vector3 v0 = new Vector3();
		Vector3 p1 = new Vector3();
		Vector3 v1 = new Vector3();
		
		// for-loop from control-point i to control point i+1
		for (int i = 0; i < controlPoints.Length - 1; i++)
		{
			// if not enough control points,
			// return to prevent null reference exception
			if (controlPoints[i] == null ||
				controlPoints[i + 1] == null ||
				(i > 0 && controlPoints[i - 1] == null) ||
				(i < controlPoints.Length - 2 &&
				controlPoints[i + 2] == null))
				return;
			
			// A null point or neighbour returns early, so later segments are not updated this
			// frame.
			p0 = controlPoints[i].transform.position + PCP[i];
			p1 = controlPoints[i + 1].transform.position + PCP[i + 1];
			
			// for control point 0 and last control point:
			// doesn't have a tangent to measure (first or last one)
			// so we calculate the tangent with the position of the point itself and the next/previous
			if (i > 0)
			{
				// v0 = Hermite Tangent for the previous point
				v0 = 0.5f * (controlPoints[i + 1].transform.position + PCP[i + 1] - 
					controlPoints[i - 1].transform.position - PCP[i - 1]);
			}
			else
			{
				// End segments have no outer neighbour, so the tangent is the one-sided difference
				// p1 - p0 instead of half the neighbour span.
				v0 = (controlPoints[i + 1].transform.position + PCP[i + 1]) - (controlPoints[i].transform.position + PCP[i]);
			}
			
			if (i < controlPoints.Length - 2)
			{
				// v1 = Hermite Tangent for the nextpoint
				v1 = 0.5f * (controlPoints[i + 2].transform.position + PCP[i + 2] - 
					controlPoints[i].transform.position - PCP[i]);
			}
			else
			{
				v1 = (controlPoints[i + 1].transform.position + PCP[i + 1])- (controlPoints[i].transform.position + PCP[i]);
			}

			Vector3 position = new Vector3();
			float t;
			// Inner segments stop short of t = 1 because the next segment's j = 0 draws that
			// point, so no vertex is duplicated.
			float pointStep = 1.0f / numberOfPoints;

			// With 20 points the last step is 1/19, so j = 19 gives t = 1 exactly.
			if (i == controlPoints.Length - 2)
				pointStep = 1.0f / (numberOfPoints - 1.0f); // last point of last segment should reach p1

			for (int j = 0; j < numberOfPoints; j++)
			{
				t = j * pointStep;
				// Cubic Hermite basis: t = 0 yields p0 and t = 1 yields p1.
				position = (2.0f * t * t * t - 3.0f * t * t + 1.0f) * p0
					+ (t * t * t - 2.0f * t * t + t) * v0
					+ (-2.0f * t * t * t + 3.0f * t * t ) * p1
					+ ( t * t * t - t * t) * v1;
				// Segment i owns vertices i*numberOfPoints through i*numberOfPoints +
				// numberOfPoints - 1.
				lineRenderer.SetPosition (j + i * numberOfPoints, position);
			}
		}
	}
}
