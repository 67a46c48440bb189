/*
 * Reads the bone transforms of a SkinnedMeshRenderer into BoneList, falling back to this object's
 * own renderer, and copies parent's bone array onto the to renderer so both use the same skeleton.
 */
using UnityEngine;

public class SkiningMeshInfo : MonoBehaviour {
    public SkinnedMeshRenderer parent;
    public SkinnedMeshRenderer to;

    public Transform[] BoneList;

    private void _GetBone()
    {
        if (parent == null) {
            parent = GetComponent<SkinnedMeshRenderer>();
        }

        if (parent == null) {
            return;
        }

        BoneList = parent.bones;
    }

    private void _CopyBone()
    {
        if (to == null) {
            return;
        }

        // parent must already be set, for example by _GetBone, because only to is checked here.
        to.bones = parent.bones;
    }

}
