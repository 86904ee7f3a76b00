using UnityEngine;
using Utage;

/// <summary>
/// AdvScene(Novel)を呼んだ時に必ず必要になるもの
/// このファイルが必要になり、Novel側に
/// UtageUguiMainGameと一緒に貼り付けておく。
/// </summary>
public class MainGameEx : MonoBehaviour
{
	// メインゲーム管理
	private UtageUguiMainGame utageMain;

	// スキップ確認パネル
	public GameObject SkipPanel;

	// Use this for initialization
	void Start()
	{
		// UTageメインゲーム取得
		utageMain = gameObject.GetComponent<UtageUguiMainGame>();
	}


	// Update is called once per frame
	void Update()
	{

	}

	// Novel側用スキップ(未読みありNovel継続)
	public void OnTouchKidoku()
	{
		// This skips read text only; OnTouchNext also skips unread text.
		utageMain.Engine.Config.IsSkipUnread = false;
		utageMain.Engine.Config.IsSkip = true;
		// カーソルヒット判定防止〇
		SkipPanel.SetActive(false);
	}

	// Novel側用スキップ(未読み含めNovel継続)
	public void OnTouchNext()
	{
		utageMain.Engine.Config.IsSkipUnread = true;
		utageMain.Engine.Config.IsSkip = true;
		// カーソルヒット判定防止〇
		SkipPanel.SetActive(false);
	}

	// Novel側用スキップ(スキップキャンセル)
	public void OnTouchCancel()
	{
		SkipPanel.SetActive(false);
		// カーソルヒット判定防止〇
	}

	// スキップ押したら
	public void OnTapSkip(bool isOn)
	{
		// 未取得なら何もしない
		if (utageMain == null)
		{
			return;
		}

		// スキップ状態と違う時
		if (utageMain.Engine.Config.IsSkip != isOn)
		{
			// スキップ確認パネルを出す
			if (isOn)
			{
				// カーソルヒット判定防止〇
				SkipPanel.SetActive(true);
			}
			// 終了
			else
			{
				utageMain.Engine.Config.IsSkip = false;
			}
		}
		// 同じとき
		else
		{
			utageMain.Engine.Config.IsSkip = isOn;
		}
	}

	// コンフィグ表示
	public void OnTapConfig()
	{
		UtageUguiMainGame gameSystem = gameObject.GetComponent<UtageUguiMainGame>();
		gameSystem.config.Open(gameSystem);
	}
}
