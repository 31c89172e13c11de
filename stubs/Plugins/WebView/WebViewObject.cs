// Stand-in for unity-webview (third-party Unity asset): WebViewObject keeps the URL (the address it would load,
// mapped as WWW maps it), margins and visibility it is given; there is no browser, so no page is loaded or shown.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public delegate void Callback(string msg);

	public string url { get; private set; }
	public bool visibility { get; private set; }
	public int marginLeft { get; private set; }
	public int marginTop { get; private set; }
	public int marginRight { get; private set; }
	public int marginBottom { get; private set; }

	public void Init(Callback cb) { }

	public void LoadURL(string url) { this.url = EngineHost.MapUrl(url); }

	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
	}

	public void SetVisibility(bool v) { visibility = v; }
}
