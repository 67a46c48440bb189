// Stand-in of NGUI (UISlider), written from the callers in src/.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 1f;

	// 0..1; a change calls the onChange delegates.
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp(value, 0f, 1f);
			if (v == mValue)
				return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}
