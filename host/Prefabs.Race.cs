// The prefabs a race makes, as blank placeholders: the race UI with its record window and train icons, the train
// sound, and the CPU driver with the box it measures the gap to the player against.
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		static partial void RegisterRace()
		{
			EngineLoop.RegisterResource("Prefab/CPURoot", () =>
			{
				var c = Blank.Make<CPURoot>("CPURoot", null);
				c.mTrainLength = Blank.Make<TrainLength>("TrainLength", c.transform);
				// the box the player's heading ray is cast against, set at the CPU train's nose: wide enough to
				// catch a train on the next line
				var box = c.mTrainLength.gameObject.AddComponent<BoxCollider>();
				box.m_Size = new Vector3(3f * LineGap, 10f, 2f);
				box.m_IsTrigger = true;
				box.m_Enabled = false;
				c.mTrainLength.col = box;
				return c.gameObject;
			});
			EngineLoop.RegisterResource("Prefab/TrainSound", () =>
			{
				var s = Blank.Make<TrainSound>("TrainSound", null);
				Blank.Wire(s, "* mRainAudio.Loop_Player MoterPlayer.Loop_Player");
				s.mClipList = new[] { AudioClip.FromWav("Joint", null) };
				s.mBridghClipList = new[] { AudioClip.FromWav("Bridge", null) };
				return s.gameObject;
			});
			EngineLoop.RegisterResource("Prefab/TrainUI", TrainUI);
			Add<TrainIcon>("Prefab/TrainIcon", "LTrans RTrans trans mMat");
		}

		// the race UI: meters, notch and brake gauges, the timer, the record window
		static GameObject TrainUI()
		{
			var ui = Blank.Make<TrainUI>("TrainUI", null);
			Blank.Wire(ui, "* Res_TrainIconImg[5] Res_NotchFrame[4] MaskonBordImg[3] UpTree BtmTree");
			ui.TimeTree.transform.parent = ui.BtmTree;
			var bonus = Blank.Make<TimeGetBonus>("TimeGet", ui.transform);
			Blank.Wire(bonus, "* Stars[3].*");
			bonus.gameObject.SetActive(false);
			ui.TimeGetPrefab = bonus;
			var rec = Blank.Make<RecordWnd>("RecordWnd", ui.RecordUITree.transform);
			Blank.Wire(rec, "* StarIcon.* CloseBtn.* ChildPanel[1]");
			rec.gameObject.SetActive(false);
			ui.mRecordWnd = rec;
			return ui.gameObject;
		}
	}
}
