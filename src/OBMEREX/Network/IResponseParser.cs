namespace OBMEREX.Network
{
  /// <summary>
  /// Reads the response part of a WebSocket message (HttpConnection has its own variant).
  /// </summary>
  public interface IResponseParser
  {
    T Deserialize<T>(string text) where T : WebSocketParam.ResponseParamBase;
  }
}
