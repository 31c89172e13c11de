/// <summary>
/// Holds one state's id and priority, its optional start, pre-update, update and end functions, and
/// multicast start and end callbacks for BCR_TPS_StateController. Start runs the start function
/// with the previous state's id, then the start callbacks with the controller's target. End asks
/// the end function whether leaving is allowed, and only if it is does it run the end callbacks.
/// Any function left null is skipped.
/// </summary>
public class BCR_TPS_StateObject
{
	public delegate void StartFunction(int a_prevState);
	public delegate void UpdateFunction();
	public delegate bool EndFunction(int a_nextState, bool a_stateCompleted, int a_priority);
	public delegate void StateCallback(object a_target);

	private int m_state;
	private int m_priority;

	private StartFunction		m_startFunction;
	private UpdateFunction		m_preUpdateFunction;
	private UpdateFunction		m_updateFunction;
	private EndFunction			m_endFunction;

	private StateCallback		m_startCallbacks;
	private StateCallback		m_endCallbacks;
	
	public BCR_TPS_StateObject(int a_state, int a_priority, StartFunction a_startFunction, UpdateFunction a_preUpdateFunction, UpdateFunction a_updateFunction, EndFunction a_endFunction)
	{
		m_state = a_state;
		m_priority = a_priority;
		m_startFunction = a_startFunction;
		m_preUpdateFunction = a_preUpdateFunction;
		m_updateFunction = a_updateFunction;
		m_endFunction = a_endFunction;
	}

	public void Start(BCR_TPS_StateObject a_prevState, object a_target)
	{
		if (m_startFunction != null)
		{
			// A missing previous state is reported to the start function as -1.
			int prevState = a_prevState != null ? a_prevState.GetState() : -1;
			m_startFunction(prevState);
		}
		if (m_startCallbacks != null)
		{
			m_startCallbacks(a_target);
		}
	}

	public void PreUpdate()
	{
		if (m_preUpdateFunction != null)
		{
			m_preUpdateFunction();
		}
	}

	public void Update()
	{
		if (m_updateFunction != null)
		{
			m_updateFunction();
		}
	}

	public bool End(BCR_TPS_StateObject a_nextState, bool a_stateCompleted, object a_target)
	{
		if (m_endFunction != null)
		{
			// The end function receives the priority difference, next minus current: a current
			// priority of 2 and a next priority of 5 give 3.
			int priority = a_nextState.GetPriority() - m_priority;

			// A false return vetoes the switch, and the end callbacks are then skipped.
			if (m_endFunction(a_nextState.GetState(), a_stateCompleted, priority) == false)
			{
				return false;
			}
		}
		// End callbacks run even when no end function is set.
		if (m_endCallbacks != null)
		{
			m_endCallbacks(a_target);
		}

		return true;
	}

	public int GetState()
	{
		return m_state;
	}

	public int GetPriority()
	{
		return m_priority;
	}

	public void AddStartCallback(StateCallback a_callback)
	{
		// Delegate combination: adding the same callback twice makes it run twice, and each
		// removal drops one occurrence.
		m_startCallbacks += a_callback;
	}

	public void RemoveStartCallback(StateCallback a_callback)
	{
		m_startCallbacks -= a_callback;
	}

	public void AddEndCallback(StateCallback a_callback)
	{
		m_endCallbacks += a_callback;
	}

	public void RemoveEndCallback(StateCallback a_callback)
	{
		m_endCallbacks -= a_callback;
	}
}
