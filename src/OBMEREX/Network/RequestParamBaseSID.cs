/*
 * Stamps the shared session id from RequestSetting into the serialized sid field at construction,
 * and again whenever HttpConnection.Retry calls SetupSessionID.
 */
namespace OBMEREX.Network
{
  public abstract class RequestParamBaseSID : HttpConnection.RequestParamBase
  {
    public string sid;

    public RequestParamBaseSID()
    {
      SetupSessionID();
    }

    public override void SetupSessionID()
    {
      sid = RequestSetting.GetSessionId();
    }

    public override string ToString()
    {
      return LitJson.JsonMapper.ToJson(this);
    }
  }
}
