/*
 * Builds and runs the board of stands that hold pieces (Cat objects) and boxes, as the scene
 * singleton. On Start it clamps the saved level, spawns one stand per unlocked slot, restores each
 * slot's saved piece or box plus boxes earned while away, places camera and board for that level,
 * then checks for a stalled board. Spawning also starts a per-frame auto-merge loop. CatStandList
 * is the shared state: saving, income, merging, masking and the no-move check all walk it in
 * order, reading each stand's CatSit and BoxSit children. State is saved after merges and removals
 * and on pause and quit, and income is recomputed when ornaments change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class CatObjectGroup : SingletonMono<CatObjectGroup>
{
    [SerializeField]
    private Transform ThisTransform;
    [SerializeField]
    private GameObject CatPrefab;
    [SerializeField]
    private GameObject BoxPrefab;    
    /// <summary>
    /// Indexed by PlaceManager.Type(id), so each type value must be a valid index into this array.
    /// </summary>
    [SerializeField]
    private GameObject[] CatStandPrefab = new GameObject[9];
	
    [SerializeField]
    private Camera MainCamera;
    [SerializeField]
    private Transform BoardTransform;
    [SerializeField]
    private SpriteRenderer BoardSpriteRenderer;
	[SerializeField]
	private SpriteRenderer _sprBackground1;
	[SerializeField]
	private SpriteRenderer _sprBackground2;

    /// <summary>
    /// Level whose stands already exist; AddNewCatStand compares against it to avoid cloning the
    /// same level twice.
    /// </summary>
    private int NowLevel;
    /// <summary>
    /// Number of boxes still to hand out to empty stands during this restore; each one placed uses
    /// up one.
    /// </summary>
    private int SpawnBoxTime;           
    /// <summary>
    /// Kept so a running board-width tween can be killed before a new one starts.
    /// </summary>
    private Tweener BoardSizeTweener;

    /// <summary>
    /// Stand order here is the same order SaveGroupState writes and RecoverState reads by index.
    /// </summary>
    public List<CatStand> CatStandList = new List<CatStand>();

    private void Awake()
    {
        // Set in Awake so other objects' Start methods can already reach the instance.
        Instance = this;
    }

    private void Start()
    {
        if (ThisTransform == null)
        {
            ThisTransform = transform;
        }
        
		// 復原傢俱
        RecoverCatStand();
        // Runs after RecoverCatStand so it sees the restored pieces.
        Instance.CheckNoMoreMove();

        HBGManager.Instance.onStateUpdated += Instance_onStateUpdated;
        OrnamentManager.Instance.onOrnamentUpdated += Instance_onOrnamentUpdated;
        _UpdateBackground();
    }

    private void OnDestroy()
    {
        // Removes the same handlers added in Start so the managers keep no handler on a destroyed
        // object.
        HBGManager.Instance.onStateUpdated -= Instance_onStateUpdated;
        OrnamentManager.Instance.onOrnamentUpdated -= Instance_onOrnamentUpdated;
    }

    void Instance_onOrnamentUpdated()
    {
        // Ornaments can change income, so the total is rebuilt.
        Instance.CheckEarn();
    }

    void Instance_onStateUpdated()
    {
        _UpdateBackground();
    }

    private void _UpdateBackground()
    {
        // A background value of 1 hides both background sprites; any other value shows them.
        if (HBGManager.Instance.GetCurrentBackground() == 1)
        {
            _sprBackground1.enabled = false;
            _sprBackground2.enabled = false;
        }         
        else
        {
            _sprBackground1.enabled = true;
            _sprBackground2.enabled = true;
        }
    }
	// 復原傢俱
    private void RecoverCatStand()
    {
		// 初始 空間 = 1，所以當空間小於 1 的時候，空間 = 1
        if (PlayerPrefsManager.Level < 1)
        {
            // Keeps the level in 1..max; e.g. a saved 0 becomes 1 and a value above the game
            // maximum becomes the maximum.
            PlayerPrefsManager.Level = 1;
        }
		// 當目前的空間 大於 遊戲空間的時候，目前空間 = 遊戲空間
        if (PlayerPrefsManager.Level > SingletonMono<GameInfo>.Instance.GetGameMaxLevel())
        {
            PlayerPrefsManager.Level = SingletonMono<GameInfo>.Instance.GetGameMaxLevel();
        }
        SpawnCatStand();
		// 當目前空間 >1
        if (PlayerPrefsManager.Level > 1)
        {
            // Levels above 1 use the "Level_N" layout keys; level 1 uses "Default_1".
            MainCamera.orthographicSize = Singleton<PlaceManager>.Instance.CameraSize("Level_" + PlayerPrefsManager.Level);
            ThisTransform.position = Singleton<PlaceManager>.Instance.MoveTarget("Level_" + PlayerPrefsManager.Level);

            // The board is placed at the negative of the target's x, e.g. a target x of 4 puts the
            // board at local x -4.
            BoardTransform.localPosition = Vector2.right * Singleton<PlaceManager>.Instance.MoveTarget("Level_" + PlayerPrefsManager.Level).x * -1;
            // Width comes from PlaceManager while the current height is kept.
            BoardSpriteRenderer.size = Vector2.right * Singleton<PlaceManager>.Instance.BoardWidth("Level_" + PlayerPrefsManager.Level) + Vector2.up * BoardSpriteRenderer.size.y;
        }
        else // 本來的空間
        {
            MainCamera.orthographicSize = Singleton<PlaceManager>.Instance.CameraSize("Default_1");
            ThisTransform.position = Singleton<PlaceManager>.Instance.MoveTarget("Default_1");

            BoardTransform.localPosition = Vector2.right * Singleton<PlaceManager>.Instance.MoveTarget("Default_1").x * -1;
            BoardSpriteRenderer.size = Vector2.right * Singleton<PlaceManager>.Instance.BoardWidth("Default_1") + Vector2.up * BoardSpriteRenderer.size.y;
        }
		// 目前 空間 level = 空間
        NowLevel = PlayerPrefsManager.Level;
    }
	// 產生座位 
    private void SpawnCatStand()
    {
        // One box per full 10 seconds away, e.g. 95 s gives 9; a negative span gives no boxes
        // because RecoverState needs a positive count.
        SpawnBoxTime = (int)((UnbiasedTime.Instance.Now() - PlayerPrefsManager.LeaveTime).TotalSeconds / 10d);
        if(!PlayerPrefsManager.IsFinishTutorial)
        {
            // Before the tutorial is done, no boxes are granted for time away.
            SpawnBoxTime = 0;
        }
		// 產生 座位
        for (int i = 1; i <= 6; i++)
        {   
            CloneCatStandPrefab("Default_" + i);
            RecoverState(i - 1);
        }

        // 如何空間大於 1 還要另外再產生椅子
        for (int i = 2; i <= PlayerPrefsManager.Level; i++)
        {
            if (i > SingletonMono<GameInfo>.Instance.GetGameMaxLevel())
            {
                break;
            }
            CloneCatStandPrefab("Level_" + i);
            RecoverState(6 + i - 2);
        }

        // Saves at once so the boxes just granted for time away are stored.
        SaveGroupState();
        Instance.CheckAutoCombine();
    }
    #region -- Cat & Box --
	// 產生座位
    private void CloneCatStandPrefab(string id)
    {
		// stand 就是一張背景
        GameObject newStand = Instantiate(CatStandPrefab[Singleton<PlaceManager>.Instance.Type(id)]);
        newStand.name = "CatStand_" + id;
        // Parenting with worldPositionStays false makes SetPosition a position local to the group.
        newStand.transform.SetParent(ThisTransform, false);
        newStand.transform.localPosition = Singleton<PlaceManager>.Instance.SetPosition(id);
        CatStand standScript = newStand.GetComponent<CatStand>();
        standScript.SetToyObjectActive(id);
        // Appended, so a stand's index is the order in which it was cloned.
        CatStandList.Add(standScript);
    }

    private void RecoverState(int index)
    {   
        // A stand with no saved entry stays empty.
        if (index >= PlayerPrefsManager.StandState.Count)
        {
            return;
        }
        if (0 >= PlayerPrefsManager.StandState.Count)
        {
            return;
        }
		//PlayerPrefsManager.StandState 儲存上次關程式時 象間的狀態
		//PlayerPrefsManager.StandStateStruct 是一個物件 他包多個資訊 來判斷象間上是否有 東西 
		// 目前象間上 沒東西 而且 離開遊戲 期間 每 10 秒 還可產生一個 建材
        if (PlayerPrefsManager.StandState[index].State == 0 && SpawnBoxTime > 0)
        {
            int type = 0;
			// 預設 建材 等級 = 最低等級
            int level = PlayerPrefsManager.MinLevel;
			
            // Random.Range(0, 100) gives 0..99, so 7 of 100 values win, a 7% chance.
            if (PlayerPrefsManager.MaxLevel >= 5 && Random.Range(0, 100) < 7)  // 放大建材等級大於 5 才有機率出現等級 +1
            {
                type = 1;
                // Integer Range excludes the top, so the level is MinLevel+1..MinLevel+4; e.g.
                // MinLevel 2 gives 3..6.
                level = Random.Range(PlayerPrefsManager.MinLevel + 1, PlayerPrefsManager.MinLevel + 1 + 4);
            }
			
			// 產生 建材
            GameObject box = Instantiate(BoxPrefab);
            box.GetComponent<Box>().SetBoxData(type, level, CatStandList[index].BoxSit, CatStandList[index].CatSit);
            SpawnBoxTime--;
        }
        // 象間上有 建材
        else if (PlayerPrefsManager.StandState[index].State == 1)
        {
			// 產生 建材
            GameObject box = Instantiate(BoxPrefab);
            // The last stand in the list is the one cloned just before this call, matching index
            // in SpawnCatStand's sequence.
            box.GetComponent<Box>().SetBoxData(PlayerPrefsManager.StandState[index].BoxType, PlayerPrefsManager.StandState[index].Level, CatStandList[CatStandList.Count - 1].BoxSit, CatStandList[CatStandList.Count - 1].CatSit);
        }
        // 象間上 有 傢俱 
        else if(PlayerPrefsManager.StandState[index].State == 2)
        {
			// 產生 傢俱
            GameObject cat = Instantiate(CatPrefab);
            // Restores a piece at its saved level onto the stand just cloned.
            cat.GetComponent<Cat>().SetCatData(PlayerPrefsManager.StandState[index].Level, CatStandList[CatStandList.Count - 1].CatSit, CatStandList[CatStandList.Count - 1].BoxSit);
        }
    }
	// 增加新空間
    public void AddNewCatStand(int level)
    {
        // Asking for the level already built adds nothing.
        if (NowLevel == level)
        {
            return;
        }
		// 更新空間
        NowLevel = level;
		// 產生椅子
        CloneCatStandPrefab("Level_" + level);
        // Each of the four moves below tweens over 1 second and only starts when the target
        // differs from the current value.
        if (MainCamera.orthographicSize != Singleton<PlaceManager>.Instance.CameraSize("Level_" + level))
        {
			// 改變 照相機 大小
            MainCamera.DOOrthoSize(Singleton<PlaceManager>.Instance.CameraSize("Level_" + level), 1.0f);
        }
        if (ThisTransform.position != (Vector3)Singleton<PlaceManager>.Instance.MoveTarget("Level_" + level))
        {
			// 改變 象間 位置 
            ThisTransform.DOMove(Singleton<PlaceManager>.Instance.MoveTarget("Level_" + level), 1.0f);
        }
        if (BoardTransform.localPosition != Vector3.right * Singleton<PlaceManager>.Instance.MoveTarget("Level_" + level).x * -1)
        {
            BoardTransform.DOLocalMove(Vector3.right * Singleton<PlaceManager>.Instance.MoveTarget("Level_" + level).x * -1, 1.0f);
        }
        if (BoardSpriteRenderer.size != Vector2.right * Singleton<PlaceManager>.Instance.BoardWidth("Level_" + level) + Vector2.up * BoardSpriteRenderer.size.y)
        {
            // Killing a playing size tween keeps two tweens from writing the board size at once.
            if (BoardSizeTweener != null && BoardSizeTweener.IsPlaying())
            {
                BoardSizeTweener.Kill();
            }
            // The height in the end value is read when the tween starts and stays fixed.
            BoardSizeTweener = DOTween.To(() => BoardSpriteRenderer.size, x => BoardSpriteRenderer.size = x, Vector2.right * Singleton<PlaceManager>.Instance.BoardWidth("Level_" + level) + Vector2.up * BoardSpriteRenderer.size.y, 1.0f);
        }
        // A new area also shows its popup, counts toward the unlock-board daily task and sends a
        // level_up event.
        SingletonMono<PopupManager>.Instance.ShowPopupNewLand();

		Singleton<HDailyTaskManager>.Instance.IncProgress(HDailyTaskManager.Type.UnlockBoard, 0);
        TrackUtil.CustomEvent("level_up", PlayerPrefsManager.Level.ToString(), string.Empty, string.Empty);
    }

    #endregion

    #region -- Cat --

    /// <summary>
    /// Highlights every stand whose piece has the dragged piece's level, skipping the dragged piece
    /// itself.
    /// </summary>
    public void ShowMask(int level, Cat dragCat)
    {
        Cat tempCat = null;
        for (int i = 0; i < CatStandList.Count; i++)
        {
            if (CatStandList[i].CatSit.childCount > 0)
            {
                tempCat = CatStandList[i].CatSit.GetChild(0).GetComponent<Cat>();
                if (tempCat != null && tempCat.Level == level && dragCat != tempCat)
                {
                    CatStandList[i].ShowMask(true);
                }
            }
        }
    }
    public void HideMask()
    {
        for (int i = 0; i < CatStandList.Count; i++)
        {
            CatStandList[i].ShowMask(false);
        }
    }
	// 儲存象間
    public void SaveGroupState()
    {
        // Nothing is saved until the tutorial is finished.
        if (!PlayerPrefsManager.IsFinishTutorial)
        {
            return;
        }
		
        Cat tempCat = null;
        Box tempBox = null;

        List<PlayerPrefsManager.StandStateStruct> tempStandStateList = new List<PlayerPrefsManager.StandStateStruct>();
        for (int i = 0; i < CatStandList.Count; i++)
        {
            // The piece slot is checked first, so a stand holding both a piece and a box is saved
            // as a piece (state 2, type 0).
            if (CatStandList[i].CatSit.childCount > 0)   // 有家具
            {
                tempCat = CatStandList[i].CatSit.GetChild(0).GetComponent<Cat>();
                if (tempCat != null)
                {
                    tempStandStateList.Add(new PlayerPrefsManager.StandStateStruct(2, 0, tempCat.Level));
                }
            }
            else if (CatStandList[i].BoxSit.childCount > 0)  // 有 材料
            {
                tempBox = CatStandList[i].BoxSit.GetChild(0).GetComponent<Box>();
                if (tempBox != null)
                {
                    // Boxes are saved as state 1 with their type and spawn level.
                    tempStandStateList.Add(new PlayerPrefsManager.StandStateStruct(1, tempBox.BoxType, tempBox.SpawnLevel));
                }
            }
            else if (CatStandList[i].CatSit.childCount == 0 && CatStandList[i].BoxSit.childCount == 0)
            {
                // An empty stand gets a default entry, whose State of 0 RecoverState reads as
                // empty.
                tempStandStateList.Add(new PlayerPrefsManager.StandStateStruct());
            }
        }
        // Replaces the whole saved list rather than merging into it.
        PlayerPrefsManager.StandState = tempStandStateList;
    }
	// 計算金錢收益
    public void CheckEarn()
    {
        Cat tempCat = null;
        float tempEarn = 0;

        for (int i = 0; i < CatStandList.Count; i++)
        {
            if (CatStandList[i].CatSit.childCount > 0)   // 有家具
            {
                tempCat = (CatStandList[i].CatSit.GetChild(0)).GetComponent<Cat>();
                if (tempCat != null)
                {
                    tempEarn += Singleton<CatManager>.Instance.Earn(tempCat.Level, SceneManager.GetActiveScene().buildIndex);
                }
            }
        }

        SingletonMono<GameInfo>.Instance.MoneyEarn = tempEarn;
    }
	// 確認是否還能合成
    public void CheckNoMoreMove()
    {
        Cat tempCat = null;
        Cat tempOtherCat = null;

        for (int i = 0; i < CatStandList.Count; i++)
        {
            if (CatStandList[i].CatSit.childCount > 0)   // 有家具
            {
                tempCat = (CatStandList[i].CatSit.GetChild(0)).GetComponent<Cat>();
                if (tempCat != null)
                {
                    // Only later stands are compared, since any pair with an earlier stand was
                    // already tested.
                    for (int j = i + 1; j < CatStandList.Count; j++)
                    {
                        if (CatStandList[j].CatSit.childCount > 0)
                        {
                            tempOtherCat = (CatStandList[j].CatSit.GetChild(0)).GetComponent<Cat>();
                            if (tempOtherCat != null && tempCat.Level == tempOtherCat.Level)
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
            else
            {
                return;
            }
        }

        SingletonMono<PopupManager>.Instance.ShowPopupNoMoreMove();
    }

    /// <summary>
    /// Collects every piece, but leaves without removing anything if a piece slot's child has no
    /// Cat.
    /// </summary>
    public void RemoveLowest5Building()
    {
        Cat tempCat = null;
        List<Cat> tempCatList = new List<Cat>();
        for (int i = 0; i < CatStandList.Count; i++)
        {
            if (CatStandList[i].CatSit.childCount > 0)
            {
                tempCat = (CatStandList[i].CatSit.GetChild(0)).GetComponent<Cat>();
                if (tempCat != null)
                {
                    tempCatList.Add(tempCat);
                }
                else
                {
                    return;
                }
            }
        }
        // Exchange sort by ascending level, so the first five entries are the lowest-level pieces;
        // ties fall in any order.
        for (int i = 0; i < tempCatList.Count; i++)
        {
            for (int j = i + 1; j < tempCatList.Count; j++)
            {
                if (tempCatList[i].Level > tempCatList[j].Level)
                {
                    tempCatList = SwapCat(tempCatList, i, j);
                }
            }
        }
        Destroy(tempCatList[0].gameObject);
        Destroy(tempCatList[1].gameObject);
        Destroy(tempCatList[2].gameObject);
        Destroy(tempCatList[3].gameObject);
        Destroy(tempCatList[4].gameObject);
        // Saves one frame later, once the destroyed pieces are gone.
        StartCoroutine(WaitSave());
    }

	// 交換傢俱
    private List<Cat> SwapCat(List<Cat> catList, int a, int b)
    {
        Cat tempCat = catList[a];
        catList[a] = catList[b];
        catList[b] = tempCat;
        return catList;
    }

    /// <summary>
    /// Saves once a piece or box destroyed this frame is gone: Destroy takes effect at the frame's end.
    /// </summary>
    public void SaveGroupStateNextFrame()
    {
        StartCoroutine(WaitSave());
    }

    private IEnumerator WaitSave()
    {
        // Waits a frame because Destroy only takes effect at the end of the current frame.
        yield return null;
        SaveGroupState();
        CheckEarn();
    }
    #endregion

    #region -- 事件 --

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Saves when the app is paused, for example when it goes to the background.
            SaveGroupState();
        }
    }

    private void OnApplicationQuit()
    {
        SaveGroupState();
    }

    #endregion
    #region -- AutoCombine -- 

    /// <summary>
    /// 要先呼叫 SpawnCatStand 新增好 Cat Object 才可呼叫此方法。
    /// </summary>
    public void CheckAutoCombine()
    {
        StartCoroutine(_ToCheckAutoCombine());
    }

    private IEnumerator _ToCheckAutoCombine()
    {
        bool isContinue = true;
        // Merges one round per frame until a round finds no pair, then updates income and saves once.
        while(isContinue)
        {
            // Waiting a frame lets pieces destroyed in the last round disappear before the board
            // is scanned again.
            yield return null;
            isContinue = _CheckAutoCombine();
        }

        // Income and save run once after the last round.
        yield return null;
        Instance.CheckEarn();
        SaveGroupState();
    }

    /// <summary>
    /// 檢查同等級的櫃子是否超過兩台，是的話就合成。
    /// </summary>
    /// <returns></returns>
    private bool _CheckAutoCombine()
    {
        // With no auto-combine time left nothing merges and the loop ends.
        if(SingletonMono<GameSystem>.Instance.AutoCombineTime <= 0)
            return false;

        int gameMaxLevel = SingletonMono<GameInfo>.Instance.GetGameMaxLevel();

        Cat cat = null;
        List<Cat> all = new List<Cat>();
        for (int i = 0; i < CatStandList.Count; i++)
        {
            cat = CatStandList[i].GetComponentInChildren<Cat>();
            // Pieces already at the game's top level are never merged.
            if(cat != null && cat.Level < gameMaxLevel)
            {
                all.Add(cat);
            }
        }

        // unique keeps the first piece found for each level.
        List<Cat> unique = new List<Cat>();
        for(int i = 0; i < all.Count; i++)
        {
            if(!unique.Exists(it => it.Level == all[i].Level))
            {
                unique.Add(all[i]);
            }
        }

        // No two pieces share a level, so there is nothing to merge.
        if(unique.Count == all.Count)
        {
            return false;
        }

        // second keeps the second piece found for each duplicated level.
        List<Cat> second = new List<Cat>();
        for(int i = 0; i < all.Count; i++)
        {
            if(!unique.Exists(it => it == all[i]) &&
            !second.Exists(it => it.Level == all[i].Level))
            {
                second.Add(all[i]);
            }
        }

        // Destroys each second piece and calls CatCondo on the first of that level, so at most one
        // pair per level merges per round; e.g. levels [3,3,5,3,5] merge pieces 0+1 and 2+4, and
        // piece 3 waits for a later round.
        for(int i = second.Count - 1; i >= 0; i--)
        {
            var cat1 = second[i];
            var cat2 = unique.Find(it => it.Level == second[i].Level);
            if(cat2 != null)
            {
                Destroy(cat1.gameObject);
                cat2.CatCondo();
            }
        }

        return true;
    }

    #endregion
}
