/*
 * Drives a left/right option selector. Create adds one column button per entry; Init sets the
 * callback, the text ids and the starting index. The Left and Right buttons step SelIndex without
 * wrapping, slide the old and new labels across through Per, rescale the columns so only the
 * selected one looks normal, and then call the change callback.
 */
using System.Collections.Generic;

using UnityEngine;

public class UI_TreeSel : MonoBehaviour
{
    public UILabel TitleLabel;
    public UI_OverBtn Left;
    public UI_OverBtn Right;

    public UIPanel Panel;
    public UIGrid ClumGrid;
    public UI_OverBtn ClumBtn;

    public List<UI_OverBtn> ClumBtnList = new List<UI_OverBtn>();

    public Transform LabelTree;
    public UILabel LabelA;
    public UILabel LabelB;

    cInter Per = new cInter();

    /// <summary>
    /// Stays in 0 to ClumBtnList.Count - 1; the text shown is message LangIndex + SelIndex in group
    /// 2.
    /// </summary>
    public int SelIndex;
    public int OldSelIndex;

    private System.Action OnChangeCB;
    public List<SelectEntity> SelList;

    /// <summary>
    /// Spacing between the old and new label during the slide.
    /// </summary>
    public int LabelW = 240;
    private int TitleIndex;
    private int LangIndex;
    Vector3 v = Vector3.zero;
    void Awake()
    {
        Left.HoverChkPressEvent = OnLeft;
        Right.HoverChkPressEvent = OnRight;
    }

    void Update()
    {
        if (Per.IsStop() == false)
        {
            Per.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime);
            UpdateLabelTree();
        }
    }

    void UpdateLabelTree()
    {
        v.x = Per.Get();
        LabelTree.transform.localPosition = v;
    }

    void OnLeft()
    {
        // Presses are ignored while a slide is running.
        if (Per.IsStop() == false) return;

        if(SelIndex > 0)
        {
            OldSelIndex = SelIndex;
            LabelB.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, LangIndex + OldSelIndex);
            SelIndex--;
            InitLabel();
        }
    }

    void OnRight()
    {
        if (Per.IsStop() == false) return;

        if(SelIndex < ClumBtnList.Count - 1)
        {
            OldSelIndex = SelIndex;
            LabelB.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, LangIndex + OldSelIndex);
            SelIndex++;
            InitLabel();
        }
    }

    void InitLabel()
    {
        // With LabelW 240, moving right from 2 to 3 gives sa -240: LabelA starts at 240 and the
        // tree slides from 0 to -240, leaving LabelA at 0 and LabelB at -240.
        int sa = (OldSelIndex - SelIndex) * LabelW;

        LabelA.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, LangIndex + SelIndex);
        LabelB.transform.localPosition = Vector3.zero;
        LabelA.transform.localPosition = new Vector3(-sa, 0.0f, 0.0f);
        LabelB.gameObject.SetActive(true);

        Per.Set(cInter.eInter.eSub, 0.0f, sa, 0.1f);
        UpdateClum();

        SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
        // OnChangeCB comes from Init, so Init has to run before the first press.
        OnChangeCB();
    }

    void UpdateClum()
    {
        for(int i = 0; i < ClumBtnList.Count; i++)
        {
            if(i == SelIndex) ClumBtnList[i].ScaleEnd();
            else ClumBtnList[i].ScaleStart();
        }
    }

    /// <summary>
    /// Each call adds a button per entry to the existing list.
    /// </summary>
    public void Create(List<SelectEntity> p)
    {
        SelList = p;

        for(int i = 0; i < SelList.Count; i++)
        {
            var o = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<UI_OverBtn>(ClumBtn);
            o.gameObject.SetActive(true);
            SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(ClumGrid.transform, o.transform);

            ClumBtnList.Add(o);
        }
    }

    public void Init(System.Action change_cb, int sel_index, int old_index, int lang_index, int title_index)
    {
        OnChangeCB = change_cb;
        LangIndex = lang_index;
        TitleIndex = title_index;

        SelIndex = sel_index;
        OldSelIndex = old_index;
        // Resets the slide and hides LabelB until the first move; UpdateClum only touches buttons
        // already made by Create.
        Per.Set(0.0f);
        LabelB.gameObject.SetActive(false);

        UpdateClum();
        ChangeLangage();
    }

    public void ChangeLangage()
    {
        TitleLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, TitleIndex);
        LabelA.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, LangIndex + SelIndex);
    }
}
