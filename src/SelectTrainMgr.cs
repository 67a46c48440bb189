/*
 * Keeps the selectable trains in a list so that Hide can deactivate all of their game objects at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectTrainMgr : MonoBehaviour {
    public List<SelectTrain> TrainList = new List<SelectTrain>();

    public void Hide()
    {
        for (int i = 0; i < TrainList.Count; ++i) {
            TrainList[i].gameObject.SetActive(false);
        }
    }
}
