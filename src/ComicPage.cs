/*
 * Builds a tab-separated text in uitex_string from the UITexture and Koma components below this
 * object. The text has three sections: the texture count and names; one default row per texture,
 * using its own index and -1 for x, y, w and h; and three command rows per Koma.
 */
using UnityEngine;

public class ComicPage : MonoBehaviour {

	public string uitex_string;
	public UITexture[] ui_tex;
	public Koma[] koma_list;

	public void SearchUITex () {
		ui_tex = gameObject.GetComponentsInChildren<UITexture> ();
		koma_list = gameObject.GetComponentsInChildren<Koma> ();

		uitex_string = ui_tex.Length.ToString () + "\tファイル名\n";
		for (int i = 0; i < ui_tex.Length; i++) {
			// Each UITexture must have a mainTexture, because its name is read.
			uitex_string += i.ToString () + "\t"+ui_tex[i].mainTexture.name+"\n";
		}

		uitex_string += "\n\n" + ui_tex.Length.ToString () + "\t原稿画像番号\tx\ty\tw\th\n";
		for (int i = 0; i < ui_tex.Length; i++) {
			uitex_string += i.ToString () + "\t" + i + "\t-1\t-1\t-1\t-1\n";
		}

		uitex_string += "\n\n";

		Vector3 pos;
		for (int i = 0; i < koma_list.Length; i++) {
			//画像設定
			uitex_string += "画像設定\t" + i.ToString () + "\t" + i.ToString () + "\n";
			//画像移動
			pos = koma_list [i].transform.localPosition;
			// Positions are floored, so (12.7, -3.2) is written as 12 and -4.
			uitex_string +="画像移動\t"+i.ToString()+"\t"+Mathf.FloorToInt(pos.x)+"\t"+Mathf.FloorToInt(pos.y)+"\t0\t0\n";
			//画像アルファ
			uitex_string += "画像アルファ\t"+i.ToString()+"\t0\t255\t60\t0\n";
		}
	}
}
