// The story's prefab (Prefab/ED, the staff roll) as a blank placeholder: StaffRoll with the credits tree it scrolls,
// its camera (StaffrollCam beside the Camera it renders with) and the logo it shows at the end.
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		static partial void RegisterStory()
		{
			EngineLoop.RegisterResource("Prefab/ED", () =>
			{
				var ed = Blank.Make<StaffRoll>("ED", null);
				Blank.Wire(ed, "StaffTree mLogo.*");
				ed.mStaffrollCam = Blank.Make<StaffrollCam>("StaffrollCam", ed.transform);
				ed.mStaffrollCam.mCam = ed.mStaffrollCam.gameObject.AddComponent<Camera>();
				return ed.gameObject;
			});
		}
	}
}
