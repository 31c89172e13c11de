using UnityEngine;

/// <summary>
/// The project's label component; it is used as an NGUI UILabel throughout.
/// </summary>
public class OBMEREX_UILabel : UILabel
{
}
