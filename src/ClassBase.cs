using UnityEngine;

/// <summary>
/// Empty serializable base so managers share one MonoBehaviour parent type.
/// </summary>
[System.Serializable]
public class ClassBase : MonoBehaviour
{

}
