/*
 * Holds shared label colour values; each bracketed hex tag carries the same RGB as its matching
 * Color, e.g. 1e is 30, and 30/255 is about 0.1176.
 */
using UnityEngine;

public class BCR_UI_DEFINE {

	public static readonly string LABEL_TAG_WARNNING = "[ff1e1e]";
	public static readonly string LABEL_TAG_GIFT = "[00c8e6]";
	public static readonly string LABEL_TAG_CORRECTION = "[00ff6b]";
	public static readonly Color LABEL_COLOR_WARNNING = new Color(1.0f,0.11764706f,0.11764706f);
	public static readonly Color LABEL_COLOR_GIFT = new Color(0.0f,0.78431374f,0.9019608f);
	public static readonly Color LABEL_COLOR_CORRECTION = new Color(0.0f,1.0f,0.41960785f);
	public static readonly float ALPHA_BUTTON_DISAVLE = 0.23529412f;

}
