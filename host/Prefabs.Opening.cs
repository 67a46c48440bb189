// The opening's prefabs (Prefab/OP, Prefab/OPCamLight) as blank placeholders: Opening with the parts it and its
// caution, logo, fade and character panel look up.
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		static partial void RegisterOpening()
		{
			EngineLoop.RegisterResource("Prefab/OP", () =>
			{
				var op = Blank.Make<Opening>("OP", null);
				Blank.Wire(op, @"SkipBtn Kiyo.* Jinushi.* Staff0Tree Staff1Tree Music0Tree OPTeamaTree CircleLogo OPParticle
					mCaution.* mOPFade.* mLogo.* mOPChara.* mOPChara.mName.* mOPChara.mName2.*");
				op.mCaution.mOpening = op;
				return op.gameObject;
			});
			Add<OPCamLight>("Prefab/OPCamLight", "Pos Rot");
		}
	}
}
