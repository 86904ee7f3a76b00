/*
 * Keeps one in-memory CustomSaveData under the key CommonSave and persists it through Utage's
 * SaveIOSystem. Instance returns the first SaveManager found in the scene and caches it. Awake
 * removes extra components, loads the data and keeps the object across scene loads. Other classes
 * change the object returned by GetSaveData directly and then call WriteSaveData to persist it;
 * the Save and UnlockChapter helpers write for themselves.
 */
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    // シングルトンにするための設定--start--
    static SaveManager instance = null;
    /// <summary>
    /// Unity creates components itself, so the single-instance rule is enforced in Awake rather
    /// than by this constructor.
    /// </summary>
    SaveManager() { }
    public static SaveManager Instance
    {
        get
        {
            if(instance == null)
            {
                instance = (SaveManager)FindObjectOfType(typeof(SaveManager));
            }
            return instance;
        }
    }

    public void Awake()
    {
        // A surplus SaveManager is removed only as a component, and its GameObject remains.
        // Whichever object FindObjectOfType returned first and Instance cached is the one that
        // survives.
        if (this != Instance)
        {
            Destroy(this);
            return;
        }
        LoadSaveData();
        DontDestroyOnLoad(this.gameObject);
    }
    // --end---

    // Saveキー
    private const string SAVE_NAME = "CommonSave";

    // Saveデータのインスタンス
    private CustomSaveData saveData;

    // SaveDataロード
    public void LoadSaveData()
    {
        // Loads only once. Later calls keep whatever is in memory, including changes that have not
        // been written.
        if (saveData == null)
        {
            saveData = SaveIOSystem.GetClass<CustomSaveData>(SAVE_NAME, new CustomSaveData());
        }
    }

    // SaveData取得
    public CustomSaveData GetSaveData()
    {
        // Callers in this code change fields on the returned object and then call WriteSaveData to
        // persist them.
        return saveData;
    }

    // SaveData書き込み
    public void WriteSaveData()
    {
        // 書込
        SaveIOSystem.SetClass(SAVE_NAME, saveData);
        // 保存
        SaveIOSystem.Save();
        Debug.Log("書き込んだでー");
    }

    // 脱出の保存
    public void SaveEscape(int chapterNo)
    {
        // An escape continue stores a chapter number and clears the label. Title.StartScene later
        // loads "GameScene" plus that number in two digits.
        saveData.ContinueType = CustomSaveData.CONTINUE_SCENE.ESCAPE;
        saveData.ContinueChapterNo = chapterNo;
        saveData.ContinueLabel = string.Empty;
        WriteSaveData();
    }

    // ノベルの保存
    public void SaveNovel(string labelName)
    {
        // A novel continue changes only the type and label. ContinueChapterNo keeps its previous
        // value.
        saveData.ContinueType = CustomSaveData.CONTINUE_SCENE.NOVEL;
        saveData.ContinueLabel = labelName;
        WriteSaveData();
    }

    public void UnlockChapter(int chapterNum)
    {
        // 現在のチャプターFlag
        if (saveData.ChapterUnlockList.Contains(chapterNum))
            return;

        // Numbers already in the list return early without a write, so repeated unlock commands
        // leave the save unchanged.
        saveData.ChapterUnlockList.Add(chapterNum);
        WriteSaveData();
    }

    /// <summary>
    /// Resets every per-chapter flag array to false, held items to NONE and the tutorial to Start,
    /// then writes. The unlock list, purchase flags and continue data are left as they are.
    /// </summary>
    public void resetSaveData()
    {
        Debug.Log("resetSaveData()");

        // 第0章
        for (int i = 0; i < saveData.ep0_flags.Length; ++i)
        {
            saveData.ep0_flags[i] = false;
        }

        // 第1章
        for (int i = 0; i < saveData.ep1_flags.Length; ++i)
        {
            saveData.ep1_flags[i] = false;
        }

        // 第2章
        for (int i = 0; i < saveData.ep2_flags.Length; ++i)
        {
            saveData.ep2_flags[i] = false;
        }

        // 第3章
        for (int i = 0; i < saveData.ep3_flags.Length; ++i)
        {
            saveData.ep3_flags[i] = false;
        }

        // 第4章
        for (int i = 0; i < saveData.ep4_flags.Length; ++i)
        {
            saveData.ep4_flags[i] = false;
        }

        for (int i = 0; i < saveData.ep4_flagNum.Length; ++i)
        {
            // Refills with 1, 2, 3 and so on, so a length-4 array becomes {1, 2, 3, 4}.
            saveData.ep4_flagNum[i] = i + 1;
        }

        // 第5章
        for (int i = 0; i < saveData.ep5_flags.Length; ++i)
        {
            saveData.ep5_flags[i] = false;
        }

        // 第6章
        for (int i = 0; i < saveData.ep6_flags.Length; ++i)
        {
            saveData.ep6_flags[i] = false;
        }

        // 第7章
        for (int i = 0; i < saveData.ep7_flags.Length; ++i)
        {
            saveData.ep7_flags[i] = false;
        }

        // 第8章
        for (int i = 0; i < saveData.ep8_flags.Length; ++i)
        {
            saveData.ep8_flags[i] = false;
        }

        for (int i = 0; i < saveData.ep9_flags.Length; ++i)
        {
            saveData.ep9_flags[i] = false;
        }
        for (int i = 0; i < saveData.ep9_flagNum.Length; ++i)
        {
            saveData.ep9_flagNum[i] = i + 1;
        }
        // After the same 1-based fill, entries 4 and 5 are zeroed, so a length-6 array becomes {1,
        // 2, 3, 4, 0, 0}. The array needs at least six entries.
        saveData.ep9_flagNum[4] = 0;
        saveData.ep9_flagNum[5] = 0;


        // 第10章 (EX)
        for (int i = 0; i < saveData.ep10_flags.Length; ++i)
        {
            saveData.ep10_flags[i] = false;
        }

        // 第11章（EX）
        for (int i = 0; i < saveData.ep11_flags.Length; ++i)
        {
            saveData.ep11_flags[i] = false;
        }

        // 第12章（EX）
        for (int i = 0; i < saveData.ep12_flags.Length; ++i)
        {
            saveData.ep12_flags[i] = false;
        }

        // 第13章（EX）
        for (int i = 0; i < saveData.ep13_flags.Length; ++i)
        {
            saveData.ep13_flags[i] = false;
        }

        // 所持アイテムリスト
        for (int i = 0; i < saveData.HaveItemSaveData.Length; ++i)
        {
            saveData.HaveItemSaveData[i] = CustomSaveData.HAVE_ITEM.NONE;
        }

        // チュートリアル
        saveData.tutorial = CustomSaveData.tutorialState.Start;

        WriteSaveData();
    }
}
