// Stand-in of the LensDirtiness effect (LensDirtiness), written from the callers in src/ (a field type only).
using UnityEngine;

public class LensDirtiness : MonoBehaviour { }
