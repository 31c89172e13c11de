// Stand-in for the F.O.X SDK (third-party Unity asset): conversion and analytics calls that are accepted
// and send nothing.
using UnityEngine;

public static class FoxPlugin
{
	public static void sendConversion(string url) { }
	public static void sendLtv(int conversionId) { }
	public static void addParameter(string name, string value) { }
	public static void sendEvent(string eventName) { }
	public static void sendEventPurchase(string eventName, string param1, string param2, string param3, string sku,
		string itemName, double price, int quantity, string currency) { }
}

/// <summary>The session component the SDK wants on a live object; it reports nothing.</summary>
public class FoxAnalyticsSession : MonoBehaviour
{
}
