/*
 * Provides static helpers for evaluating quadratic and cubic Bézier curves. It also copies world
 * poses between matching hierarchies and fetches or adds a component.
 */
using UnityEngine;

public class BCR_TPS_Utility {
	/// <summary>
	/// Quadratic Bézier: the curve passes through a at t 0 and c at t 1, while b only pulls it. At
	/// t 0.5 the result is 0.25a + 0.5b + 0.25c.
	/// </summary>
	public static Vector3 CalcSpline ( Vector3 a, Vector3 b, Vector3 c, float t ) {
		float tt = t * t;

		float m = 1.0f - t;
		float mm = m * m;
		float mt2 = 2.0f * m *t;

		Vector3 ret;
		ret.x = mm * a.x + mt2 * b.x + tt * c.x;
		ret.y = mm * a.y + mt2 * b.y + tt * c.y;
		ret.z = mm * a.z + mt2 * b.z + tt * c.z;
		return ret;
	}
	
	/// <summary>
	/// Cubic Bézier. At t 0.5 the result is 0.125a + 0.375b + 0.375c + 0.125d.
	/// </summary>
	public static Vector3 CalcBezier ( Vector3 a, Vector3 b, Vector3 c, Vector3 d, float t ) {
		float tt = t * t;
		float ttt = tt * t;
		
		float m = 1.0f - t;
		float mm = m * m;
		float mmm = mm * m;
		float mmt3 = 3.0f * mm * t;
		float mtt3 = 3.0f * m * tt;
		
		Vector3 ret;
		ret.x = mmm * a.x + mmt3 * b.x + mtt3 * c.x + ttt * d.x;
		ret.y = mmm * a.y + mmt3 * b.y + mtt3 * c.y + ttt * d.y;
		ret.z = mmm * a.z + mmt3 * b.z + mtt3 * c.z + ttt * d.z;
		return ret;
	}

	public static void CopyPose(Transform a_from, Transform a_to) {
		
		a_to.position = a_from.position;
		a_to.rotation = a_from.rotation;
		
		// Descendants are matched by relative path, such as "Arm/Hand". A name missing in a_to is
		// skipped, while its children are still searched.
		foreach(Transform c_child in a_from) {
			
			CopyPoseSub(c_child, "", a_to);
		}
	}

	private static void CopyPoseSub(Transform a_from, string a_path, Transform a_to) {
		
		Transform targetTrnasform = a_to.Find(a_path + a_from.name);
		if(targetTrnasform != null) {

			// World position and rotation are copied, so matching pose holds even when parent
			// scales differ.
			targetTrnasform.position = a_from.position;
			targetTrnasform.rotation = a_from.rotation;
		}

		foreach(Transform c_child in a_from) {
			
			CopyPoseSub(c_child, a_path + a_from.name + "/", a_to);
		}
		return;
	}

	/// <summary>
	/// Returns the existing component if the object already has one, so repeated calls never stack
	/// duplicates.
	/// </summary>
	public static T GetOrAddComponent<T>(GameObject a_go) where T : Component {
		T result = a_go.GetComponent<T>();
		if(result == null) {
			result = a_go.AddComponent<T>();
		}
		return result;
	}
}
