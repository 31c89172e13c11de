namespace OBMEREX.Network
{
  /// <summary>
  /// Turns a WebSocket message into the text sent (HttpConnection has its own byte[] variant).
  /// </summary>
  public interface IRequestParser
  {
    string Serialize(WebSocketParam.RequestParamBase obj);
  }
}
