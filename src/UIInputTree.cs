/*
 * Base class for nested input windows that form a chain through ChildTree. Each input handler
 * forwards to the child, so the deepest window decides, and a window with no child returns true.
 * SetChild draws the child's panels above this window's first panel and passes the shared
 * background sprite down; DelChild takes the sprite back. mMode holds 0 for active, 1 for ended
 * and -1 for deactivated.
 */
using UnityEngine;

public class UIInputTree : MonoBehaviour {
	public UIPanel ParentPanel;
	public UIPanel[] ChildPanel;

	public UI2DSprite BG;

	[Button("SearchPanel", "初期化")]
	public int _search_panel;

	public UIInputTree ChildTree;

	public int mMode;

	public  void SearchPanel()
	{
		// Panels are found in hierarchy order; with parent depth 5, child panels get depths 15,
		// 16, 17 and so on, and sortingOrder follows the same rule.
		ChildPanel = this.GetComponentsInChildren<UIPanel>();
        if (ParentPanel != null)
        {
            for (int i = 0; i < ChildPanel.Length; i++)
            {
                ChildPanel[i].depth = ParentPanel.depth + 10 + i;
                ChildPanel[i].sortingOrder = ParentPanel.sortingOrder + 10 + i;
            }
        }
    }

	public void SetParentPanel(UIPanel parent)
	{
		ParentPanel = parent;
        // Uses ChildPanel as already filled and does not search for panels again.
        if (ParentPanel != null)
        {
            for (int i = 0; i < ChildPanel.Length; i++)
            {
                ChildPanel[i].depth = ParentPanel.depth + 10 + i;
                ChildPanel[i].sortingOrder = ParentPanel.sortingOrder + 10 + i;
            }
        }
    }

	public void SetChild(UIInputTree child)
	{
		ChildTree = child;
		
		if (ChildTree == null) {
			Debug.LogError("Child Null!!");
			return;
		}
		
		// The child is layered only when this window has at least one panel.
		if ((ChildPanel != null) && (ChildPanel.Length > 0)) ChildTree.SetParentPanel(ChildPanel[0]);

		
		
		if (BG != null) {
			if ((ChildTree.ChildPanel != null) && (ChildTree.ChildPanel.Length > 0)) {
				// BG moves under the child's first panel, or under the child itself when it has
				// none, and is placed at z 10.
				SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(ChildTree.ChildPanel[0].transform, BG.transform);
			}
			else {
				SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(ChildTree.transform, BG.transform);
			}

			BG.transform.localPosition = new Vector3(0, 0, 10);

			// Ownership passes to the child and this reference is cleared, so only the deepest
			// window holds BG.
			ChildTree.BG = BG;
			BG.enabled = false;
			BG.enabled = true;
			BG = null;
		}
	}

	public void DelChild()
	{
		// BG is taken back only if the child still holds it; ChildTree is cleared either way.
		if (ChildTree != null) {
			if (ChildTree.BG != null) {
				BG = ChildTree.BG;
				ChildTree.BG = null;
				
				if ((ChildPanel != null) && (ChildPanel.Length > 0)) {
					SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(ChildPanel[0].transform, BG.transform);
				}
				else {
					SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(this.transform, BG.transform);
				}
				
				BG.transform.localPosition = new Vector3(0, 0, 10);
				
				BG.enabled = false;
				BG.enabled = true;
			}
			
			ChildTree = null;
		}
		
	}

	/// <summary>
	/// Subclasses override these to act at their own level once the child chain is empty.
	/// </summary>
	public virtual bool OnLeft(){ return ((ChildTree == null) || ChildTree.OnLeft()); }
	public virtual bool OnRight(){ return ((ChildTree == null) || ChildTree.OnRight()); }
	public virtual bool OnUp(){ return ((ChildTree == null) || ChildTree.OnUp()); }
	public virtual bool OnDown(){ return ((ChildTree == null) || ChildTree.OnDown()); }
	public virtual bool OnEnter(){ return ((ChildTree == null) || ChildTree.OnEnter()); }
	public virtual bool OnReturn(){ return ((ChildTree == null) || ChildTree.OnReturn()); }
	public virtual bool OnBtn(int btn_index)
	{
		return ((ChildTree == null) || ChildTree.OnBtn(btn_index));
	}

	public void StartMode()
	{
		mMode = 0;
	}
	
	public void EndMode()
	{
		mMode = 1;
	}

	public void DeActiveMode()
	{
		mMode = -1;
	}

	public bool IsActiveMode()
	{
		// Only mode 0 counts as active; ended and deactivated are both inactive.
		return (mMode == 0);
	}

	public virtual void Remove()
	{}
}
