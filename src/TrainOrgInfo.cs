/*
 * Holds one train formation's model and part lists and gives read access to the per-notch tables
 * of its NotchInfo component. LoadTbl reads a text table by name, finds its section header lines,
 * and fills the NotchInfo section by section. The getters only forward to NotchInfo, so they need
 * pNotch_Info to be set, by LoadTbl or otherwise.
 */
using UnityEngine;

public class TrainOrgInfo : MonoBehaviour {

	public Define.eOrg Org;

	public NotchInfo pNotch_Info;
	/// <summary>
	/// Keeps this default when the table has no "Cnt:" line.
	/// </summary>
	public int Notch_Cnt = 12;
	
	public int OrgCnt;

	public string[] BodyList;
	public string[] BodyMdlList;
	public string[] PantaList;
	public System.Int32[] BodyIndexList;
	public System.Int32[] BodyMdlIndexList;
	public System.Int32[] PantaIndexList;

	public System.Int32[] TrackIndexList;
	public System.Int32[] TrackMdlIndexList;

	public float GetFullSpeed()
	{
		return pNotch_Info.GetFullSpeed();
	}
	public float GetFullSpeed(int notch)
	{
		return pNotch_Info.GetFullSpeed(notch);
	}
	public float Tlk(int notch)
	{
		// The notch is used directly as an array index, so it must be within the table's bounds.
		return pNotch_Info.tlk[notch];
	}
	public float GetAdd(int notch)
	{
		return pNotch_Info.add[notch];
	}
	public int Sound(int notch)
	{
		return pNotch_Info.sound[notch];
	}
	public float GetNoneTlk()
	{
		return pNotch_Info.None_Tlk;
	}
	public float GetUpHill()
	{
		return pNotch_Info.UpHill;
	}

	public float GetDownHill()
	{
		return pNotch_Info.DownHill;
	}
	public float GetAddBest()
	{
		return pNotch_Info.Add_Best;
	}


	public bool LoadTbl(string org_name)
	{
		string dat = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadString("train_org_data", org_name);
		if (dat == null) {
			Debug.LogError("TrainOrgData " + org_name + " null!!");
			return false;
		}

		string[] line = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTblLine(dat);

		if (pNotch_Info == null) {
			// The component is added to this GameObject only on first load and reused afterwards.
			pNotch_Info = gameObject.AddComponent<NotchInfo>();
		}
		// Cleared before reading so that a reload keeps nothing from the previous table.
		pNotch_Info.Clear();

		int NotchPos = -1;
		int TlkPos = -1;
		int CarbPos = -1;
		int OtherPos = -1;
		int RainPos = -1;
		
		// Only the first line containing each marker is recorded, and the marker may appear
		// anywhere in that line.
		for (int i = 0; i < line.Length; i++) {
			if ((NotchPos < 0) && (line[i].Contains("Cnt:"))) NotchPos = i;
			if ((TlkPos < 0) && (line[i].Contains("TlkData:"))) TlkPos = i;
			if ((CarbPos < 0) && (line[i].Contains("CarbData:"))) CarbPos = i;
			if ((OtherPos < 0) && (line[i].Contains("OtherData:"))) OtherPos = i;
			if ((RainPos < 0) && (line[i].Contains("RainData:"))) RainPos = i;
		}
		
		if (NotchPos >= 0) {
			string[] notch_data = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[NotchPos]);
			// The second field of the Cnt line is the notch count, which sizes the tables built by
			// Create.
			Notch_Cnt = System.Int32.Parse(notch_data[1]);
			pNotch_Info.Create(Notch_Cnt, NotchPos, line);
		}
		
		// Each section is optional and read independently; a missing one leaves what Clear set.
		if (TlkPos >= 0) pNotch_Info.ReadTlk(TlkPos, line);
		if (CarbPos >= 0) pNotch_Info.ReadCarb(CarbPos, line);
		if (OtherPos >= 0) pNotch_Info.ReadOther(OtherPos, line);

		if (RainPos >= 0) {
			pNotch_Info.ReadRain(RainPos, line);
		}
		else {
			// Missing rain data still yields true with fixed rain factors; false comes only from a
			// null load.
			Debug.LogError(org_name + " NoRainData");
			pNotch_Info.RainAdd = 0.95f;
			pNotch_Info.RainBreake = 0.8f;
			pNotch_Info.RainHill = 0.95f;
			pNotch_Info.RainDown = 1.03f;
		}
			

		return true;
	}
}
