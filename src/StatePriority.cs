/// <summary>
/// Priority of a state of BCR_TPS_StateController; a pending state of higher priority is not
/// replaced by one of lower priority.
/// </summary>
public enum StatePriority
{
	Low,
	Default,
	High,
}
