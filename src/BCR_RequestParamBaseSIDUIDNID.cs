using OBMEREX.Network;

/// <summary>
/// Request of a command inside a session: sid and uid, plus nid, a number given to each new request.
/// A retry sends the same request again with the current sid and uid and the same nid, so the server
/// can tell a repeated request from a new one.
/// </summary>
public abstract class BCR_RequestParamBaseSIDUIDNID : RequestParamBaseSIDUID
{
	private static int s_nid = 0;

	public int nid;

	public BCR_RequestParamBaseSIDUIDNID()
	{
		nid = ++s_nid;
	}

	public override void SetupSessionID()
	{
		base.SetupSessionID();
		uid = RequestSetting.GetUserId();
	}
}
