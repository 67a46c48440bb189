// The menu's book ring (story/line select) and train select, and the museum's camera, as blank
// placeholders carrying what BookSelect, BookIcon, TrainSelect, their icons and MusiumCamera look up.
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		// ---- the book ring (story/line select) ----
		static BookSelect BookSelectTree(MenuSceneMgr menu)
		{
			var books = Blank.Make<BookSelect>("BookSelect", menu.transform);
			Blank.Wire(books, "Rot");
			books.mMenuMgr = menu;
			EngineLoop.RegisterResource("Prefab/Book1", () => Book("Book1", false));
			EngineLoop.RegisterResource("Prefab/Book2", () => Book("Book2", true));
			return books;
		}

		static GameObject Book(string name, bool two)
		{
			var book = Blank.Make<BookIcon>(name, null);
			Blank.Wire(book, "Offset Rot PosY1 PosY2 ScaleObject[1] BookMesh[1] NoneMesh[1] ClearObject[1] Book2Mesh[" + (two ? 1 : 0) + "]");
			return book.gameObject;
		}

		// ---- the train select ----
		static TrainSelect TrainSelectTree(MenuSceneMgr menu)
		{
			var trains = Blank.Make<TrainSelect>("TrainSelect", menu.transform);
			// the two slots' train models stand among the menu's models, which the museum hides (CreateMusium)
			Blank.Wire(trains, menu.MdlTree[0].transform, "TrainPos[2]");
			Blank.Wire(trains, "TrainIconTree mCharaSelChara[2].*");
			trains.mMenuMgr = menu;
			Add<IconRot>("Prefab/IconBox", "Rot ScaleTree PosY1 PosY2 Img[1] Cur[4]");
			Add<SelectTrain>("Prefab/SelectTrain");
			Add<IconUser>("Prefab/IconUser", "Offset mMesh");
			Add<SelectTrainMgr>("Prefab/SelectTrainMgr");
			MusiumTree(menu);
			return trains;
		}

		// ---- the museum's camera: MovePos slides along the parked train and up or down; on it the rig's
		// tree (Prefab/TrainCamPos goes there) and the point the camera looks at
		static void MusiumTree(MenuSceneMgr menu)
		{
			var cam = Blank.Make<MusiumCamera>("MusiumCamera", menu.transform);
			cam.MovePos = Blank.Obj("MovePos", cam.transform).transform;
			// the rig's tree turned a quarter round, so the camera looks at the train from its side and a sideways
			// drag runs along it
			cam.MusiumCamTree = Blank.Obj("MusiumCamTree", cam.MovePos).transform;
			cam.MusiumCamTree.localRotation = Quaternion.Euler(0f, 90f, 0f);
			cam.MusiumCamTarget = Blank.Obj("MusiumCamTarget", cam.MovePos).transform;
			menu.mMusiumCamera = cam;
			menu.MusiumCamTree = cam.gameObject;
		}
	}
}
