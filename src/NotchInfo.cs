/*
 * Holds per-train driving parameters parsed from a text table. Create fills the per-notch arrays;
 * ReadTlk, ReadCarb, ReadOther and ReadRain fill the scalar groups. Each reader takes the line
 * list and the index of a header line, and splits the following line or lines with the manager's
 * ReadTbl. Bad numbers or short rows throw, except ReadTlk's optional last columns. Create
 * finishes with Math, which converts MaxSpeed through the manager's DSpeed into max_speed, the
 * array GetFullSpeed reads.
 */
using UnityEngine;

public class NotchInfo : MonoBehaviour
{
	/// <summary>
	/// The Button attribute is given the name of Math, which rebuilds max_speed from MaxSpeed.
	/// </summary>
	[Button("Math","再計算")]public int	_math;
	public	float[]	MaxSpeed;//マスコンノッチ毎の最高速度
	/// <summary>
	/// Converted copy of MaxSpeed built by Math; GetFullSpeed reads this one, not MaxSpeed.
	/// </summary>
	[HideInInspector] public	float[]	max_speed;//マスコンノッチ毎の最高速度
	public	float[]	tlk;//マスコンノッチ毎のトルク
	public	int[]	sound;//モーター音
	public	float[]	add;//マスコンノッチ毎の上がり幅
	public	float None_Tlk;
	public	float Add_Best;
	public	float UpHill;
	public	float DownHill;
	public	float Weight;
	public	float CompPower;
	public	float First_Breake;
	public	float Second_Breake;
	public	float SpBreake;
	public	float D_Speed;
	public	float One_Speed;
	public	float OutParam;
	public	float D_Add;
	public	float D_Add2;
	public	float D_AddFrame;
	public	float D_Add_OneWheele;
	public	float D_Add_MaxOneWheele;
	public	float D_Add_OneWheeleTime;
	public	float Carbe;
	public	float Jump;
	public	float ChangeFrame;
	public float OutRun_Top;
	public float OutRun_Other;
	public float OutRun_Frame;
	public float OutRun_Speed;
	public float OutRun_JumpFrame;
	public float OutRun_Jump_Hight;
	
	public float LightningFullNotch_Per;
	public float LightningFullNotch_Speed;
	public float LightningFullNotch_Frame;
	public float ClashLength = 13.0f;// 現在の速度と指定速度を比較して指定速度の何メートル手前から締め付けが発動するか
	public float OffLength 	 = 15.0f;// 指定速度に現在の速度が何メートル達したら締め付けが解除されるか
	
	//速度dat
	public	float	TrackOutPer 	= 2.0f;//脱線確率
	public	float	TrackKntPer 	= 0.1f;//脱線確率
	public	float	Breake_Out_Pow 	= 0.8f;
	public	float	MaxOutParam 	= 0.6f;
	
	/// <summary>
	/// After this, Create must run again before Math or GetFullSpeed.
	/// </summary>
	public void Clear()
	{
		MaxSpeed = null;
		max_speed = null;
		tlk = null;
		sound = null;
		add = null;
	}
	
	public	float RainAdd;
	public	float RainBreake;
	public	float RainHill;
	public	float RainDown;
	
	
	//路線切り替え用
	public	int HurikoCnt;
	public	float HurikoAngle;
	public	int	TrackCnt;
	public	string[]	TrackName;
	public	string[]	TrackMdlName;
	public	string[]	LowTrackMdlName;
	
	/// <summary>
	/// Rows index+1 to index+4 hold max speed, torque, sound and add. Each array gets cnt+1 slots,
	/// and slot i+1 takes column i. For example, cnt 4 reads columns 0 to 3 into slots 1 to 4.
	/// </summary>
	public bool Create(int cnt,int index,string[] line)
	{
		MaxSpeed = new float[cnt+1];
		tlk = new float[cnt+1];
		sound = new int[cnt+1];
		add = new float[cnt+1];
		string[] line_max_speed = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 1]);
		string[] line_torque 	= SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 2]);
		string[] line_sound 	= SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 3]);
		string[] line_add 		= SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 4]);
		for(int i = 0;i < cnt;i++)
		{
			// Slot 0 is neutral: speed and torque are 0, while sound and add copy column 0, the
			// same values slot 1 gets.
			if(i == 0)
			{
				MaxSpeed[0] = 0f;
				tlk[0] = 0f;
				sound[0] = int.Parse(line_sound[0]);
				add[0] = float.Parse(line_add[0]);
			}
			MaxSpeed[i + 1] = float.Parse(line_max_speed[i]);
			tlk[i + 1] = float.Parse(line_torque[i]);
			sound[i + 1] = int.Parse(line_sound[i]);
			add[i + 1] = float.Parse(line_add[i]);
		}
		Math();
		return true;
	}
	
	public bool ReadTlk(int index,string[] line)
	{
		string[] line2	= SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 1]);
		None_Tlk		= float.Parse(line2[ 0]);//空行トルク:0
		Add_Best		= float.Parse(line2[ 1]);//増加度
		UpHill			= float.Parse(line2[ 2]);//上り勾配:mg
		DownHill		= float.Parse(line2[ 3]);//下り勾配:
		Weight			= float.Parse(line2[ 4]);//重量:m
		// Columns divided by 60 store a sixtieth of the table value; for example, 30 becomes 0.5.
		CompPower		= float.Parse(line2[ 5]) / 60f;
		First_Breake	= float.Parse(line2[ 6]);//セカンドブレーキ減速度
		Second_Breake	= float.Parse(line2[ 7]);//ファーストブレーキ減速度
		SpBreake		= float.Parse(line2[ 8]);//オリジナルブレーキ減速度
		D_Speed			= float.Parse(line2[ 9]);//0キロの人
		One_Speed		= float.Parse(line2[10]);//規定ブレーキ開始速度
		OutParam		= float.Parse(line2[11]);//脱線限界速度特性
		D_Add			= float.Parse(line2[12]);//スリップ
		D_Add2			= float.Parse(line2[13]);//最高速度
		D_AddFrame		= float.Parse(line2[14]) / 60f;//スリップ適用間隔
		
		Carbe	 		= float.Parse(line2[15]);//カーブ
		Jump	 		= float.Parse(line2[16]);//起伏
		ChangeFrame		= float.Parse(line2[17]) / 60f;//空行スキップ間隔
		
		OutRun_Top			= float.Parse(line2[18]);//最高段脱線係数
		OutRun_Other		= float.Parse(line2[19]);//下段脱線係数
		OutRun_Frame		= float.Parse(line2[20]) / 60f;//脱線パーティクル対間
		// Speed columns go through the same DSpeed conversion as max_speed.
		OutRun_Speed		= SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(float.Parse(line2[21]));//脱線高速域下限
		OutRun_JumpFrame	= float.Parse(line2[22]) / 60f;//脱線跳躍対間
		OutRun_Jump_Hight	= float.Parse(line2[23]);//脱線跳躍高さ
		LightningFullNotch_Per	= float.Parse(line2[24]);//在来線は脱線値が LightningFullNotch_Per %あがる
		LightningFullNotch_Speed	= SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(float.Parse(line2[25]));//在来線は脱線値が LightningFullNotch_Speedを超えたら LightningFullNotch_Per %あがる
		LightningFullNotch_Frame	= float.Parse(line2[26]) / 60f;//在来線で脱線頻度
		// Columns 27 to 29 are optional. A shorter row falls back to 80% of D_Add, 80% of D_Add2,
		// or 0.5, and logs an error with the object name. For example, D_Add 2.0 gives
		// D_Add_OneWheele 1.6.
		if(line2.Length > 27)
		{
			D_Add_OneWheele = float.Parse(line2[27]);
		}
		else
		{
			D_Add_OneWheele = D_Add * 0.8f;
			Debug.LogError(name + " D_Add_OneWheele");
		}
		if(line2.Length > 28)
		{
			D_Add_MaxOneWheele = float.Parse(line2[28]);
		}
		else
		{
			D_Add_MaxOneWheele = D_Add2 * 0.8f;
			Debug.LogError(name + " D_Add_MaxOneWheele");
		}
		if(line2.Length > 29)
		{
			D_Add_OneWheeleTime = float.Parse(line2[29]);
		}
		else
		{
			D_Add_OneWheeleTime = 0.5f;
			Debug.LogError(name + " D_Add_OneWheeleTime");
		}
		return true;
	}
	public bool ReadCarb(int index,string[] line)
	{
		string[] line2		= SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 1]);
		TrackOutPer			= float.Parse(line2[0]);//脱線確率
		TrackKntPer			= float.Parse(line2[1]);//脱線確率
		Breake_Out_Pow		= float.Parse(line2[2]);
		MaxOutParam			= float.Parse(line2[3]);
		return true;
	}
	public bool ReadOther(int index,string[] line)
	{
		string[] line2	= SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 1]);
		HurikoCnt		= int.Parse(line2[0]);
		HurikoAngle		= float.Parse(line2[1]);
		TrackCnt		= int.Parse(line2[ 2]);
		int.Parse(line2[ 3]);
		// Each track array holds one entry, taken from columns 4, 5 and 6.
		TrackName		= new string[1];
		TrackMdlName	= new string[1];
		LowTrackMdlName	= new string[1];
		TrackName[0]		= line2[ 4];
		TrackMdlName[0]		= line2[ 5];
		LowTrackMdlName[0]	= line2[ 6];
		return true;
	}
	public bool ReadRain(int index,string[] line)
	{
		string[] line2	= SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 1]);
		RainAdd			= float.Parse(line2[0]);
		RainBreake		= float.Parse(line2[1]);
		RainHill		= float.Parse(line2[2]);
		RainDown		= float.Parse(line2[3]);
		return true;
	}
	
	/// <summary>
	/// Builds a fresh max_speed the length of MaxSpeed, passing each entry through DSpeed. It
	/// throws if MaxSpeed is null, as after Clear.
	/// </summary>
	public void Math()
	{
		if(this.max_speed != null)
		{
			this.max_speed.Initialize();
		}
		this.max_speed = new float[MaxSpeed.Length];
		for(int i = 0; i < MaxSpeed.Length; i++)
		{
			max_speed[i] = 0;
			max_speed[i] = SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(this.MaxSpeed[i]);
		}
	}
	
	public float GetFullSpeed(int notch)
	{
		// An out-of-range notch logs an error and returns 0. With cnt 4, valid notches are 0 to 4.
		if(notch < 0 || notch >= max_speed.Length)
		{
			Debug.LogError("GetFullSpeed Err!!");
			return 0f;
		}
		return max_speed[notch];
	}
	
	/// <summary>
	/// Top notch speed; needs max_speed to have at least one entry.
	/// </summary>
	public float GetFullSpeed()
	{
		return max_speed[this.max_speed.Length-1];
	}
}
