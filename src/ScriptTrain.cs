/*
 * Holds a train organisation for scripted control, setting CPU flag 16u on its mBtlTrain and
 * creating a new cInter for speed.
 */
using System;
using UnityEngine;

#region ScriptTrain
[Serializable]
public class ScriptTrain
{
    public TrainOrg org;
    public cInter speed;

    public ScriptTrain(TrainOrg _org)
    {
        org = _org;        
        org.mBtlTrain.SetCPUFlg(16u, true);
        speed = new cInter();
    }
}
#endregion
