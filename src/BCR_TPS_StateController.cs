/// <summary>
/// Runs a state machine over integer state ids that are registered with EntryState, each mapped to
/// a BCR_TPS_StateObject holding its functions and priority. Update adds to the state timer, runs
/// the current state's pre-update, applies any transition reserved by SetNextState and then runs
/// the update of the state that is now current. SetState(int) switches immediately instead. Every
/// switch first asks the old state's end function; only if it agrees are the timer and completion
/// flag reset and the new state started. Unknown ids resolve to the shared NullState with id -1,
/// which is also the initial state.
/// </summary>
public class BCR_TPS_StateController
{
	/// <summary>
	/// Shared by every controller; it has no functions, priority 0 and id -1, so GetCurrentState
	/// reports -1 before the first transition.
	/// </summary>
	private static readonly BCR_TPS_StateObject NullState = new BCR_TPS_StateObject(-1, 0, null, null, null, null);

	private object m_target;
	private BCR_TPS_StateObject m_currentState;
	private BCR_TPS_StateObject m_nextState;

	private System.Collections.Generic.Dictionary<int, BCR_TPS_StateObject> m_stateTable = new System.Collections.Generic.Dictionary<int, BCR_TPS_StateObject>();

	/// <summary>
	/// Seconds accumulated since the last successful transition; SetState resets it to zero.
	/// </summary>
	private float m_stateTime;
	/// <summary>
	/// Handed to the old state's end function; it comes from SetNextState's argument, or is true
	/// when SetState(int) forces a change.
	/// </summary>
	private bool m_stateCompleted;

	//////////////////////////////////////////////////////////////////

	public BCR_TPS_StateController(object a_target)
	{
		m_target = a_target;

		// 初期時はnull状態
		m_currentState = NullState;
	}

	//================================================================//

	public void EntryState(int a_state, int a_priority
		, BCR_TPS_StateObject.StartFunction a_startFunction
		, BCR_TPS_StateObject.UpdateFunction a_updateFunction
		, BCR_TPS_StateObject.EndFunction a_endFunction)
	{
		EntryState(a_state, a_priority, a_startFunction, null, a_updateFunction, a_endFunction);
	}

	public void EntryState(int a_state, int a_priority
		, BCR_TPS_StateObject.StartFunction a_startFunction
		, BCR_TPS_StateObject.UpdateFunction a_preUpdateFunction
		, BCR_TPS_StateObject.UpdateFunction a_updateFunction
		, BCR_TPS_StateObject.EndFunction	a_endFunction)
	{
		BCR_TPS_StateObject state = new BCR_TPS_StateObject(a_state, a_priority, a_startFunction, a_preUpdateFunction, a_updateFunction, a_endFunction);
		// Dictionary.Add throws if the same id is registered twice.
		m_stateTable.Add(state.GetState(), state);
	}

	public void Update(float a_deltaTime)
	{
		m_stateTime += a_deltaTime;

		// The pre-update belongs to the state that was current before any reserved switch in this
		// tick.
		m_currentState.PreUpdate();

		// 予約してあるステートがあれば
		if (m_nextState != null)
		{
			// 現在のステートを更新
			SetState(m_nextState);
			m_nextState = null;
		}

		m_currentState.Update();
	}

	/// <summary>
	/// When the end function refuses, this returns false and leaves the current state, timer and
	/// flag unchanged; otherwise the new state's Start receives the old state.
	/// </summary>
	private bool SetState(BCR_TPS_StateObject a_newState)
	{
		BCR_TPS_StateObject prevState = null;

		if (m_currentState != null)
		{
			// ステートが終了できない
			if (m_currentState.End(a_newState, m_stateCompleted, m_target) == false)
			{
				return false;
			}

			prevState = m_currentState;
		}

		m_currentState = a_newState;
		m_stateCompleted = false;
		m_stateTime = 0.0f;

		m_currentState.Start(prevState, m_target);

		return true;
	}

	/// <summary>
	/// 客観的に状態を変化させる場合暗に許可する
	/// </summary>
	public void SetState(int a_state)
	{
		BCR_TPS_StateObject newState = GetStateObject(a_state);

		m_stateCompleted = true;

		// 現在遷移者しかステート遷移できないので
		// 値を外部から設定できる際は必ずタイミングを見計らって設定する必要がある
		m_nextState = null;

		SetState(newState);
	}

	/// <summary>
	/// ステート更新を予約する
	/// </summary>
	public bool SetNextState(int a_state, bool a_completed)
	{
		BCR_TPS_StateObject newState = GetStateObject(a_state);

		if (m_nextState != null)
		{
			// Reserved priority 5 against a new priority 3 gives -2, so the request is refused;
			// equal priorities let the later request replace the earlier one.
			int deltaPriority = newState.GetPriority() - m_nextState.GetPriority();

			// 優先度が予約ステートより低い場合は、ステート遷移をしない
			if (deltaPriority < 0)
			{
				return false;
			}
		}

		m_nextState = newState;
		m_stateCompleted = a_completed;

		return true;
	}

	public BCR_TPS_StateObject GetStateObject(int a_state)
	{
		BCR_TPS_StateObject state;

		// ステートが存在しない場合、NullState扱いとする
		if (m_stateTable.TryGetValue(a_state, out state))
		{
			return state;
		}

		return NullState;
	}

	//================================================================//

	public BCR_TPS_StateObject GetCurrentStateObject()
	{
		return m_currentState;
	}

	public int GetCurrentState()
	{
		return m_currentState.GetState();
	}

	public BCR_TPS_StateObject GetNextStateObject()
	{
		return m_nextState;
	}

	public float GetTime()
	{
		return m_stateTime;
	}

	//================================================================//

	public void AddStartCallback(int a_stateId, BCR_TPS_StateObject.StateCallback a_callback)
	{
		BCR_TPS_StateObject state = GetStateObject(a_stateId);

		if (state != null)
		{
			state.AddStartCallback(a_callback);
		}
	}

	public void RemoveStartCallback(int a_stateId, BCR_TPS_StateObject.StateCallback a_callback)
	{
		BCR_TPS_StateObject state = GetStateObject(a_stateId);

		if (state != null)
		{
			state.RemoveStartCallback(a_callback);
		}
	}

	public void AddEndCallback(int a_stateId, BCR_TPS_StateObject.StateCallback a_callback)
	{
		BCR_TPS_StateObject state = GetStateObject(a_stateId);

		if (state != null)
		{
			state.AddEndCallback(a_callback);
		}
	}

	public void RemoveEndCallback(int a_stateId, BCR_TPS_StateObject.StateCallback a_callback)
	{
		BCR_TPS_StateObject state = GetStateObject(a_stateId);

		if (state != null)
		{
			state.RemoveEndCallback(a_callback);
		}
	}
}
