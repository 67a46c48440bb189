/*
 * Marks a selectable train object with its list index and its TrainBody.
 */
using UnityEngine;

public class SelectTrain : MonoBehaviour {
    public int Index;

    public TrainBody Body;
}
