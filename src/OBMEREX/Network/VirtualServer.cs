namespace OBMEREX.Network
{
  /// <summary>
  /// Offline stand-in for the server, used by HttpConnection while switched on: each request is
  /// answered on the next Update with an empty success.
  /// </summary>
  public class VirtualServer
  {
    private static bool mEnabled = false;
    private static VirtualServer mInstance = new VirtualServer();

    private bool mDone = true;
    private string mResponse = null;

    public static VirtualServer Instance
    {
      get { return mInstance; }
    }

    public static bool GetVirtualServer()
    {
      return mEnabled;
    }

    public static void SetVirtualServer(bool flag)
    {
      mEnabled = flag;
    }

    public void StartRequest(HttpConnection.RequestParamBase param)
    {
      mDone = false;
      mResponse = null;
    }

    public void Update()
    {
      if (mDone)
        return;
      mResponse = "{\"error\":\"0\"}";
      mDone = true;
    }

    public bool IsDone()
    {
      return mDone;
    }

    public string GetResponse()
    {
      return mResponse;
    }
  }
}
