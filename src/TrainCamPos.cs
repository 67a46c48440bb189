/*
 * Drives a camera rig for a train: three cInter values (pitch, yaw, distance) are eased toward
 * targets and written onto the CamRotX, CamRotY and CamPosZ objects. Mouse input moves those
 * targets, and CamModeChange sets preset targets for each camera mode. UpdateTrainCam then places
 * the given camera either at a fixed anchor from CamPos or at FreeCamPos, aiming it at a target.
 * The toCam fields and the cInter values must stay in step, or the next mouse input jumps the
 * view.
 */
using UnityEngine;

public class TrainCamPos : MonoBehaviour
{
    public GameObject
        CamRotX;
    public GameObject
        CamRotY;
    public GameObject
        CamPosZ;

    public Transform
        FreeCamPos;

    /// <summary>
    /// Eased distance; toCamZ is its target, kept between 2 and 100 by FreeCamUpdate.
    /// </summary>
    cInter FreeCamLength = new cInter ();
    float toCamZ = 20f;

    /// <summary>
    /// Eased pitch (FreeCamX, applied about X) and yaw (FreeCamY, applied about Y); toCamX and
    /// toCamY are their targets.
    /// </summary>
    cInter FreeCamX = new cInter ();
    cInter FreeCamY = new cInter ();
    float toCamX = 0f;
    float toCamY = 0f;

    /// <summary>
    /// Only z is ever written, so CamPosZ always sits on its parent's local Z axis.
    /// </summary>
    Vector3
        free_cam_length_v = Vector3.zero;

    /// <summary>
    /// Indexed by CamPosIndex, which also selects the Define.eCamPos mode; UpdateTrainCam does
    /// nothing unless the index is within this array.
    /// </summary>
    public Transform[] CamPos;
    public int CamPosIndex;

    float change_time;

    /// <summary>
    /// Snaps all three cInter to the current targets with no easing, then applies them to the rig.
    /// </summary>
    void Init ()
    {
        FreeCamLength.Set( toCamZ);
        FreeCamX.Set ( toCamX);
        FreeCamY.Set ( toCamY);
        SetCamParam ();
    }

    void FreeCamUpdate ()
    {
        // Holding the right button adds mouse Y to the pitch target and mouse X to the yaw target,
        // each scaled by 0.3.
        if (Input.GetMouseButton ( 1) == true) {
            toCamX += Input.GetAxis ("MouseY") * 0.3f;
            toCamY += Input.GetAxis ("MouseX") * 0.3f;

            FreeCamX.Set (cInter.eInter.eSub, toCamX, 0.3f);
            FreeCamY.Set (cInter.eInter.eSub, toCamY, 0.3f);
        }

        if (Input.mouseScrollDelta.y != 0f) {
            // Each scroll step moves the target by 2, clamped to 2..100; for example, 3 with one
            // step forward gives 1, which is raised to 2.
            toCamZ -= Input.mouseScrollDelta.y * 2f;
            if (toCamZ < 2f) {
                toCamZ = 2f;
            }
            if (toCamZ >= 100f) {
                toCamZ = 100f;
            }
            FreeCamLength.Set (cInter.eInter.eSub, toCamZ, 0.3f);
        }

        // The rig is rewritten only while at least one cInter has not stopped, so an idle camera
        // costs no transform writes.
        if (FreeCamX.IsStop() == false ||
            FreeCamY.IsStop() == false ||
            FreeCamLength.IsStop() == false) {
            FreeCamX.UpDate ( cGameMgr.Instance.MgrUpdate);
            FreeCamY.UpDate ( cGameMgr.Instance.MgrUpdate);
            FreeCamLength.UpDate ( cGameMgr.Instance.MgrUpdate);
            SetCamParam ();
        }
    }

    void SetCamParam ()
    {
        CamRotX.transform.localRotation = Quaternion.Euler (new Vector3 (FreeCamX.Get (), 0f, 0f));
        CamRotY.transform.localRotation = Quaternion.Euler (new Vector3 (0f, FreeCamY.Get (), 0f));

        free_cam_length_v.z = FreeCamLength.Get ();
        CamPosZ.transform.localPosition = free_cam_length_v;
    }

    public void CamModeChange ( int cam_index)
    {
        // Entering free mode from another mode first snaps pitch and yaw to zero.
        if (CamPosIndex != cam_index &&
            cam_index == (int)Define.eCamPos.eFree) {
            toCamX = 0f;
            toCamY = 0f;

            FreeCamX.Set (toCamX);
            FreeCamY.Set (toCamY);
        }

        CamPosIndex = cam_index;

        switch ((Define.eCamPos)CamPosIndex) {
            case Define.eCamPos.eUp://上からちょい前
                FreeCamX.Set (cInter.eInter.eSub, -11.0f, change_time);
                // Picks +180 or -180 by the sign of the current yaw; for example, 30 goes to 180,
                // while -30 or 0 goes to -180.
                if (FreeCamY.Get () > 0.0f) {
                    FreeCamY.Set (cInter.eInter.eSub, 180.0f, change_time);
                } else {
                    FreeCamY.Set (cInter.eInter.eSub, -180.0f, change_time);
                }
                FreeCamLength.Set (cInter.eInter.eSub, 50f, change_time);

                // Copies the final targets back so later mouse input continues from this preset
                // instead of the old targets.
                toCamX = FreeCamX.GetLast ();
                toCamY = FreeCamY.GetLast ();
                toCamZ = FreeCamLength.GetLast ();
                break;
            case Define.eCamPos.eFront://正面
                FreeCamX.Set (cInter.eInter.eSub, 0f, change_time);
                FreeCamY.Set (cInter.eInter.eSub, 0f, change_time);
                FreeCamLength.Set (cInter.eInter.eSub, 25f, change_time);

                toCamX = FreeCamX.GetLast ();
                toCamY = FreeCamY.GetLast ();
                toCamZ = FreeCamLength.GetLast ();
                break;
            case Define.eCamPos.eFree:
                FreeCamX.Set (cInter.eInter.eSub, 0f, change_time);
                FreeCamY.Set (cInter.eInter.eSub, 0f, change_time);
                FreeCamLength.Set (cInter.eInter.eSub, 25f, change_time);

                toCamX = FreeCamX.GetLast ();
                toCamY = FreeCamY.GetLast ();
                toCamZ = FreeCamLength.GetLast ();
                break;
        }

        SetCamParam ();
    }

    public void UpdateTrainCam (Camera cam, Vector3 camTarget, TrainBody train_top)
    {
        if (cam != null) {
            // Top and driver modes use fixed anchors and roll the view by the negative wheel bank;
            // the other modes use the eased rig.
            if (0 <= CamPosIndex && CamPosIndex < CamPos.Length) {
                switch ((Define.eCamPos)CamPosIndex) {
                    case Define.eCamPos.eTop:
                    case Define.eCamPos.eDriver:
                        {
                            cam.transform.position = CamPos [CamPosIndex].position;

                            cam.transform.LookAt (camTarget);

                            cam.transform.localRotation *= Quaternion.Euler (new Vector3 (0, 0, -train_top.m_WheelBank.Get ()));
                            break;
                        }
                    case Define.eCamPos.eUp:
                        {
                            FreeCamUpdate();
                            cam.transform.position = FreeCamPos.position;
                            cam.transform.LookAt (camTarget);
                            break;
                        }
                    case Define.eCamPos.eFront:
                        {
                            FreeCamUpdate();
                            cam.transform.position =  FreeCamPos.position;
                            // Front and free modes aim at the train's NormCamPos rather than at
                            // camTarget.
                            cam.transform.LookAt ( train_top.NormCamPos.position);
                            break;
                        }
                    case Define.eCamPos.eFree:
                        {
                            FreeCamUpdate();
                            cam.transform.position =  FreeCamPos.position;
                            cam.transform.LookAt ( train_top.NormCamPos.position);
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Eases the rig and aims at an arbitrary target; cam and target are not null-checked.
    /// </summary>
    public void UpdateFreeCam (Transform cam, Transform target)
    {
        FreeCamUpdate();
        cam.position = FreeCamPos.position;
        cam.LookAt (target.position);
    }
}
