/*
 * Runs one game session as a state machine. FixedUpdate sets the current GameState to Busy and
 * then runs that state's one-shot handler, which usually picks the next state: Initializing,
 * Building, GamersTurn, then CheckMoreSteps and Merging until the board settles. Update watches
 * for taps only while a hammer or same-number booster is armed and waiting for a target tile.
 * Booster and continue purchases check the coin balance, debit it when the effect is applied and
 * double that item's price. The board is saved as JSON under a key built from the current game
 * mode, reloaded while building, and emptied on win or game over.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using UnityEngine.SceneManagement;

using System.Text;
using ZKWCryptoPlayerPrefs;

public class GameManager : MonoBehaviour
{
    #region Singleton
    private static GameManager _instance = null;
    public static GameManager Instance {
        get {
            // Found in the scene on first access if Awake has not run yet; Awake then assigns this
            // component directly.
            if(_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
            }
            return _instance;
        }
    }
    #endregion

    #region "Inspector"
    [Space(3)]
    [Header("UI BoosterTutorial:")]
    public GameObject UIBoosterTutorialQuestionImage1;
    public GameObject UIBoosterTutorialQuestionImage2;
    public GameObject UIBoosterTutorialQuestionImage3;

    [Space(3)]
    [Header("UI Buttons in GamePlayScreen:")]
    public GameObject HammerButtonGO;
    public GameObject ShuffleButtonGO;
    public GameObject Booster8888ButtonGO;

    [Header("Boosters:")]
    public Text hammerPriceText;
    public Text shufflePriceText;
    public Text booster8888PriceText;
    /// <summary>
    /// Set to false once a continue is bought; saved with the session and restored by LoadGameJson.
    /// </summary>
    public bool isFirstUsegeContinueInCurrentSession;

    [Space(3)]
    [Header("UI CongratWords:")]
    public GameObject CanvasCongratWord;
    public Text CongratWordText;
    public Animator CongratWordAnimator;
    /// <summary>
    /// Lets only one congratulation word animate at a time; ShowCongratWordFinishHandler clears it.
    /// </summary>
    public bool IsRunningAnimation = false;

    [Space(3)]
    [Header("UI DayNight:")]
    public Image GamePlay_Bg_Image;
    public Image GamePlay_StrokeLine_Image;

    [Space(5)]
    public GameState CurrentState;
    /// <summary>
    /// Snapshot written by SaveState and put back by RestoreState.
    /// </summary>
    private GameState SavedState;

    /// <summary>
    /// Static, so it keeps its value across scene loads; its integer value picks the save slot key,
    /// and it is passed when reporting scores.
    /// </summary>
    public static GameMode CurrentMode;
    /// <summary>
    /// Set by GoogleGameServices while a sign-in popup is open, and cleared half a second after the
    /// result arrives.
    /// </summary>
    public static bool PopUpPausedGame = false;

    #region UI
    public GameObject UITutorialScreenPrefab;
    public GameObject UIBoosterButtonsPanelScreen;
    #endregion

    #endregion

    /// <summary>
    /// Seconds spent in WaitingBeforeMergingNext; reset to zero when the 0.6 s wait ends.
    /// </summary>
    float waitTime = 0;
    SavedSession savedSession;
    /// <summary>
    /// Starting coin prices. Each doubles after every purchase, e.g. a hammer costs 200, then 400,
    /// then 800. Only continuePrice is stored in the save.
    /// </summary>
    public int hammerPrice = 200;
    public int shufflePrice = 100;
    public int booster8888Price = 300;
    public int continuePrice = 450;

    /// <summary>
    /// Words for merges of 8 to 11 figures, each shown with the color at the same index.
    /// </summary>
    private string[] wordsList1 = new[] { "NICE!", "COOL!", "LUCKY!" };
    private string[] wordsColorsList1 = new[] { "#7500C0", "#C0003F", "#004CF7" };
    /// <summary>
    /// Starts at -1 so the first increment shows index 0.
    /// </summary>
    int orderIndex1 = -1;

    /// <summary>
    /// Words for merges of 12 or more figures, paired with the colors below by index.
    /// </summary>
    private string[] wordsList2 = new[] { "INCREDIBLE!", "MARVELOUS! " };
    private string[] wordsColorsList2 = new[] { "#00976E", "#EB4D00" };
    int orderIndex2 = -1;

    private string dayColor = "#fbf8f0";
    private string nightColor = "#1a0025";

    #region UI Button Handlers
    public void OnClickStoreButton()
    {
        DialogController.instance.ShowDialog(DialogType.Shop, DialogShow.STACK);
    }

    /// <summary>
    /// A question mark stays visible for each booster whose explanation has not been shown yet.
    /// </summary>
    public void UpdateUIBoosterTutorialQuestionImages()
    {
        UIBoosterTutorialQuestionImage1.SetActive(!Prefs.GetBoosterTutorialStateByType(BoosterType.HAMMER));
        UIBoosterTutorialQuestionImage2.SetActive(!Prefs.GetBoosterTutorialStateByType(BoosterType.SHUFFLE));
        UIBoosterTutorialQuestionImage3.SetActive(!Prefs.GetBoosterTutorialStateByType(BoosterType.SAME_NUMBER));
    }

    public void OnHammerButtonClick()
    {
        // The first press only opens the booster's explanation and marks it as seen. A second
        // press while the hammer is armed cancels it, and presses while another booster is armed
        // do nothing. Otherwise the hammer is armed if the balance covers its price, or the shop
        // opens.
        if (!Prefs.GetBoosterTutorialStateByType(BoosterType.HAMMER))
        {
            Prefs.SetBoosterTutorialStateByType(BoosterType.HAMMER, true);
            this.ShowUIBoosterTutorial(BoosterType.HAMMER);
            return;
        }

        if (this.CurrentState == GameState.GamersBoosterTurnHammer)
        {
            this.CancelHammer();
            return;
        }

        if (this.CurrentState == GameState.GamersBoosterTurnHammer
            || this.CurrentState == GameState.GamersBoosterTurnShuffle
            || this.CurrentState == GameState.GamersBoosterTurn8888)
        {
            return;
        }

        int currentBalance = CurrencyController.GetBalance();
        // The balance is only checked here. Coins are debited later, in ApplyHammer, once a tile
        // is tapped, so cancelling costs nothing.
        if (currentBalance >= this.hammerPrice)
        {
            this.ActivateHammer();
            this.ChangeState(GameState.GamersBoosterTurnHammer);
            return;
        }

        OnClickStoreButton();
    }

    public void OnShuffleButtonClick()
    {
        // Same flow as the hammer button, except shuffle needs no target tile, so it is paid and
        // applied at once rather than armed.
        if (!Prefs.GetBoosterTutorialStateByType(BoosterType.SHUFFLE))
        {
            Prefs.SetBoosterTutorialStateByType(BoosterType.SHUFFLE, true);
            this.ShowUIBoosterTutorial(BoosterType.SHUFFLE);
            return;
        }

        if (this.CurrentState == GameState.GamersBoosterTurnShuffle)
        {
            this.CancelShuffle();
            return;
        }

        if (this.CurrentState == GameState.GamersBoosterTurnHammer
            || this.CurrentState == GameState.GamersBoosterTurnShuffle
            || this.CurrentState == GameState.GamersBoosterTurn8888)
        {
            return;
        }

        int currentBalance = CurrencyController.GetBalance();
        if (currentBalance >= this.shufflePrice)
        {
            this.ApplyShuffle();
            return;
        }

        OnClickStoreButton();
    }

    public void On8888ButtonClick()
    {
        // Same flow as the hammer button; once armed, the booster takes effect on the next tile
        // tapped, read in Update.
        if (!Prefs.GetBoosterTutorialStateByType(BoosterType.SAME_NUMBER))
        {
            Prefs.SetBoosterTutorialStateByType(BoosterType.SAME_NUMBER, true);
            this.ShowUIBoosterTutorial(BoosterType.SAME_NUMBER);
            return;
        }

        if (this.CurrentState == GameState.GamersBoosterTurn8888)
        {
            this.Cancel8888();
            return;
        }

        if (this.CurrentState == GameState.GamersBoosterTurnHammer
            || this.CurrentState == GameState.GamersBoosterTurnShuffle
            || this.CurrentState == GameState.GamersBoosterTurn8888)
        {
            return;
        }

        int currentBalance = CurrencyController.GetBalance();
        if (currentBalance >= this.booster8888Price)
        {
            this.Activate8888();
            this.ChangeState(GameState.GamersBoosterTurn8888);
            return;
        }

        OnClickStoreButton();
    }

    public void OnContinueButtonClick()
    {
        // Continue has no explanation step or armed state; it is paid and applied immediately.
        int currentBalance = CurrencyController.GetBalance();
        if (currentBalance >= continuePrice)
        {
            ApplyContinue();
        }
        else
        {
            OnClickStoreButton();
        }
    }
    #endregion

    #region UI Updaters

    private void UIUpdateBoosterPrices()
    {
        this.hammerPriceText.text = hammerPrice.ToString();
        this.shufflePriceText.text = shufflePrice.ToString();
        this.booster8888PriceText.text = booster8888Price.ToString();
    }

    #endregion

    #region Booster Methods

    private void ActivateShuffle()
    {
        print("[ActivateShuffle]");
        // A scale of 0.85 marks a booster button as armed; the Cancel and Apply methods set it
        // back to 1.
        this.ShuffleButtonGO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
    }

    private void CancelShuffle()
    {
        print("[CancelShuffle]");
        // Cancelling goes through CheckMoreSteps rather than straight to GamersTurn, so the usual
        // board check picks the next state.
        ChangeState(GameState.CheckMoreSteps);
        this.ShuffleButtonGO.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    private void ApplyShuffle()
    {
        print("[ApplyShuffle]");
        // Debits the current price, then doubles it for the next purchase: 100, then 200, then
        // 400.
        CurrencyController.DebitBalance(this.shufflePrice);this.shufflePrice *= 2;
        this.UIUpdateBoosterPrices();
        MapManager.instance.CheckBoardAndShuffle(true, true);
        ChangeState(GameState.CheckMoreSteps);
        this.ShuffleButtonGO.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    private void ActivateHammer()
    {
        print("[ActivateHammer]");
        this.HammerButtonGO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
    }

    private void CancelHammer()
    {
        print("[CancelHammer]");
        // As with shuffle, cancelling hands control back to the board check without charging
        // anything.
        ChangeState(GameState.CheckMoreSteps);
        this.HammerButtonGO.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    private void ApplyHammer(MapTile mapTile)
    {
        print("[ApplyHammer]");
        CurrencyController.DebitBalance(this.hammerPrice);this.hammerPrice *= 2;
        this.UIUpdateBoosterPrices();
        mapTile.ExplodeByHammerBooster();
        MapManager.instance.Explode2();
        // The state stays GamersBoosterTurnHammer until this timer fires, after twice the hammer
        // scale time, and only then moves to CheckMoreSteps.
        Timer.Schedule(this, MapTile.SCALE_TIME_FOR_HAMMER_BOOSTER * 2f, () => { ChangeState(GameState.CheckMoreSteps); });
        this.HammerButtonGO.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    private void Activate8888()
    {
        print("[Activate8888]");
        this.Booster8888ButtonGO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
    }

    private void Cancel8888()
    {
        print("[Cancel8888]");
        ChangeState(GameState.CheckMoreSteps);
        this.Booster8888ButtonGO.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    private void Apply8888(MapTile mapTile)
    {
        print("[Apply8888]");
        CurrencyController.DebitBalance(this.booster8888Price);this.booster8888Price *= 2;
        this.UIUpdateBoosterPrices();
        var size = MapManager.instance.xSize;
        var ySize = MapManager.instance.ySize;
        var mapTiles = MapManager.instance.mapTiles;
        MapTile mTile;
        // Every tile whose weight equals the tapped tile's weight is exploded, the tapped tile
        // included, and then Explode2 runs once for the whole board.
        int weight = mapTile.weight;
        for(int x = 0; x < size; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                mTile = mapTiles[x, y];
                if(mTile.weight == weight)
                {
                    mTile.ExplodeByHammerBooster();
                }
            }
        }
        MapManager.instance.Explode2();
        this.Booster8888ButtonGO.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    private void ApplyContinue()
    {
        print("[ApplyContinue]");
        CurrencyController.DebitBalance(this.continuePrice); this.continuePrice *= 2;
        UIUpdateBoosterPrices();
        // Recorded in the next SaveGameJson, so a reloaded session still knows a continue was
        // bought.
        isFirstUsegeContinueInCurrentSession = false;
        this.ApplyContinueAlgorithm();
    }

    public void ApplyContinueAlgorithm()
    {
        print("[ApplyContinueAlgorithm]");
        var size = MapManager.instance.xSize;
        var ySize = MapManager.instance.ySize;
        var mapTiles = MapManager.instance.mapTiles;
        MapTile mTile;
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                mTile = mapTiles[x, y];
                // Only weights found in MapTile.INIT_WEIGHT at an index above 0 are exploded. A
                // tile holding the weight at index 0 is kept, and so is any weight not in the
                // array, since IndexOf returns -1 for it.
                if (Array.IndexOf(MapTile.INIT_WEIGHT, mTile.weight) > 0)
                {
                    mTile.ExplodeByHammerBooster();
                }
            }
        }
        MapManager.instance.Explode2();
    }

    void ShowUIBoosterTutorial(BoosterType boosterType)
    {
        Prefs.selectedBoosterId = (int)boosterType;
        DialogController.instance.ShowDialog(DialogType.BoosterExplanation, DialogShow.STACK);
    }

    #endregion

    // ========= Congrat Words =========

    public void CheckAndShowCongratWordByCountFigures(int count)
    {
        // Counts below 8 show nothing. Counts of 8 to 11 cycle through wordsList1 and 12 or more
        // through wordsList2; e.g. three merges of 9 show NICE!, COOL!, LUCKY!, and a fourth wraps
        // back to NICE!. The index still advances when ShowCongratWord skips a word because
        // another is animating.
        if(count >= 8 && count < 12)
        {
            orderIndex1++;

            if(orderIndex1 >= wordsList1.Length)
            {
                orderIndex1 = 0;
            }

            ShowCongratWord(wordsList1[orderIndex1], wordsColorsList1[orderIndex1]);
        }
        else if(count >= 12)
        {
            orderIndex2++;

            if (orderIndex2 >= wordsList2.Length)
            {
                orderIndex2 = 0;
            }

            ShowCongratWord(wordsList2[orderIndex2], wordsColorsList2[orderIndex2]);
        }
    }

    void ShowCongratWord(string word, string hexString)
    {
        // Ignored while a word is on screen; the flag is cleared 1.8 s later by
        // ShowCongratWordFinishHandler.
        if (IsRunningAnimation) return;

        IsRunningAnimation = true;
        Color color;
        ColorUtility.TryParseHtmlString(hexString, out color);
        CongratWordText.color = color;
        CongratWordText.text = word;
        CanvasCongratWord.SetActive(true);
        // Restarting the Idle state at time 0 before setting the trigger makes each word start its
        // show animation from the beginning.
        CongratWordAnimator.Play("Idle", -1, 0);

        CongratWordAnimator.SetTrigger("show1");

        Invoke("ShowCongratWordFinishHandler", 1.8f);
    }

    public void ShowCongratWordFinishHandler()
    {
        // Returns the animator to Idle and hides the canvas, so the next word can start.
        CongratWordAnimator.Play("Idle", -1, 0);
        CongratWordAnimator.StopPlayback();
        CanvasCongratWord.SetActive(false);
        IsRunningAnimation = false;
    }

    // ========= DayNight =========
   Color GetCurrentColor()
    {
        // Night or day is taken from Prefs.isNightMode; both colors are fixed hex strings parsed
        // on each call.
        var currentColorString = Prefs.isNightMode ? nightColor : dayColor;
        Color currentColor;
        ColorUtility.TryParseHtmlString(currentColorString, out currentColor);
        return currentColor;
    }

    public void SetDayNight()
    {
        var currentColor = GetCurrentColor();
        this.GamePlay_Bg_Image.color = currentColor;

        // Only the stroke line's alpha changes, 0.3 at night and 1 by day; its RGB stays as set.
        Color color = GamePlay_StrokeLine_Image.color;
        if (Prefs.isNightMode)
        {
            color.a = 0.3f;
        }
        else
        {
            color.a = 1f;
        }
        GamePlay_StrokeLine_Image.color = color;
    }

    public void SetUIDayNightForImage(Image image)
    {
        // Lets other screens give an Image the same day or night background color as the game
        // board.
        var currentColor = GetCurrentColor();
        image.color = currentColor;
    }
    #region "Awake & Start"

    void Awake()
    {
        // Assigned here so Instance does not need to search the scene.
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Only sets the state; the initializing work runs on the next FixedUpdate.
        ChangeState(GameState.Initializing);
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// 状態を変更する
    /// </summary>
    /// <param name="newState">New state.</param>
    public void ChangeState(GameState newState)
    {
        this.CurrentState = newState;
    }

    /// <summary>
    /// 今の状態を保存する
    /// </summary>
    public void SaveState()
    {
        this.SavedState = this.CurrentState;
    }

    /// <summary>
    /// 保存された状態を現在の状態とする
    /// </summary>
    public void RestoreState()
    {
        this.CurrentState = this.SavedState;
    }
    #endregion

    #region ステートマシン
    void FixedUpdate()
    {
        // Each one-shot state is switched to Busy before its handler runs, so the handler runs
        // only once. If the handler sets no new state, the machine stays Busy until another
        // ChangeState call.
        if (this.CurrentState == GameState.Initializing)
        {
            this.CurrentState = GameState.Busy;
            this.StateHandlerInitializing();
        }
        else if (this.CurrentState == GameState.Building)
        {
            this.CurrentState = GameState.Busy;
            this.StateHandlerBuilding();
        }
        else if (this.CurrentState == GameState.Processing)
        {
            // Processing only moves to Busy and runs no handler.
            this.CurrentState = GameState.Busy;
        }
        else if (this.CurrentState == GameState.CheckMoreSteps)
        {
            this.CurrentState = GameState.Busy;
            this.StateHandlerCheckMoreSteps();
        }
        else if (this.CurrentState == GameState.Merging)
        {
            this.CurrentState = GameState.Busy;
            this.StateHandlerMerging();
        } 
        else if(this.CurrentState == GameState.WaitingBeforeMergingNext)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so with Unity's
            // default 0.02 s the wait lasts 30 steps before the board is checked again.
            waitTime += Time.deltaTime;
            if(waitTime >= 0.6f)
            {
                waitTime = 0;
                GameManager.Instance.ChangeState(GameState.CheckMoreSteps);
            }
        }
        else if (this.CurrentState == GameState.GameOver)
        {
            this.CurrentState = GameState.Busy;
            this.StateHandlerGameOver();
        }
        else if (this.CurrentState == GameState.Win)
        {
            this.CurrentState = GameState.Busy;
            this.StateHandlerWin2048();
        }
        else if (this.CurrentState == GameState.Menu)
        {
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Booster target taps are read here because mouse-up and touch-ended events are reported
        // per frame, and FixedUpdate can miss them.
        if (this.CurrentState == GameState.GamersTurn)
        {
        }
        else if (this.CurrentState == GameState.GamersBoosterTurnHammer)
        {
            this.StateGamersBoosterTurnHammer();
        }
        else if (this.CurrentState == GameState.GamersBoosterTurn8888)
        {
            this.StateGamersBoosterTurn8888();
        }

    }

    public void SaveGame0()
    {
        // Writes an empty string to this mode's save slot; LoadGameJson treats that as no save, so
        // the next build starts a fresh board.
        String keyName = "save" + (int)GameManager.CurrentMode;
        CPlayerPrefs.SetString(keyName, string.Empty);
    }

    public void SaveGameJson()
    {
        print("SaveGameJson");
        // When there is no board, nothing is written and the previous save stays as it was.
        if (MapManager.instance == null || MapManager.instance.mapTiles == null) return;

        String content = string.Empty;

        var size = MapManager.instance.xSize;
        var ySize = MapManager.instance.ySize;
        int[] weightList = new int[size * ySize];
        var mapTiles = MapManager.instance.mapTiles;
        MapTile mTile;
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                mTile = mapTiles[x, y];
                // The board is flattened with the index x * xSize + y. LoadGameJson reads it back
                // with the same formula, so the two must be changed together.
                weightList[x * size + y] = mTile.weight;
            }
        }
        savedSession = new SavedSession();
        savedSession.CurrentScore = ScoreController.GetBalance();
        savedSession.isFirstUsegeContinueInCurrentSession = isFirstUsegeContinueInCurrentSession;
        savedSession.continuePrice = continuePrice;
        savedSession.mapWeightList = weightList;

        content = JsonUtility.ToJson(savedSession);

        // The key is "save" followed by the mode's integer value, e.g. a mode with value 3 uses
        // "save3".
        String keyName = "save" + (int)GameManager.CurrentMode;
        CPlayerPrefs.SetString(keyName, content);
    }

    public bool LoadGameJson()
    {
        String keyName = "save" + (int)GameManager.CurrentMode;
        String content = CPlayerPrefs.GetString(keyName);
        // With no save or an emptied one, this writes an empty slot and returns false, leaving the
        // freshly built board untouched.
        if (string.IsNullOrEmpty(content))
        {
            CPlayerPrefs.SetString("save" + (int)GameManager.CurrentMode, string.Empty);
            return false;
        }

        SavedSession data = JsonUtility.FromJson<SavedSession>(content);

        // Restores score, continue flag and continue price; booster prices are not part of the
        // save.
        ScoreController.SetBalance(data.CurrentScore);
        isFirstUsegeContinueInCurrentSession = data.isFirstUsegeContinueInCurrentSession;
        continuePrice = data.continuePrice;

        var weightList = data.mapWeightList;
        var size = MapManager.instance.xSize;
        var ySize = MapManager.instance.ySize;
        var mapTiles = MapManager.instance.mapTiles;
        MapTile mTile;
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                mTile = mapTiles[x, y];
                // Expects the saved list to match the current board dimensions; each tile takes
                // its stored weight and refreshes its appearance.
                mTile.weight = weightList[x * size + y];
                mTile.UpdateWeightAndColor();
            }
        }

        return true;
    }

    #endregion

    #region "State Machine Implemetation"
    private void StateHandlerInitializing()
    {
        // Score starts at zero; LoadGameJson in the Building step may replace it with the saved
        // score.
        ScoreController.SetBalance(0);

        UpdateUIBoosterTutorialQuestionImages();
        UIUpdateBoosterPrices();

        // The Building handler runs on the next FixedUpdate.
        Instance.ChangeState(GameState.Building);
    }

    private void StateHandlerBuilding()
    {
        // The board must exist before LoadGameJson writes saved weights into its tiles, and the
        // next figure is created after loading.
        SetDayNight();
        MapManager.instance.CreateBoard();
        LoadGameJson();
        MapManager.instance.CreateNextFigure();
        Instance.ChangeState(GameState.GamersTurn);
    }

    private void StateUpdateGamersTurn()
    {
        // Taps are ignored while a dialog is open; a mouse press launches the next figure.
        if (DialogController.instance.IsDialogShowing()) return;
        if (Input.GetMouseButtonDown(0))
        {
            MapManager.instance.StartFlyNextFigure();
        }
    }

    private void StateGamersBoosterTurnHammer()
    {
        MapTile mapTile = GetMapTileInStateGamersBoosterTurn();
        // Nothing happens until a tile is tapped, so the booster stays armed across frames.
        if (mapTile != null)
        {
            this.ApplyHammer(mapTile);
        }
    }

    private void StateGamersBoosterTurn8888()
    {
        MapTile mapTile = GetMapTileInStateGamersBoosterTurn();
        if (mapTile != null)
        {
            this.Apply8888(mapTile);
        }
    }

    private MapTile GetMapTileInStateGamersBoosterTurn()
    {
        // Reacts on release: either the first touch ending or the left mouse button coming up.
        // When a touch is present, its position is used instead of the mouse.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetMouseButtonUp(0))
        {
            Vector3 tapPoint;
            if (Input.touchCount > 0)
            {
                tapPoint = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
            }
            else
            {
                tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }

            // A zero-length 2D raycast at the tap point finds the collider under it. Only objects
            // tagged "MapTile" that also carry a MapTile component are returned.
            RaycastHit2D hit = Physics2D.Raycast(tapPoint, Vector2.zero);
            if (!hit && !hit.transform)
            {
                return null;
            }

            if(!hit.transform.gameObject.tag.Equals("MapTile"))
            {
                return null;
            }

            var gameObject = hit.transform.gameObject;

            var mapTile = gameObject.GetComponent<MapTile>();

            if(mapTile != null)
            {
                return mapTile;
            }
        }

        return null;
    }

    private void StateHandlerGameOver()
    {
        // Reported before the board is cleared, so GetMaxWeightOnMap reads the game's tiles.
        ReportData();
        MapManager.instance.ClearMapTiles();
        MapManager.instance.ClearMapTileNextFigure();
        // Emptying the save means the next Building step starts a fresh board instead of the
        // finished one.
        Instance.SaveGame0();
        DialogController.instance.ShowDialog(DialogType.Win, DialogShow.STACK);
    }

    private void StateHandlerWin2048()
    {
        // Unlike game over, the board is not cleared here, and reporting happens after the dialog
        // opens.
        Instance.SaveGame0();
        DialogController.instance.ShowDialog(DialogType.Win2048, DialogShow.STACK);
        ReportData();
    }

    private void ReportData()
    {
        // A score is sent only when it equals the stored best score, i.e. this game set or matched
        // the record.
        if (BestScoreController.GetBalance() == ScoreController.GetBalance())
        {
            GoogleGameServices.instance.ReportScore(ScoreController.GetBalance(), GameManager.CurrentMode);
        }
        int maxWeightOnMap = MapManager.instance.GetMaxWeightOnMap();
        // Reports the highest tile weight only when it beats the last value reported, kept in
        // Prefs.maxWeightOnMapReported. E.g. with 512 stored, a board topping at 1024 reports 1024
        // and stores it, while a later 512 reports nothing. GameMode.NONE sends it to the
        // max-weight leaderboard.
        if(maxWeightOnMap > Prefs.maxWeightOnMapReported)
        {
            Prefs.maxWeightOnMapReported = maxWeightOnMap;
            GoogleGameServices.instance.ReportScore(maxWeightOnMap, GameMode.NONE);
        }
    }

    private void StateHandlerCheckMoreSteps()
    {
        // Decides what follows a move. Pending merges go to Merging, and dead tiles are exploded
        // by Explode3 while the state stays Busy. Otherwise the game either ends or the turn is
        // reset for the player.
        var newMoreSteps = MapManager.instance.CheckMoreSteps();
        if (newMoreSteps)
        {
            Instance.ChangeState(GameState.Merging);
        }
        else
        {
            var existDeadTiles = MapManager.instance.isExistDeadMapTiles();
            if (existDeadTiles)
            {
                MapManager.instance.Explode3();
            }
            else
            {
                var gameOver = MapManager.instance.CheckGameOver();
                if (gameOver)
                {
                    Instance.ChangeState(GameState.GameOver);
                }
                else
                {
                    // Clears the per-turn last-changed markers and starts the next-figure
                    // animation before returning control to the player.
                    MapManager.instance.ClearMapTiles_IsLastChangedWeight();
                    MapManager.instance.mapTileNextFigure.StartCoroutine_IAnimNextFigure();
                    Instance.ChangeState(GameState.GamersTurn);
                }
            }
        }
    }

    private void StateHandlerMerging()
    {
        // Sets no state, so the machine stays Busy until another ChangeState call.
        MapManager.instance.Merging();
    }

    #endregion
}
