/*
 * Holds a public BoxCollider reference, col, and has no behaviour.
 */
using UnityEngine;

public class TrainLength : MonoBehaviour 
{
    public BoxCollider col;
}
