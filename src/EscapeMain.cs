/*
 * Runs a side-scrolling escape room: while the left or right button is held, Update slides the
 * background panel each frame, clamps it between 0 and a limit derived from the background image
 * width, and flips and animates the character. A six-slot inventory lives in haveItem. Start loads
 * it from the save data, SaveHaveItem writes it back, and RefreshItemView draws it by looking each
 * enum up in itemConfig, which must be filled (for example by SetItemConfig) before any lookup
 * runs. Tapping a slot selects it, and tapping it again opens the enlarged view. Talk plays novel
 * scenes through GameScene, and Start routes pointer-up on novelPanel to the ADV engine's UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Utage;

public class EscapeMain : MonoBehaviour
{
    /// <summary>
    /// One entry of the item table: the sprite, the comment shown in the text label, the enum key
    /// matched against haveItem, and overlay sprites that setBigItem and RefreshItemView stack on
    /// top as child images. Because this is a value type holding a List, copies kept in showBigItem
    /// or returned by getItemConfig share the same overlay list.
    /// </summary>
    public struct ItemConfig
    {
        public Sprite itemSprite;
        public string itemComment;
        public CustomSaveData.HAVE_ITEM itemEnum;
        public List<Sprite> list;
        public ItemConfig(Sprite _sprite, string _comment, CustomSaveData.HAVE_ITEM _enum)
        {
            itemSprite = _sprite;
            itemComment = _comment;
            itemEnum = _enum;
            // A struct's constructor must assign every field, and setBigItem and RefreshItemView
            // read list.Count, so list is never left null here.
            list = new List<Sprite>();
        }
    }

    public GameScene GameScene;
    //背景パネル
    public GameObject backGroundPanel;
    //背景画像
    public GameObject backGroundImage;


    //セーブ
    private SaveManager saveManager;
    private CustomSaveData saveObject;

    //キャラクター
    public GameObject character;
    Animator animator;
    bool walking;

    //左ボタン
    public GameObject leftBtn;
    bool leftBtnTouch = false;
    //右ボタン
    public GameObject rightBtn;
    bool rightBtnTouch = false;

    //テキストラベル
    public GameObject textLabel;
    //アイテム画面
    public GameObject[] itemBtn = new GameObject[6];
    //拡大アイテム
    public GameObject bigItemPanel;
    public GameObject bigItemImage;
    /// <summary>
    /// Holds the config last passed to setBigItem(ItemConfig); the sprite overload and closeBigItem
    /// leave it unchanged.
    /// </summary>
    public ItemConfig showBigItem;
    //拡大アイテム（詳しく見るやつ）
    public GameObject kakudaiPanel;
    public GameObject kakudaiImage;
    /// <summary>
    /// The object currently lent to the detail panel, and the parent it came from, so that
    /// closeKakudaiImage can put it back.
    /// </summary>
    GameObject tempKakudaiImage;
    Transform tempKakudaiImageParent;

    /// <summary>
    /// Index i matches itemBtn[i], and NONE marks an empty slot. This is the working copy; the save
    /// object changes only through SaveHaveItem, ItemDelete and resetHaveItem.
    /// </summary>
    public CustomSaveData.HAVE_ITEM[] haveItem = new CustomSaveData.HAVE_ITEM[6];

    //持てるアイテムのコンフィグ
    public ItemConfig[] itemConfig;

    public GameObject novelPanel;
    GameObject advUI;

    // Use this for initialization
    void Start()
    {
        // Objects are found by name, so the scene must contain "Canvas-GameUI" with a GameScene,
        // and "AdvEngine" with a child "UI".
        GameScene = GameObject.Find("Canvas-GameUI").GetComponent<GameScene>();
        animator = character.GetComponent<Animator>();
        saveManager = SaveManager.Instance;
        saveObject = saveManager.GetSaveData();
        Debug.Log("EscapeManager.Start()");
        //ロード中に前のデータが残らないように初期化
        for (int i = 0;i< 6; i++)
        {
            haveItem[i] = saveObject.HaveItemSaveData[i];
        }

        advUI = GameObject.Find("AdvEngine").transform.Find("UI").gameObject;
        Debug.Log(advUI);
        // Releasing the pointer on novelPanel is forwarded as a press to AdvUguiManager, so the
        // novel advances as if its own UI were tapped. novelPanel needs an EventTrigger component.
        EventTrigger trigger = novelPanel.GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerUp;
        entry.callback.AddListener((eventData) => { advUI.GetComponent<AdvUguiManager>().OnPointerDown(eventData); });
        trigger.triggers.Add(entry);
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // Translate moves the panel in its own space at 4 units per second, scaled by frame time.
        // The left button moves the panel toward +x, which brings the image's left part into view.
        if (leftBtnTouch)
        {
            backGroundPanel.transform.Translate(4.0f * Time.deltaTime, 0.0f, 0.0f);
        }
        if (rightBtnTouch)
        {
            backGroundPanel.transform.Translate(-4.0f * Time.deltaTime, 0.0f, 0.0f);
        }

        // Left limit: at x >= 0 the panel is snapped to 0, the left button is hidden and walking
        // stops.
        if (backGroundPanel.transform.localPosition.x >= 0.0f)
        {
            leftBtn.SetActive(false);
            backGroundPanel.transform.localPosition = new Vector3(0, 0, 0);
            onTouchEnd_LeftBtn();
        }
        else
        {
            leftBtn.SetActive(true);
        }
        // Right limit is the negated image width minus 640. Example: a 1920-wide image gives
        // -(1920 - 640) = -1280, so the panel can travel at most 1280 units left.
        var backGroundEndPoint = (backGroundImage.GetComponent<RectTransform>().sizeDelta.x - 640.0f) * -1;
        if (backGroundPanel.transform.localPosition.x <= backGroundEndPoint)
        {
            rightBtn.SetActive(false);
            backGroundPanel.transform.localPosition = new Vector3(backGroundEndPoint, 0, 0);
            onTouchEnd_RightBtn();
        }
        else
        {
            rightBtn.SetActive(true);
        }

    }

    /// <summary>
    /// Ignored while already walking, so pressing the other button mid-walk does not change
    /// direction. A negative x scale mirrors the character to face left.
    /// </summary>
    public void onTouchBegan_LeftBtn()
    {
        if (walking)
            return;
        character.transform.localScale = new Vector2(-1, 1);
        leftBtnTouch = true;
        walking = true;
        animator.SetBool("walking", walking);
    }
    /// <summary>
    /// Update also calls this at the left limit to stop the walk and clear the animator flag.
    /// </summary>
    public void onTouchEnd_LeftBtn()
    {
        leftBtnTouch = false;
        walking = false;
        animator.SetBool("walking", walking);
    }
    public void onTouchBegan_RightBtn()
    {
        if (walking)
            return;

        character.transform.localScale = new Vector2(1, 1);
        rightBtnTouch = true;
        walking = true;
        animator.SetBool("walking", walking);
    }
    public void onTouchEnd_RightBtn()
    {
        rightBtnTouch = false;
        walking = false;
        animator.SetBool("walking", walking);
    }
    //テキストラベルの内容の更新
    public void textUpdate(string _text)
    {
        // textLabel must carry a UI Text component.
        textLabel.gameObject.GetComponent<Text>().text = _text;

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
    /// Two-tap selection. The first tap on a filled slot marks it, shows its comment and clears the
    /// marks on every other slot. A tap on the already marked slot opens the enlarged view.
    /// Example: tap slot 2 to select it, tap slot 2 again to enlarge. A slot whose Image-Item is
    /// inactive is ignored.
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
    /// Fills the first slot whose Image-Item is inactive. Occupancy is read from the UI, not from
    /// haveItem, so the view must be current. Example: with slots 0 and 1 shown, the item goes to
    /// slot 2. The slot is written to storage before the view is redrawn.
    /// </summary>
    public bool ItemGet(ItemConfig _item, bool _showBigItem = false)
    {
        for (int i = 0;i< 6; i++)
        {
            GameObject _itemImage = itemBtn[i].transform.Find("Image-Item").gameObject;
            //取れるか比較
            if(!_itemImage.activeSelf)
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
        // Inventory full: the talk scene is started but not awaited, and the method returns false
        // at once.
        StartCoroutine( Talk("荷物がいっぱい"));
        return false;
    }
    /// <summary>
    /// Clears every slot holding the enum, not just the first, and redraws once per match. The save
    /// object is updated, but it reaches storage only when something later writes it, such as
    /// SaveHaveItem.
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
    /// <summary>
    /// True if any slot holds the enum; searching for NONE therefore reports whether an empty slot
    /// exists.
    /// </summary>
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
    /// A match for _item1 claims its slot through continue, so a slot can count for only one of the
    /// two. Example: {A, NONE, ...} gives SearchItem(A, A) = false, while {A, A, ...} gives true.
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
    /// Returns the item in the first slot whose selection mark is active, or NONE when no slot is
    /// marked.
    /// </summary>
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

    /// <summary>
    /// Copies the entries into a new array, so later reassigning elements in the caller's array has
    /// no effect here, although overlay lists stay shared.
    /// </summary>
    public void SetItemConfig(ItemConfig[] _itemConfig)
    {
        itemConfig = new ItemConfig[_itemConfig.Length];
        for (int i = 0; i < _itemConfig.Length; i++)
        {
            itemConfig[i] = _itemConfig[i];
        }
    }
    /// <summary>
    /// Shows the sprite, records showBigItem and writes the comment. Old overlay children are
    /// destroyed before new ones are added; Destroy takes effect at the end of the frame, so old
    /// and new overlays exist together until then.
    /// </summary>
    public void setBigItem(ItemConfig _item)
    {
        showBigItem = _item;
        bigItemImage.GetComponent<Image>().sprite = _item.itemSprite;
        bigItemPanel.SetActive(true);
        textUpdate(_item.itemComment);

        foreach(Transform child in bigItemImage.transform)
        {
            Destroy(child.gameObject);
        }
        if(_item.list.Count != 0)
        {
            foreach(var obj in _item.list)
            {
                // Each overlay is centred on bigItemImage and scaled by 5 after being parented.
                GameObject sabun = new GameObject("ITEMSABUN");
                sabun.AddComponent<Image>().sprite = obj;
                sabun.transform.SetParent(bigItemImage.transform);
                sabun.transform.localScale = new Vector3(5f, 5f);
                sabun.transform.localPosition = new Vector3(0, 0);
            }
        }
    }
    /// <summary>
    /// Swaps only the sprite and opens the panel; showBigItem, the text label and any overlay
    /// children stay as they were.
    /// </summary>
    public void setBigItem(Sprite _sprite)
    {
        bigItemImage.GetComponent<Image>().sprite = _sprite;
        bigItemPanel.SetActive(true);
    }
    /// <summary>
    /// Hides the enlarged view and puts the default hint text back in the label.
    /// </summary>
    public void closeBigItem()
    {
        AudioManager.Instance.PlaySE(AUDIO.SE_CHOICE);
        bigItemPanel.SetActive(false);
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
                //持ってるアイテムを参照して見た目の内容を更新
                itemBtn[i].transform.Find("Image-Item").gameObject.GetComponent<Image>().sprite = getItemConfig(haveItem[i]).itemSprite;
                // An enum missing from itemConfig yields a null sprite, so that slot is made fully
                // transparent. It is still activated, so ItemGet treats it as occupied.
                if (itemBtn[i].transform.Find("Image-Item").gameObject.GetComponent<Image>().sprite == null)
                {
                    itemBtn[i].transform.Find("Image-Item").gameObject.GetComponent<Image>().color = new Color(0, 0, 0, 0);
                }
                else
                {
                    itemBtn[i].transform.Find("Image-Item").gameObject.GetComponent<Image>().color = new Color(255, 255, 255, 1);
                }
                itemBtn[i].transform.Find("Image-Item").gameObject.SetActive(true);
                foreach(var item in itemConfig)
                {
                    if(haveItem[i] == item.itemEnum)
                    {
                        // The old overlay children are destroyed first, so repeated refreshes do
                        // not pile up copies.
                        foreach (Transform child in itemBtn[i].transform.Find("Image-Item").gameObject.transform)
                        {
                            Destroy(child.gameObject);
                            Debug.Log("にゃー");
                        }
                        if (item.list.Count != 0)
                        {
                            foreach (var obj in item.list)
                            {
                                GameObject sabun = new GameObject("ITEMSABUN");
                                sabun.transform.SetParent(itemBtn[i].transform.Find("Image-Item").gameObject.transform);
                                sabun.AddComponent<Image>().sprite = obj;
                                sabun.transform.localScale = new Vector3(5f, 5f);
                                sabun.transform.localPosition = new Vector3(0, 0);
                            }
                        }
                    }
                }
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
    /// <summary>
    /// Lends _object to the detail panel. Because tempKakudaiImageParent is overwritten first,
    /// objects already under kakudaiImage are moved to _object's parent and hidden. SetParent with
    /// false keeps the object's local layout.
    /// </summary>
    public void ShowKakudaiImage(GameObject _object)
    {
        tempKakudaiImageParent = _object.transform.parent;
        //表示する画像に既存のものがあった場合一つ前の親を設定して非アクティブ
        Debug.Log("ShowKakudaiImage()");
        if (kakudaiImage.transform.childCount != 0)
        {
            foreach (Transform child in kakudaiImage.transform)
            {
                child.SetParent(tempKakudaiImageParent, false);
                child.gameObject.SetActive(false);
            }
        }

        tempKakudaiImage = _object;
        tempKakudaiImage.transform.SetParent(kakudaiImage.transform, false);
        tempKakudaiImage.SetActive(true);
        kakudaiPanel.SetActive(true);
    }
    /// <summary>
    /// Depends on a prior ShowKakudaiImage, which set the object and parent used here.
    /// </summary>
    public void closeKakudaiImage()
    {
        //親オブジェクトを戻す
        tempKakudaiImage.transform.SetParent(tempKakudaiImageParent, false);
        tempKakudaiImage.SetActive(false);
        kakudaiPanel.SetActive(false);
        AudioManager.Instance.PlaySE(AUDIO.SE_CHOICE);
    }

    /// <summary>
    /// Copies all six slots into the save object, then persists it with WriteSaveData.
    /// </summary>
    public void SaveHaveItem()
    {
        for (int i = 0;i< 6; i++)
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
