/*
 * Joins this group's paths to the paths of the next group, and can rescale node distances so that
 * every path matches the first path's total length. In Start each path is walked from inNode along
 * forwardNode up to outNode. With adjustment on, the first path's summed forward distance becomes
 * the target, and each later path's node distances are scaled proportionally. Path i is then
 * linked to path i of m_next, for as many paths as m_next has.
 */
using UnityEngine;

/// <summary>
/// パス情報の親となるクラス.
/// </summary>
public class BCR_TPS_PathGroup : MonoBehaviour
{
	[SerializeField]
	private BCR_TPS_PathGroup m_next;
	[SerializeField]
	private Path[] m_pathList;
	[SerializeField]
	private bool m_pathDistanceAdjustment;

#region MonoBehavior
			
	void Awake()
	{
	}
			
	void Start()
	{
		var sumOfPath = 0f;
		for (var pathNum = 0; pathNum < m_pathList.Length; pathNum++)
		{
			var path = m_pathList[pathNum];
			if (m_pathDistanceAdjustment)
			{
				if (pathNum == 0)
				{
					sumOfPath = 0f;
					for (var node = path.inNode; node != path.outNode; node = node.forwardNode)
					{
						// A null node before outNode means the chain is broken; the log and return
						// skip every remaining path, including its linking.
						if (node == null)
						{
							Debug.LogError("Disconnect Path = " + pathNum);
							return;
						}
						sumOfPath += node.GetMoveDistance(BCR_TPS_Direction.Forward);
					}
				}
				else
				{
					float sumOfTempPath = 0;
					for (var node = path.inNode; node != path.outNode; node = node.forwardNode)
					{
						if (node == null)
						{
							Debug.LogError("Disconnect Path = " + pathNum);
							return;
						}
						sumOfTempPath += node.GetMoveDistance(BCR_TPS_Direction.Forward);
					}
					for (var node = path.inNode; node != path.outNode; node = node.forwardNode)
					{
						var moveDistance = node.GetMoveDistance(BCR_TPS_Direction.Forward);
						// Example: with a target of 30, a path whose nodes measure 5 and 15 (total
						// 20) becomes 7.5 and 22.5, which again totals 30.
						var adjustDistance = sumOfPath * (moveDistance / sumOfTempPath);
						node.SetMoveDistance(BCR_TPS_Direction.Forward, adjustDistance);
					}
				}
			}
			// Paths beyond m_next's count stay unlinked.
			if (m_next != null && pathNum < m_next.m_pathList.Length)
			{
				var nextPath = m_next.m_pathList[pathNum];
				path.outNode.forwardNode = nextPath.inNode;
				nextPath.inNode.backNode = path.outNode;
				// Links are set up only after the forward and back references between the groups
				// are in place.
				path.inNode.SetupLink(BCR_TPS_Direction.Back);
				path.outNode.SetupLink(BCR_TPS_Direction.Forward);
			}
		}
	}

	void Update()
	{
	}

#endregion

	[System.Serializable]
	public class Path
	{
		public BCR_TPS_PathNode inNode;
		public BCR_TPS_PathNode outNode;
	}
}
