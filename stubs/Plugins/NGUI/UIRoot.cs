// Stand-in for NGUI (third-party Unity asset): UIRoot, the root of a UI hierarchy (found by callers).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
