/*
 * Shows a staff label and a name label that slide horizontally. Show, Hide and Move set the PosX
 * interpolator and apply it right away, and Update advances it with unscaled time. When a slide
 * started by Hide stops, the object deactivates itself; IsShow keeps it active after a Show slide
 * ends.
 */
using UnityEngine;

public class StaffName : MonoBehaviour
{
	public Transform Offset;
	public UILabel NameLabel;
	public UILabel StaffLabel;

	[Button("UpdatePos", "更新")]
	public int _update;

	public bool IsShow;

	private cInter PosX = new cInter();
	private Vector3 v;

	/// <summary>
	/// Example: a NameLabel width of 301 gives 301 / 2 = 150 in integer division, so StaffLabel's x
	/// becomes -150.
	/// </summary>
	public void UpdatePos()
	{
		v = StaffLabel.transform.localPosition;
		v.x = -(NameLabel.width / 2);
		StaffLabel.transform.localPosition = v;
		return;
	}

	private void Update()
	{
		if (!PosX.IsStop())
		{
			PosX.UpDate(Time.unscaledDeltaTime);
			SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(Offset, PosX);
			// The object is deactivated only on the frame the slide stops, and only if the last
			// call was Hide.
			if (PosX.IsStop() && !IsShow)
			{
				gameObject.SetActive(false);
			}
		}
		return;
	}

	public void Set(string staff_label, string name_label)
	{
		StaffLabel.text = staff_label;
		NameLabel.text = name_label;
		UpdatePos();
		return;
	}

	public void Show(float t, float x)
	{
		IsShow = true;
		gameObject.SetActive(true);
		PosX.Set(cInter.eInter.eSub2, x, 0f, t);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(Offset, PosX);
		return;
	}

	public void Hide(float t, float x)
	{
		IsShow = false;
		// The object is activated so Update can run the slide; it deactivates itself once PosX
		// stops.
		gameObject.SetActive(true);
		PosX.Set(cInter.eInter.eAdd2, x, t);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(Offset, PosX);
		return;
	}

	public void Show(float _from, float to, float t)
	{
		IsShow = true;
		gameObject.SetActive(true);
		PosX.Set(cInter.eInter.eSub, _from, to, t);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(Offset, PosX);
		return;
	}

	/// <summary>
	/// Move leaves IsShow and activation as they are, so a Move after Hide still deactivates the
	/// object when it stops.
	/// </summary>
	public void Move(float to, float t)
	{
		PosX.Set(cInter.eInter.eFlat, to, t);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(Offset, PosX);
		return;
	}

	/// <summary>
	/// Returns the larger of the two label widths.
	/// </summary>
	public int GetWidth()
	{
		int i;

		i = NameLabel.width;
		if (i < StaffLabel.width)
		{
			i = StaffLabel.width;
		}

		return i;
	}
}
