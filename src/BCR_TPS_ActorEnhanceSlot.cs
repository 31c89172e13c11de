/*
 * Holds one actor enhancement record: owner id, type, value, duration, end time and name.
 */
using UnityEngine;

public class BCR_TPS_ActorEnhanceSlot {

	public int ownerId;
	public BCR_TPS_ActorEnhanceType type;
	public float value;
	public float duration;
	public float endTime;
	public string name;

	public BCR_TPS_ActorEnhanceSlot(){
		// A new slot starts in the same state as a cleared one, with type None and a null name.
		Clear();
	}

	public void Clear(){
		ownerId = 0;
		type = BCR_TPS_ActorEnhanceType.None;
		value = 0.0f;
		duration = 0.0f;
		endTime = 0.0f;
		name = null;
	}

}
