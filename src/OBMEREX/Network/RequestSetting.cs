/*
 * Holds the process-wide session id and user id that request params copy when they are built;
 * later changes reach only new params, or sid through a Retry.
 */
namespace OBMEREX.Network
{
  public class RequestSetting
  {
    private static string m_sid;
    private static int m_uid;

    public static void SetSessionId(string sid)
    {
      m_sid = sid;
    }

    public static string GetSessionId()
    {
      return m_sid;
    }

    public static void SetUserId(int uid)
    {
      m_uid = uid;
    }

    public static int GetUserId()
    {
      return m_uid;
    }
  }
}
