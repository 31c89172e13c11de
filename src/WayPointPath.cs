using UnityEngine;

/// <summary>
/// A path through way points, in the order of wayPoints. Selecting the path, or one of its points,
/// draws it in the editor.
/// </summary>
public class WayPointPath : MonoBehaviour
{
	public WayPoint[] wayPoints;

	public void OnDrawGizmosSelected()
	{
		if (wayPoints == null)
		{
			return;
		}
		Gizmos.color = Color.yellow;
		for (int i = 0; i < wayPoints.Length - 1; i++)
		{
			if (wayPoints[i] != null && wayPoints[i + 1] != null)
			{
				Gizmos.DrawLine(wayPoints[i].transform.position, wayPoints[i + 1].transform.position);
			}
		}
	}
}
