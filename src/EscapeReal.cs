/*
 * Shows a room as four fixed views: the arrow buttons step Shiten through 1 to 4 cyclically on
 * release, and WallUpdate jumps the background panel to that view's offset. The six-slot inventory
 * works as in the scrolling variant, loaded from the save data in Start, saved by SaveHaveItem and
 * drawn by RefreshItemView from an itemConfig table that only SetItemConfig fills, but without
 * overlay sprites. One setBigItem overload lends a scene object to the enlarged panel, and
 * closeBigItem returns it to its parent. Start and Update are virtual so subclasses can extend
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Utage;

public class EscapeReal : MonoBehaviour
{
    /// <summary>
    /// Has no overlay list, and is a different type from the other escape class's ItemConfig, so
    /// values of the two cannot be exchanged.
    /// </summary>
    public struct ItemConfig
    {
        public Sprite itemSprite;
        public string itemComment;
        public CustomSaveData.HAVE_ITEM itemEnum;
        public ItemConfig(Sprite _sprite, string _comment, CustomSaveData.HAVE_ITEM _enum)
        {
            itemSprite = _sprite;
            itemComment = _comment;
            itemEnum = _enum;
        }
    }

    public GameScene GameScene;
    //背景パネル
    public GameObject backGroundPanel;
    private RectTransform RectTran;
    //背景画像
    public GameObject backGroundImage1;
    public GameObject backGroundImage2;
    public GameObject backGroundImage3;
    public GameObject backGroundImage4;

    //セーブ
    private SaveManager saveManager;
    private CustomSaveData saveObject;

    //右のテキストラベル
    public Text textLabel;
    public GameObject leftBtn;
    public GameObject rightBtn;
    bool ArrowTapping = false;
    //アイテム画面
    public GameObject[] itemBtn = new GameObject[6];
    //拡大アイテム
    public GameObject bigItemPanel;
    public GameObject bigItemImage;
    /// <summary>
    /// The object lent by setBigItem(ItemConfig, GameObject) and its original parent. A null parent
    /// means nothing is on loan.
    /// </summary>
    GameObject tempBigItemImage;
    Transform tempBigItemImageParent;
    public ItemConfig showBigItem;
    //拡大アイテム（詳しく見るやつ）
    public GameObject kakudaiPanel;
    public GameObject kakudaiImage;
    GameObject tempKakudaiImage;
    Transform tempKakudaiImageParent;


    public CustomSaveData.HAVE_ITEM[] haveItem = new CustomSaveData.HAVE_ITEM[6];

    //持てるアイテムのコンフィグ
    private ItemConfig[] itemConfig;

    public GameObject novelPanel;
    GameObject advUI;
    public GameObject touchScreen;

    /// <summary>
    /// The current view, 1 to 4. WallUpdate turns it into the panel's position.
    /// </summary>
    public int Shiten = 1;

    // Use this for initialization
    protected virtual void Start()
    {
        GameScene = GameObject.Find("Canvas-GameUI").GetComponent<GameScene>();
        saveManager = SaveManager.Instance;
        saveObject = saveManager.GetSaveData();
        Debug.Log("EscapeManager.Start()");
        //ロード中に前のデータが残らないように初期化
        for (int i = 0; i < 6; i++)
        {
            haveItem[i] = saveObject.HaveItemSaveData[i];
        }

        RectTran = backGroundPanel.GetComponent<RectTransform>();

        advUI = GameObject.Find("AdvEngine").transform.Find("UI").gameObject;
        Debug.Log(advUI);
        EventTrigger trigger = novelPanel.GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerUp;
        entry.callback.AddListener((eventData) => { advUI.GetComponent<AdvUguiManager>().OnPointerDown(eventData); });
        trigger.triggers.Add(entry);
    }

    // Update is called once per frame
    protected virtual void Update()
    {
    }

    /// <summary>
    /// The press only sets ArrowTapping; the view change happens on release.
    /// </summary>
    public void onTouchBegan_LeftBtn()
    {
        if (ArrowTapping)
            return;

        ArrowTapping = true;
    }
    public void onTouchEnd_LeftBtn()
    {
        // Steps back with wrap-around: 1 becomes 0, which is reset to 4.
        Shiten -= 1;
        if(Shiten < 1)
        {
            Shiten = 4;
        }

        WallUpdate();
    }
    public void onTouchBegan_RightBtn()
    {
        if (ArrowTapping)
            return;

        ArrowTapping = true;
    }
    public void onTouchEnd_RightBtn()
    {
        // Steps forward with wrap-around: 4 becomes 5, which is reset to 1.
        Shiten += 1;
        if(Shiten > 4)
        {
            Shiten = 1;
        }
        WallUpdate();
    }
    /// <summary>
    /// View n puts the panel at x = -(n - 1) * 640, y = 20. Example: Shiten 3 gives x = -1280. Any
    /// other value shows view 1's position but leaves Shiten unchanged.
    /// </summary>
    private void WallUpdate()
    {
        switch (Shiten)
        {
            case 1:
                backGroundPanel.transform.localPosition = new Vector3(0, 20.0f, 0);
                break;
            case 2:
                backGroundPanel.transform.localPosition = new Vector3(-640.0f, 20.0f, 0);
                break;
            case 3:
                backGroundPanel.transform.localPosition = new Vector3(-1280.0f, 20.0f, 0);
                break;
            case 4:
                backGroundPanel.transform.localPosition = new Vector3(-1920.0f, 20.0f, 0);
                break;
            default:
                backGroundPanel.transform.localPosition = new Vector3(0, 20.0f, 0);
                break;
        }

    }
    //テキストラベルの内容の更新
    public void textUpdate(string _text)
    {
        textLabel.text = _text;

    }

    //会話シーンを呼び出す
    public IEnumerator Talk(string _novel)
    {
        Debug.Log("Talk()");
        yield return StartCoroutine(GameScene.CallNovelPart(_novel));
    }
    public IEnumerator Talk(string _novel, UnityEngine.Events.UnityAction _action)
    {
        Debug.Log("Talk()");
        yield return StartCoroutine(GameScene.CallNovelPart(_novel));
        _action();
    }

    /// <summary>
    /// The same two-tap selection as in the scrolling variant: the first tap marks the slot and
    /// shows its comment, and a second tap on the marked slot enlarges it.
    /// </summary>
    public void OnTouchItemBtn(int _i)
    {
        //アイテムを持っていない場合処理しない
        if (!itemBtn[_i].transform.Find("Image-Item").gameObject.activeSelf)
            return;
        //選ばれているアイテムの場合
        if (itemBtn[_i].transform.Find("Image-Select").gameObject.activeSelf)
        {
            setBigItem(getItemConfig(haveItem[_i]));
            AudioManager.Instance.PlaySE(AUDIO.SE_CHOICE);
        }
        //選ばれていないアイテムの場合
        else
        {
            itemBtn[_i].transform.Find("Image-Select").gameObject.SetActive(true);
            AudioManager.Instance.PlaySE(AUDIO.SE_CHOICE);
            textUpdate(getItemConfig(haveItem[_i]).itemComment);
            foreach (GameObject item in itemBtn)
            {
                if (itemBtn[_i] == item) //重複回避
                    continue;
                item.transform.Find("Image-Select").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the first slot whose Image-Item is inactive, saves and redraws. When all six are shown
    /// it returns false without any talk scene.
    /// </summary>
    public bool ItemGet(ItemConfig _item, bool _showBigItem = false)
    {

        for (int i = 0; i < 6; i++)
        {
            GameObject _itemImage = itemBtn[i].transform.Find("Image-Item").gameObject;
            //取れるか比較
            if (!_itemImage.activeSelf)
            {
                //固有ナンバーと見比べ
                haveItem[i] = _item.itemEnum;
                SaveHaveItem();
                RefreshItemView();
                if (_showBigItem)
                {
                    setBigItem(_item);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clears every matching slot and updates the save object without writing it to storage.
    /// </summary>
    public void ItemDelete(CustomSaveData.HAVE_ITEM _deleteItem)
    {
        for (int i = 0; i < 6; i++)
        {
            //固有ナンバーと見比べ
            if (haveItem[i] == _deleteItem)
            {
                haveItem[i] = CustomSaveData.HAVE_ITEM.NONE;
                saveObject.HaveItemSaveData[i] = CustomSaveData.HAVE_ITEM.NONE;
                RefreshItemView();
            }
        }
    }

    public CustomSaveData.HAVE_ITEM getChoiceItem()
    {
        for (int i = 0; i < 6; i++)
        {
            //選択中だったら
            if (itemBtn[i].transform.Find("Image-Select").gameObject.activeSelf)
                return haveItem[i];
        }
        return CustomSaveData.HAVE_ITEM.NONE;
    }

    public void SetItemConfig(ItemConfig[] _itemConfig)
    {
        itemConfig = new ItemConfig[_itemConfig.Length];
        for (int i = 0; i < _itemConfig.Length; i++)
        {
            itemConfig[i] = _itemConfig[i];
        }
    }
    /// <summary>
    /// Sprite-only enlarged view; no object is lent, so closeBigItem skips the restore.
    /// </summary>
    public void setBigItem(ItemConfig _item)
    {
        showBigItem = _item;
        bigItemImage.GetComponent<Image>().sprite = _item.itemSprite;
        bigItemPanel.SetActive(true);
        textUpdate(_item.itemComment);
        Debug.Log(_item.itemComment);
    }
    /// <summary>
    /// Blanks the sprite so only the lent object shows, and records its parent before moving it
    /// under bigItemImage. The text label is not changed.
    /// </summary>
    public void setBigItem(ItemConfig _item, GameObject _object)
    {
        showBigItem = _item;
        bigItemImage.GetComponent<Image>().sprite = null;

        tempBigItemImageParent = _object.transform.parent;
        tempBigItemImage = _object;
        tempBigItemImage.SetActive(true);
        tempBigItemImage.transform.SetParent(bigItemImage.transform,false);

        bigItemPanel.SetActive(true);
    }
    /// <summary>
    /// The lent object is returned only when a parent was recorded. Clearing the parent lets a
    /// later sprite-only view close without moving anything.
    /// </summary>
    public void closeBigItem()
    {
        if (tempBigItemImageParent)
        {
            //親オブジェクトを戻す
            tempBigItemImage.transform.SetParent(tempBigItemImageParent, false);
            tempBigItemImageParent = null;
            tempBigItemImage.SetActive(false);
        }
        bigItemPanel.SetActive(false);
        AudioManager.Instance.PlaySE(AUDIO.SE_CHOICE);
        textUpdate("隅々まで探してみよう。");
    }
    //持っているアイテムの見た目を更新
    public void RefreshItemView()
    {
        for (int i = 0; i < 6; i++)
        {
            //アイテム持っていたら
            if (haveItem[i] != CustomSaveData.HAVE_ITEM.NONE)
            {
                Debug.Log(getItemConfig(haveItem[i]).itemSprite);
                //持ってるアイテムを参照して見た目の内容を更新
                itemBtn[i].transform.Find("Image-Item").gameObject.GetComponent<Image>().sprite = getItemConfig(haveItem[i]).itemSprite;
                itemBtn[i].transform.Find("Image-Item").gameObject.SetActive(true);
            }
            //持っていなかったら
            else
            {
                itemBtn[i].transform.Find("Image-Item").gameObject.SetActive(false);
                itemBtn[i].transform.Find("Image-Select").gameObject.SetActive(false);
            }
        }
    }

    //持っているアイテムを一旦リセット
    public void resetHaveItem()
    {

        for (int i = 0; i < haveItem.Length; i++)
        {
            haveItem[i] = CustomSaveData.HAVE_ITEM.NONE;
            saveObject.HaveItemSaveData[i] = CustomSaveData.HAVE_ITEM.NONE;
        }
    }
    public bool SearchItem(CustomSaveData.HAVE_ITEM _item)
    {
        for (int i = 0; i < 6; i++)
        {
            if (haveItem[i] == _item)
                return true;
        }
        return false;
    }
    /// <summary>
    /// A slot matching _item1 cannot also count for _item2, so asking for the same enum twice needs
    /// two slots holding it.
    /// </summary>
    public bool SearchItem(CustomSaveData.HAVE_ITEM _item1, CustomSaveData.HAVE_ITEM _item2)
    {
        bool _found1 = false;
        bool _found2 = false;
        for (int i = 0; i < 6; i++)
        {
            if (haveItem[i] == _item1 && _found1 == false)
            {
                _found1 = true;
                continue;
            }
            else if (haveItem[i] == _item2)
            {
                _found2 = true;
            }
        }
        return _found1 && _found2;
    }

    /// <summary>
    /// Each call overwrites the stored object and parent, and closeKakudaiImage returns only the
    /// latest one.
    /// </summary>
    public void ShowKakudaiImage(GameObject _object)
    {
        Debug.Log("ShowKakudaiImage()");

        tempKakudaiImageParent = _object.transform.parent;
        tempKakudaiImage = _object;
        tempKakudaiImage.transform.SetParent(kakudaiImage.transform, false);
        tempKakudaiImage.SetActive(true);
        kakudaiPanel.SetActive(true);
    }
    public void closeKakudaiImage()
    {
        //親オブジェクトを戻す
        tempKakudaiImage.transform.SetParent(tempKakudaiImageParent, false);
        tempKakudaiImage.SetActive(false);
        kakudaiPanel.SetActive(false);
        AudioManager.Instance.PlaySE(AUDIO.SE_CHOICE);
    }

    /// <summary>
    /// Copies the six slots into the save object and persists them.
    /// </summary>
    public void SaveHaveItem()
    {
        for (int i = 0; i < 6; i++)
        {
            saveObject.HaveItemSaveData[i] = haveItem[i];
        }
        saveManager.WriteSaveData();
    }

    //ItemEnumを引数に設定されている値を返す
    virtual public ItemConfig getItemConfig(CustomSaveData.HAVE_ITEM _itemEnum)
    {
        foreach (var item in itemConfig)
        {
            if (item.itemEnum == _itemEnum)
            {
                return item;
            }
        }
        return new ItemConfig(null, string.Empty, CustomSaveData.HAVE_ITEM.NONE);
    }
    
}
