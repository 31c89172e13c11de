/*
 * Adds the user id from RequestSetting, read only once at construction, to the session-id request
 * fields.
 */
namespace OBMEREX.Network
{
  public abstract class RequestParamBaseSIDUID : RequestParamBaseSID
  {
    public int uid;

    public RequestParamBaseSIDUID()
    {
      uid = RequestSetting.GetUserId();
    }

    public override string ToString()
    {
      return LitJson.JsonMapper.ToJson(this);
    }
  }
}
