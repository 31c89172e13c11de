// Stand-in for NGUI (third-party Unity asset): NGUIText.ParseColor reads a six-digit hex colour (RRGGBB).
using UnityEngine;

public static class NGUIText
{
	public static Color ParseColor(string text)
	{
		return ParseColor(text, 0);
	}

	public static Color ParseColor(string text, int offset)
	{
		int r = (Hex(text[offset]) << 4) | Hex(text[offset + 1]);
		int g = (Hex(text[offset + 2]) << 4) | Hex(text[offset + 3]);
		int b = (Hex(text[offset + 4]) << 4) | Hex(text[offset + 5]);
		const float f = 1f / 255f;
		return new Color(f * r, f * g, f * b);
	}

	static int Hex(char ch)
	{
		if (ch >= '0' && ch <= '9') return ch - '0';
		if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
		if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
		return 0xF;
	}
}
