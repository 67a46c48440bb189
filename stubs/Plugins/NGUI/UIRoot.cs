// Stand-in of NGUI (UIRoot), written from the callers in src/ (a field type only).
using UnityEngine;

public class UIRoot : MonoBehaviour { }
