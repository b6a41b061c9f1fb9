/*
 * Sets its label's text from a per-language table chosen by device country. The country code is
 * read through Android's java.util.Locale and cached in a static field shared by every instance.
 * It is then matched against a few codes, with English as the default. LangTxtIndex picks the
 * entry, so it must be 0 to 8 for these nine-entry arrays.
 */
using UnityEngine;

public class Language : MonoBehaviour
{
	public int LangTxtIndex;
	string[] Lang = new string[]{"Single-Play","Multiplayer","Bluetooth","WIFI LAN"," Join Room","Create Room","Back","Input Server Number :","Server Number"};
	string[] LangTH = new string[]{"โสด-เล่น","ออนไลน์-เล่น","บลูทู ธ","LAN ไร้สาย","เข้าร่วม","สร้าง","กลับ","ขาเข้าจำนวนเซิร์ฟเวอร์ :","จำนวนเซิร์ฟเวอร์"};
	string[] LangKR = new string[]{"싱글 플레이","멀티 플레이어","블루투스","WIFI LAN","게임에 참여","게임 만들기","돌아","서버 번호를 입력:","서버 번호"};
	string[] LangJP = new string[]{"シングルプレイ","マルチプレイ","ブルートゥース","無線LAN","ゲームに参加","ゲーム作成","戻る","入力サーバ番号:","サーバ番号"};
	string[] LangTW = new string[]{"單人遊戲","Google+連線","藍芽連線","區網連線","加入遊戲","建立遊戲","返回","請輸入伺服器編號:","伺服器編號"};
	string[] LangCN = new string[]{"单人游戏","Google+连线","蓝芽连线","区网连线","加入游戏","建立游戏","返回","请输入伺服器编号:","伺服器编号"};
	
	/// <summary>
	/// Because this is static, only the first instance in a process makes the Java call.
	/// </summary>
	static string LangCountry;
	dfLabel Label;

	// Use this for initialization
	void Start () {
		Label = this.GetComponent<dfLabel>();
		if(LangCountry == null){
			AndroidJavaClass androidJavaClass = new AndroidJavaClass( "java/util/Locale" );
			AndroidJavaObject locale = androidJavaClass.CallStatic<AndroidJavaObject>( "getDefault" );
			LangCountry = locale.Call<string>("getCountry");
		}
		
		switch(LangCountry){
		case "TH":
			Label.Text = LangTH[LangTxtIndex];
			break;
		case "KR":
			Label.Text = LangKR[LangTxtIndex];
			break;
		case "JP":
			Label.Text = LangJP[LangTxtIndex];
			break;
		case "TW":
		// Hong Kong shares the traditional-Chinese table with TW.
		case "HK":
			Label.Text = LangTW[LangTxtIndex];
			break;
		case "CN":
			Label.Text = LangCN[LangTxtIndex];
			break;
			
		default:
			Label.Text = Lang[LangTxtIndex];
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
