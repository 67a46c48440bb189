/*
 * Scrolls every LED text line left by 25 units per manager time step and wraps each line back to x
 * 51 once it has left the display. ChangeText swaps a line's text and restarts it at x 51.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuLED : MonoBehaviour {	
	public Text[] DetailText;
	private Vector3 AddText = Vector3.zero;
	
	public void ChangeText(int index, string str){
		DetailText[index].text = str;
		DetailText[index].rectTransform.localPosition = new Vector3(51,DetailText[index].rectTransform.localPosition.y,DetailText[index].rectTransform.localPosition.z);
	}
	
	// Update is called once per frame
	void Update () {
		AddText.x = SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate * -25;
		for(int i=0; i<DetailText.Length;i++){
			DetailText[i].transform.localPosition += AddText;
			// The reset point depends on width. A line with preferredWidth 200 wraps once x falls
			// below -150.
			if(DetailText[i].rectTransform.localPosition.x < -50 - DetailText[i].preferredWidth/2){
				DetailText[i].rectTransform.localPosition = new Vector3(51,DetailText[i].rectTransform.localPosition.y,DetailText[i].rectTransform.localPosition.z);
			}
		}
	}
}
