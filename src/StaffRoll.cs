/*
 * Runs the staff roll. Create swaps in the red nebula skybox, hides mYakei, calls InitTransform
 * with the comic frame tree and StaffTree, sets up the staff roll camera from the main camera's
 * textures and turns that camera to 150 degrees of yaw. Show starts the scroll. Each Update then
 * moves StaffTree upward and slowly yaws the camera, both five times faster while the SpeedUp key
 * is held. IsEnd reports when scrolling has stopped, and Remove calls InitTransform with this
 * object, hides the tree and removes the camera setup.
 */
using UnityEngine;

public class StaffRoll : MonoBehaviour {
    public StaffrollCam mStaffrollCam;
    public GameObject StaffTree;
    public float AddRotY;
    Vector3 rot;
    public OpLogo mLogo;
    public Material RedSkyBoxMat;

    Vector3 staff_tree_pos = new Vector3();

    public float AddPosY;

    public void Create()
    {
        if (RedSkyBoxMat == null) {
            RedSkyBoxMat = Resources.Load<Material>("Sky/Space_Nebula_Red");
        }
        SingletonMonoBehaviour<cGameMgr>.Instance.StopTrainSound = true;
        RenderSettings.skybox = RedSkyBoxMat;

        if (SingletonMonoBehaviour<cGameMgr>.Instance.mYakei != null) {
            SingletonMonoBehaviour<cGameMgr>.Instance.mYakei.gameObject.SetActive(false);
        }
        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.ComicKomaTree.transform, StaffTree.transform);
        SingletonMonoBehaviour <cGameMgr>.Instance.mMainCamera.transform.localRotation = Quaternion.identity;

        mStaffrollCam.Create(SingletonMonoBehaviour<cGameMgr>.Instance.mMainCamera.m_LastTex, SingletonMonoBehaviour<cGameMgr>.Instance.mMainCamera.m_depthTex);

        AddRotY = 1f;
        // rot is kept as a field so that Update can keep adding to the same yaw from 150.
        rot.y = 150f;
        SingletonMonoBehaviour<cGameMgr>.Instance.mMainCamera.transform.localRotation = Quaternion.Euler(rot);

        InitObject();
    }

    public void Remove()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, StaffTree.transform);
        StaffTree.SetActive(false);
        mStaffrollCam.Remove();
    }

    void InitObject()
    {
        // Starting 1200 below zero at 108 per DeltaTime unit, the tree needs (12000 + 1200) / 108,
        // about 122 units, to reach the stop height, or about 24 units at five times the speed.
        staff_tree_pos.y = -1200f;
        UpdateStaffTreePos();
    }

    void UpdateStaffTreePos()
    {
        StaffTree.transform.localPosition = staff_tree_pos;
    }

    public void Show()
    {
        // Scrolling only runs while AddPosY is non-zero, so this call is what starts it, and
        // Update then overwrites the value every frame with the speed for the current key state.
        AddPosY = 108f;
        SingletonMonoBehaviour<cGameMgr>.Instance.mMainCamera.transform.localPosition = Vector3.zero;
    }

    public void ShowLogo()
    {
        StartCoroutine(mLogo.Show());
    }

    public bool IsEnd()
    {
        // This is also true before Show has been called, because AddPosY starts at 0.
        return AddPosY <= 0f;
    }

    void Update()
    {
        if (mLogo != null) {
            mLogo.LogoUpdate();
        }
        if (AddPosY != 0f) {
            if (Input.GetKey(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[0].SpeedUp)) {
                AddPosY = 108f * 5f;
            } else {
                AddPosY = 108f;
            }
            staff_tree_pos.y += AddPosY * SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime;
            UpdateStaffTreePos();
            // Once the tree passes 12000 the rate is set to zero, which stops the scroll and makes
            // IsEnd return true.
            if (StaffTree.transform.localPosition.y >= 12000f) {
                AddPosY = 0f;
            }
        }

        // Nothing in this class sets AddRotY back to zero, so after Create the camera keeps
        // turning.
        if (AddRotY != 0f) {
            if (Input.GetKey(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[0].SpeedUp)) {
                AddRotY = 0.5f * 5f;
            } else {
                AddRotY = 0.5f;
            }
            rot.y += AddRotY * SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime;
            SingletonMonoBehaviour<cGameMgr>.Instance.mMainCamera.transform.localRotation = Quaternion.Euler(rot);
        }
    }
}
