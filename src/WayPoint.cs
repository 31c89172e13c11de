/*
 * An editor gizmo helper for a waypoint linked to a next one. When selected, it walks up its
 * parents to the nearest WayPointPath and has that path draw its selected gizmos.
 */
using System;
using UnityEngine;

public class WayPoint: MonoBehaviour
{
	public WayPoint	next;
	
	private void OnDrawGizmosSelected()
	{
		WayPointPath wayPointPath = null;
		Transform parent = transform.parent;
		bool request = true;
		while (request)
		{
			if (parent != null)
			{
				wayPointPath = parent.GetComponent<WayPointPath>();
				if (wayPointPath != null)
				{
					request = false;
				}
				else
				{
					parent = parent.parent;
				}
			}
			else
			{
				request = false;
			}
		}
		
		// A waypoint that sits under a path but is not in that path's wayPoints array draws
		// nothing.
		if (wayPointPath != null && Array.IndexOf(wayPointPath.wayPoints, this) >= 0)
		{
			wayPointPath.OnDrawGizmosSelected();
		}
	}
}
