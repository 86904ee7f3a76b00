/*
 * Holds the whole persistent game state as one plain object: where to resume (scene kind, chapter
 * number, scenario label), first-launch and tutorial progress, purchases, unlocked chapters, six
 * held-item slots and one bool array of puzzle flags per episode. GameScene sets ContinueType,
 * ContinueChapterNo and ContinueLabel together before writing through SaveManager. Each flag array
 * is sized from the END member of its matching enum, so a flag's enum value is its index into that
 * array.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// カスタムセーブデータ
[SerializeField]
public class CustomSaveData
{
	// 保存する再開位置の種類
	public enum CONTINUE_SCENE
	{
		/// <summary>
		/// NONE is the zero value, so a fresh instance whose ContinueType is never assigned starts
		/// with no resume point.
		/// </summary>
		NONE,
		NOVEL,
		ESCAPE,
	}

	// 保存する再開位置のステートタイプ
	[SerializeField]
	public CONTINUE_SCENE ContinueType;

	// 保存する再開位置のラベル
	[SerializeField]
	public string ContinueLabel = string.Empty;

	/// <summary>
	/// Each EPn_FLAGS enum ends with END, whose value equals the number of flags before it; here
	/// END is 6, so ep0_flags has six slots indexed 0 to 5. New flags belong just before END.
	/// Inserting one earlier shifts the index of every later flag, so arrays written under the old
	/// order would be read against different flags.
	/// </summary>
	public enum EP0_FLAGS
	{
		IS_GET_CANDLE,		//ろうそくをとる済み
		IS_GET_MATCHBOX,    //マッチ箱とる済み
		IS_GET_MATCH,       //マッチとる済み　
		IS_GET_MATCH_BARN,  //マッチ擦り済
		IS_SET_CANDLE,		//ろうそく置いた
		IS_CANDLE_BARN,		//ろうそく使った済み
		END
	};
	public enum EP1_FLAGS
	{
		IS_GET_SMALLDOOR_KEY,//小さなドア用鍵
		IS_GET_HEARTDOOR_KEY,//ハートの鍵
		IS_OPEN_LEFT_BOX,//エプロンスカートの箱を空けた
		IS_OPEN_RIGHT_BOX,//棒キャンディの箱を明けた
		IS_USE_SMALLDOOR_KEY,//ドアを開けた
		IS_USE_HEARTDOOR_KEY,//扉を開けた
		END
	};

	public enum EP2_FLAGS
	{
		IS_GET_CUP,
		IS_CLEAN_CUP,
		IS_GET_ROPE,
		IS_GET_BACKET,
		IS_GET_BACKET_WATER,
		IS_GET_ROPE_BACKET,
		END
	};

	public enum EP3_FLAGS
	{
		IS_GET_INK_RED,
		IS_GET_INK_BLACK,
		END
	};

	public enum EP4_FLAGS
	{
		IS_GET_BALL,
		IS_GET_MALLET,
		END
	};

	public enum EP5_FLAGS
	{
		IS_GET_MUGCUP1,
		IS_GET_MUGCUP2,
		IS_GET_POT,
		IS_GET_MEMO1,
		IS_GET_MEMO2,
		IS_GET_MEMO3,
		IS_GET_MEMO4,
		IS_OPEN_BOX,
		END
	};

	/// <summary>
	/// With END as its only member, END here is 0, so ep6_flags is an empty array and no index into
	/// it is valid.
	/// </summary>
	public enum EP6_FLAGS
	{
		END
	};

	public enum EP7_FLAGS
	{
		IS_GET_CUP1,
		IS_GET_CUP2,
		IS_GET_CUP3,
		IS_GET_CUP4,
		IS_GET_CUP5,
		IS_GET_KNIFE,
		IS_GET_SCONE,
		IS_GET_BONDO,
		IS_GET_MEMO,
		IS_OPEN_SHELF,
		IS_GET_CUP,
		END
	};

	public enum EP8_FLAGS
	{
		IS_GET_INK_RED,
		IS_GET_INK_BLACK,
		END
	};

	public enum EP9_FLAGS
	{
		IS_GET_MALLET,		//金槌を取った
		IS_GET_PULUSSTICK,		//プラスドライバーを取った
		IS_GET_MINUSSTICK,		//マイナスドライバーを取った
		END
	};

	public enum EP10_FLAGS
	{
		IS_GET_CLOCK1,
		IS_GET_CLOCK2,
		IS_GET_CUP1,
		IS_GET_CUP2,
		IS_GET_HANKACHI,
		IS_GET_SPUIT1,
		IS_GET_SPUIT2,
		IS_GET_TEAPOT,
		IS_GET_WATERPOT,
		IS_OPEN_BOX,
		IS_GIVE_WATER_BIRD,//水鳥へ渡す
		IS_GIVE_TEA_QUEEN,//女王へ渡す
		END
	};

	public enum EP11_FLAGS
	{
		IS_GET_DRIVER_GRIP,
		IS_GET_DRIVER_SAKI,
		IS_GET_DRIVER,
		IS_GET_MEMO,
		IS_OPEN_POST,
		IS_OPEN_BOX,
		IS_OPEN_DOOR,
		END
	};

	public enum EP12_FLAGS
	{
		IS_GET_TRUMP1,
		IS_GET_TRUMP2,
		IS_GET_TRUMP3,
		IS_GET_TRUMP4,
		IS_GET_MEMO1,
		IS_GET_MEMO2,
		IS_GET_PEN,			//ペンを取得
		IS_GET_PENCASE,		//ペンケースを取得
		IS_OPEN_SHELF,		//棚を開けた
		IS_OPEN_BOX,		//箱を開けた
		IS_OPEN_PENCASE,		//ペンケースを開けた
		IS_DROP_TRUMP,		//カードを落とした
		END
	};

	public enum EP13_FLAGS
	{
		IS_GET_TRUMPCAT,		//猫トランプを取得
		IS_GET_TRUMPRABBIT,		//うさぎトランプを取得
		IS_GET_TRUMPHAT,		//ぼうしトランプを取得
		IS_GET_TRUMPKING,		//王様トランプを取得
		IS_GET_POCKETWATCH,		//懐中時計を取得
		IS_OPEN_SHELF_CAT,		//猫の棚を開けた
		IS_OPEN_SHELF_RABBIT,		//兎の棚を開けた
		IS_OPEN_SHELF_HAT,		//帽子の棚を開けた
		IS_OPEN_BOX,		//箱を開けた
		END
	};

	//初回起動だったらtrue
	[SerializeField]
	public bool FirstStart = true;

	//チュートリアル
	public enum tutorialState
	{
		/// <summary>
		/// Start is the zero value, so a new save's tutorial field begins at Start.
		/// </summary>
		Start,
		walk,
		get,
		choice,
		use,
		fire,
		end,
	}

	//チュートリアル状態
	[SerializeField]
	public tutorialState tutorial;

	// チャプタ解放
	[SerializeField]
	public List<int> ChapterUnlockList = new List<int>();

	// 広告削除
	[SerializeField]
	public bool PurchasedRemoveAds = false;

	// 有料章解放
	[SerializeField]
	public bool PurchasedExChapter = false;

	// 再開チャプター番号
	[SerializeField]
	public int ContinueChapterNo = 0;

	// 所持アイテム保存

	public enum HAVE_ITEM
	{
		/// <summary>
		/// Values run one apart, from 891000 for NONE to 891071. An array of this enum holds these
		/// underlying numbers, so renumbering a member changes which item an existing stored number
		/// maps to. NONE marks an empty slot.
		/// </summary>
		NONE = 891000,
		MATCH = 891001,             //EP0
		MATCH_BARNING = 891002,     //EP0
		MATCH_BOX = 891003,     //EP0
		CANDLE = 891004,     //EP0
		SMALLDOOR_KEY = 891005,     //EP1
		HEART_DOOR_KEY = 891006,		//EP1
		CUP = 891007,//EP2
		CUP_YOGORE = 891008,		//EP2
		BACKET = 891009,//EP2
		BACKET_WATER = 891010,		//EP2
		ROPE = 891011,//EP2
		ROPE_BACKET = 891012,		//EP2
		INK_RED = 891013,   //EP3
		INK_BLACK = 891014,     //EP3
		FLAG1 = 891015,	//EP4
		FLAG2 = 891016,	//EP4
		FLAG3 = 891017,	//EP4
		FLAG4 = 891018,	//EP4
		BALL = 891019,	//EP4
		BALL2 = 891020,	//EP4
		EP4_MALLET = 891021,
		EP4_MALLET2 = 891022,
		EP5_MUG1 = 891023,//EP5
		EP5_MUG2 = 891024,//EP5
		EP5_MEMO1 = 891025,//EP5
		EP5_MEMO2 = 891026,//EP5
		EP5_MEMO3 = 891027,//EP5
		EP5_MEMO4 = 891028,//EP5
		EP5_POT = 891029,//EP5
		EP7_CUP_KAKERA = 891030,         //割れたカップ
		EP7_KNIFE = 891031,			//銀食器(ナイフ)
		EP7_SCONE = 891032,			//銀食器(スコーン)
		EP7_BONDO = 891033,
		EP7_MEMO = 891034,			//メモ(開かない扉)
		EP7_CUP = 891035,				//カップ(淵が割れている)
		EP9_MALLET = 891036,       //EP9ハンマー
		EP9_MALLET2 = 891037,       //EP9ハンマー破損
		PLUSSTICK = 891038,	//プラスドライバー
		MINUSSTICK = 891039,	//マイナスドライバー
		EP10_CLOCK1 = 891040,
		EP10_CLOCK2 = 891041,
		EP10_CUP1 = 891042,
		EP10_CUP2 = 891043,
		EP10_HANKACHI = 891044,
		EP10_SPUIT1 = 891045,
		EP10_SPUIT2 = 891046,
		EP10_TEAPOT = 891047,
		EP10_WATERPOT = 891048,
		ED2_TRUMP1 = 891049,        //EP12トランプ
		ED2_TRUMP2 = 891050,        //EP12トランプ
		ED2_TRUMP3 = 891051,        //EP12トランプ
		ED2_TRUMP4 = 891052,        //EP12トランプ
		ED2_MEMO1 = 891053,        //EP12メモ
		ED2_MEMO2 = 891054,        //EP12メモ
		ED2_PEN = 891055,        //EP12ペン
		ED2_PENCASE1 = 891056,        //EP12ペンいれ
		ED2_PENCASE2 = 891057,        //EP12ペンいれ
		ED2_PENCASE3 = 891058,        //EP12ペンいれ
		ED3_TRUMP_CAT = 891059,
		ED3_TRUMP_QUEEN = 891060,
		ED3_TRUMP_HAT = 891061,
		ED3_TRUMP_ACE = 891062,
		ED3_TRUMP_RABBIT = 891063,
		ED3_TRUMP_JACK = 891064,
		ED3_TRUMP_KING = 891065,
		ED3_TRUMP_URA = 891066,
		ED3_POCKETWATCH = 891067,
		ED1_DRIVER_GRIP = 891068,       //ED1ドライバー(グリップ)
		ED1_DRIVER_SAKI = 891069,       //ED1ドライバー(サキ)
		ED1_DRIVER = 891070,       //ED1ドライバー
		ED1_MEMO = 891071       //ED1メモ
	};

	/// <summary>
	/// Six held-item slots, all starting as NONE; the slot count comes only from this initializer.
	/// </summary>
	[SerializeField]
	public CustomSaveData.HAVE_ITEM[] HaveItemSaveData = new[] {
							CustomSaveData.HAVE_ITEM.NONE, CustomSaveData.HAVE_ITEM.NONE, CustomSaveData.HAVE_ITEM.NONE,
							CustomSaveData.HAVE_ITEM.NONE, CustomSaveData.HAVE_ITEM.NONE, CustomSaveData.HAVE_ITEM.NONE};

	[SerializeField]
	//ep0フラグ
	public bool[] ep0_flags = new bool[(int)EP0_FLAGS.END];
	[SerializeField]
	//ep1フラグ
	public bool[] ep1_flags = new bool[(int)EP1_FLAGS.END];
	[SerializeField]
	//ep2フラグ
	public bool[] ep2_flags = new bool[(int)EP2_FLAGS.END];
	[SerializeField]
	//ep3フラグ
	public bool[] ep3_flags = new bool[(int)EP3_FLAGS.END];
	[SerializeField]
	//ep4フラグ
	public bool[] ep4_flags = new bool[(int)EP4_FLAGS.END];
	/// <summary>
	/// Fixed numbers 1 to 4; the length is not tied to EP4_FLAGS.END, which is 2.
	/// </summary>
	public int[] ep4_flagNum = {
		1,
		2,
		3,
		4
	};
	[SerializeField]
	//ep5フラグ
	public bool[] ep5_flags = new bool[(int)EP5_FLAGS.END];
	[SerializeField]
	//ep6フラグ
	public bool[] ep6_flags = new bool[(int)EP6_FLAGS.END];
	[SerializeField]
	//ep7フラグ
	public bool[] ep7_flags = new bool[(int)EP7_FLAGS.END];
	[SerializeField]
	//ep8フラグ
	public bool[] ep8_flags = new bool[(int)EP8_FLAGS.END];
	[SerializeField]
	//ep9フラグ
	public bool[] ep9_flags = new bool[(int)EP9_FLAGS.END];
	/// <summary>
	/// Six numbers, the last two 0; the length does not follow EP9_FLAGS.END, which is 3.
	/// </summary>
	public int[] ep9_flagNum = {
		1,
		2,
		3,
		4,
		0,
		0
	};

	[SerializeField]
	//ep10フラグ
	public bool[] ep10_flags = new bool[(int)EP10_FLAGS.END];
	[SerializeField]
	//ep11フラグ
	public bool[] ep11_flags = new bool[(int)EP11_FLAGS.END];
	[SerializeField]
	//ep12フラグ
	public bool[] ep12_flags = new bool[(int)EP12_FLAGS.END];
	[SerializeField]
	//ep13フラグ
	public bool[] ep13_flags = new bool[(int)EP13_FLAGS.END];
}
