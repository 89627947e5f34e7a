using UnityEngine;

/// <summary>
/// Virtual Controller の入を管理するクラス
/// </summary>
public class TouchButtonManager : MonoBehaviour {
	/// <summary>
	/// スティック用のタイプ
	/// </summary>
	public enum StyckTipe {
		/// <summary> スティック0番 </summary>
		Styck0 = 0,
		/// <summary> スティック１番 </summary>
		Styck1,
		/// <summary> スティック2番 </summary>
		Styck2,
		/// <summary> 総数 </summary>
		MAX,
	}

	/// <summary> ボタンのbitmask </summary>
	private static uint[] button_bitmasks = new uint[] {
		1U<<0,
		1U<<1,
		1U<<2,
		1U<<3,
		1U<<4,
		1U<<5,
		1U<<6,
		1U<<7,
		1U<<8,
		1U<<9,
		1U<<31,
	};

	struct ButtonSwitch {
		public uint on;
		public uint off;
		public uint press;
		public uint now;
		public uint before;
	}

	/// <summary> ボタンの種類 </summary>
	public enum ButtonType {
		ShortCutChange = 0,
		ShortCut1 = 1,
		ShortCut2 = 2,
		ShortCut3 = 3,
		ShortCut4 = 4,
		ShortCut5 = 5,
		ShortCut6 = 6,
		CameraReset = 7,
	}

	private static ButtonSwitch m_Button;
	private static Vector2[] m_analog = new Vector2[(int) StyckTipe.MAX];

	/// <summary>
	/// ボタンが押された時
	/// </summary>
	/// <param name="inNo">ボタンの種類</param>
	public static bool On( ButtonType inNo ) {

		return (m_Button.on & button_bitmasks[(int) inNo]) != 0 ? true : false;

	}

	/// <summary>
	/// ボタンが離された時
	/// </summary>
	/// <param name="inNo">ボタンの種類</param>
	public static bool Off( ButtonType inNo ) {

		return ( m_Button.off & button_bitmasks[ (int)inNo ] )  != 0 ? true : false;

	}

	/// <summary>
	/// ボタンが長押しされている
	/// </summary>
	/// <param name="inNo">ボタンの種類</param>
	public static bool Press( ButtonType inNo ) {

		return ( m_Button.press & button_bitmasks[ (int)inNo ] )  != 0 ? true : false;

	}

	/// <summary>
	/// 後処理によるボタン状態更新
	/// </summary>
	/// <param name="inNo">ボタンの種類</param>
	public static void SetNow( ButtonType inNo ) 
	{
		m_Button.now |= button_bitmasks[(int)inNo]; 
	}
	
	/// <summary>
	/// アナログスティック値を登録
	/// </summary>
	/// <param name="index">登録するスティック番号</param>
	/// <param name="v2">登録する値</param>
	public static void SetAnalogData( int index , Vector2 v2 ) {
		if( index < (int)StyckTipe.MAX ) {
			m_analog[ index ] = v2;
		}
	}

	/// <summary>
	/// アナログスティック値を取得
	/// </summary>
	/// <param name="index">データを参照するスティック番号を取得する</param>
	public static Vector2 GetAnalogData( int index = 0 ) {
		Vector2 v = Vector2.zero;
		if( index < (int)StyckTipe.MAX ) {
			v = m_analog[ index ];
		}
		return v;
	}

	/// <summary>
	/// コントローラの値を初期化する
	/// </summary>
	public static void Reset() {
		m_Button.on = 0;
		m_Button.off = 0;
		m_Button.press = 0;
		m_Button.now = 0;
		m_Button.before = 0;
		for( int l=0 ; l<(int)StyckTipe.MAX ; ++l) {
			m_analog[ l ] = Vector2.zero;
		}
	}

	/// <summary>
	/// ボタン押下リフレッシュ
	/// </summary>
	public static void ButtonRefresh() {
		// Buttonビットセット演算
		m_Button.press	=	m_Button.before & m_Button.now;		// 押下
		m_Button.off 	= 	m_Button.before ^ m_Button.press;	// 解放
		m_Button.on 	= 	m_Button.now    ^ m_Button.press;	// 開始
		// Buttonデータ更新
		m_Button.before	=	m_Button.now;	// Before_Press情報
		m_Button.now 	=	0;				// Now_Press情報
	}

	/// <summary>
	/// アナログスティック情報をリフレッシュ
	/// </summary>
	public static void AnalogRefresh( int index ) {
		if( index < (int)StyckTipe.MAX ) {
			m_analog[ index ] = Vector2.zero;
		}

	}
}
