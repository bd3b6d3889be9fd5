/*
 * Runs one level of a bubble-shooter scene as a finite state machine whose current and previous
 * states are static, so they survive a scene load. The methods named after a GameState with
 * _Enter, _Update and _Exit suffixes act as that state's handlers. A level goes SheetDownLoad →
 * Init → Start → Reload, then loops Reload → Ready → Shoot or SkillShoot → BubblePop →
 * BubbleObject1 → BubbleDrop → BubbleObject2 → Reload until Reload finds no rescues left
 * (GameClearDrop → GameClearShoot → GameClear) or no shots left (GameOver). Many handlers poll
 * flags owned by BubbleManager, Catapult and SkillManager, or count objects tagged "Bubble",
 * "PopBubble" and "DropBubble", every frame before moving on. Each Exit records its own state as
 * the previous one, and popup callbacks that leave the level reset the state to SheetDownLoad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using StateMachine = FiniteStateMachine.StateMachine.StateMachine<GameManager.GameState>;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Shared by every GameManager. Awake rebuilds it each time one wakes, and it starts in
    /// whatever state eGameState holds at that moment.
    /// </summary>
    static StateMachine fsm;

    /// <summary>
    /// Every member except Tutorial has matching _Enter, _Update and _Exit handlers below.
    /// SheetDownLoad is the enum's default value, so a fresh process starts there.
    /// </summary>
    public enum GameState
    {
        SheetDownLoad,
        Init,
        Start,
        Tutorial,
        Reload,
        Ready,
        Shoot,
        SkillShoot,
        SkillPop11111,
        BubblePop,
        BubbleDrop,
        BubbleObject1,
        BubbleObject2,
        BubbleSwap,
        GameClearDrop,
        GameClearShoot,
        GameClear,
        GameOver
    }

    /// <summary>
    /// Current state, returned by GetGameState. It is written only through ChangeState, which keeps
    /// it in step with fsm.
    /// </summary>
    static GameState eGameState;
    /// <summary>
    /// Set by every Exit handler to the state being left, so an Enter handler can read through
    /// GetPrevState where it came from.
    /// </summary>
    static GameState ePrevState;

    static GameManager s_Instance = null;
    public static GameManager Instance { get { return s_Instance; } }

    /// <summary>
    /// Set while a single touch is held on mobile and cleared on release. A release only counts as
    /// a possible shot if this was set.
    /// </summary>
    bool bTouchBegin = false;
    /// <summary>
    /// True when the press began over a UI element. Such a press neither aims nor shoots, and the
    /// flag is cleared on release.
    /// </summary>
    bool bObjectTouch = false;

    /// <summary>
    /// Indexed by the stage's background number. Init_Enter falls back to index 0 when that number
    /// is out of range.
    /// </summary>
    public Sprite[] sprBackgroundImage;

    /// <summary>
    /// Set on entering SheetDownLoad. Together with bTempStart it lets SheetDownLoad_Update start
    /// TempCoroutine only once.
    /// </summary>
    bool downloadready = false;
    bool bTempStart = false;

    /// <summary>
    /// Keeps Init_Update from starting InitDelay more than once. Init_Enter clears it at the start
    /// of each level.
    /// </summary>
    bool bInitDelay = false;

    /// <summary>
    /// Uses Unity's overloaded null test, so an instance that has been destroyed also counts as
    /// absent.
    /// </summary>
    public static bool IsInstance()
    {
        if (s_Instance == null)
            return false;

        return true;
    }

    /// <summary>
    /// The first GameManager keeps the singleton and any later one destroys its GameObject. The
    /// state machine is built on the current static eGameState. Popup callbacks set that back to
    /// SheetDownLoad before leaving the scene, so a reloaded scene enters SheetDownLoad.
    /// </summary>
    void Awake()
    {
        if (s_Instance == null)
        {
            s_Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        fsm = StateMachine.Initialize(this, eGameState);
    }

    public static GameState GetGameState()
    {
        return eGameState;
    }

    public static GameState GetPrevState()
    {
        return ePrevState;
    }

    public static void SetPrevState(GameState _State)
    {
        ePrevState = _State;
    }

    /// <summary>
    /// A request for the state already held is ignored, so an Enter handler never runs twice in a
    /// row for the same state. The enum is updated before fsm.ChangeState, so handlers that run
    /// during the switch already see the new value in GetGameState.
    /// </summary>
    public static void ChangeState(GameState _GameState)
    {
        if (eGameState != _GameState)
        {
            eGameState = _GameState;
            fsm.ChangeState(eGameState);
        }
    }

    /// <summary>
    /// Opens the pause popup when the app is paused in one of the play states, Reload through
    /// BubbleSwap in enum order. Nothing happens during the intro, clear or game-over states, while
    /// a purchase check is running, or when a pause popup is already open.
    /// </summary>
    void OnApplicationPause(bool _pause)
    {
        if (GetGameState() == GameState.Ready ||
            GetGameState() == GameState.Reload ||
            GetGameState() == GameState.Shoot ||
            GetGameState() == GameState.SkillShoot ||
            GetGameState() == GameState.SkillPop11111 ||
            GetGameState() == GameState.BubblePop ||
            GetGameState() == GameState.BubbleDrop ||
            GetGameState() == GameState.BubbleObject1 ||
            GetGameState() == GameState.BubbleObject2 ||
            GetGameState() == GameState.BubbleSwap)
        {
            if (_pause)
            {
                if (!ButtonManager.Instance.bPurchaseCheck)
                {
                    if (ButtonManager.Instance.objPopupPause == null)
                    {
                        SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_CLICK);

                        // The popup is stored on ButtonManager, so the null check above sees it on
                        // the next pause and GameClearDrop_Enter can hide it.
                        ButtonManager.Instance.objPopupPause = SOLVITIX.Popup.Make<SOLVITIX.PopupPause>("PopupPause");

                        // The first callback returns to the menu: it clears the shark babies,
                        // loads Menu asynchronously and resets the state so the next GameManager
                        // starts at SheetDownLoad. The second callback does nothing.
                        ButtonManager.Instance.objPopupPause.Show(GlobalData.canvasGameUI.GetComponent<RectTransform>(),
                            () =>
                            {
                                SharkBabyMananger.Instance.ClearSharkBaby();
                                SceneManager.LoadSceneAsync("Menu");

                                ChangeState(GameState.SheetDownLoad);
                            },
                            () =>
                            {
                            }
                        );
                    }
                }
            }
        }
    }

    void SheetDownLoad_Enter()
    {
        downloadready = true;
    }

    void SheetDownLoad_Update()
    {
        if (downloadready && !bTempStart)
        {
            StartCoroutine(TempCoroutine());
        }
    }

    /// <summary>
    /// bTempStart is set before the first yield. StartCoroutine runs up to that yield at once, so
    /// the next SheetDownLoad_Update already sees the flag and starts no second coroutine. After
    /// 0.1 s the level moves to Init.
    /// </summary>
    IEnumerator TempCoroutine()
    {
        bTempStart = true;

        yield return new WaitForSeconds(0.1f);

        ChangeState(GameState.Init);
    }

    /// <summary>
    /// Like every Exit handler here, this only records its own state as the previous one.
    /// </summary>
    void SheetDownLoad_Exit()
    {
        SetPrevState(GameState.SheetDownLoad);
    }

    /// <summary>
    /// Sets up the whole level in one frame. It caps the frame rate, picks a render resolution,
    /// loads the level data, initialises every manager and the UI, then clears bInitDelay so
    /// Init_Update can schedule the move to Start.
    /// </summary>
    void Init_Enter()
    {
        Application.targetFrameRate = 60;

        // Height over width, taken before any resolution change. It is reused below for the
        // background stretch.
        float ratio = (float)Screen.height / Screen.width;

        // Screens of at most 720 × 1280 = 921,600 pixels keep their native size at 60 Hz.
        if ((Screen.width * Screen.height) <= (720 * 1280))
        {
            Screen.SetResolution(Screen.width, Screen.height, true, 60);
        }
        else
        {
            // Taller than 16:9: the width becomes 720 and the height keeps the aspect ratio. For
            // example, 1125×2436 has a ratio of about 2.1653, and 720 × 2.1653 = 1559.04 truncates
            // to 1559, giving 720×1559.
            if (ratio > 1.7777778f) // iphone x 케이스
            {
                int width = 720;
                Screen.SetResolution(width, (int)(width * ((float)Screen.height / (float)Screen.width)), true, 60);
            }
            else
            {
                // Otherwise the height becomes 1280 and the width is scaled by the same factor.
                // For example, 1536×2048 gives 1280/2048 = 0.625 and round(1536 × 0.625) = 960, so
                // the resolution is 960×1280.
                float height = Screen.height;
                float heightRatio = (1280f / height);
                int newWidth = Mathf.RoundToInt(Screen.width * heightRatio);
                Screen.SetResolution(newWidth, 1280, true, 60);
            }
        }

        // The level comes from the stored OpenLevel key, or 1 when nothing is stored. The clear
        // and game-over popups rewrite this key before reloading the scene.
        GlobalData.nCurrentLevel = PlayerPrefs.GetInt("OpenLevel", 1);

        GlobalData.Init();

        // Every manager gets InitInstance first. The Init pass further down reaches the same
        // components through their static Instance properties, and only after LevelData.LoadLevel
        // has run.
        GameObject objManager = GameObject.Find("-Manager");
        objManager.GetComponent<SkillManager>().InitInstance();
        objManager.GetComponent<BubbleManager>().InitInstance();
        objManager.GetComponent<ButtonManager>().InitInstance();
        objManager.GetComponent<PlayerManager>().InitInstance();
        objManager.GetComponent<ComboManager>().InitInstance();
        objManager.GetComponent<ScoreManager>().InitInstance();
        objManager.GetComponent<SkillProcess>().InitInstance();
        objManager.GetComponent<SharkBabyMananger>().InitInstance();
        objManager.GetComponent<ParticleManager>().InitInstance();
        objManager.GetComponent<TutorialManager>().InitInstance();
        GlobalData.objGameUICatapult.GetComponent<Catapult>().InitInstance();
        GlobalData.objGameUICatapult.GetComponent<UIUpdaterCatapult>().InitInstance();
        GameObject objShellBox = GameObject.Find("ShellBox");
        objShellBox.GetComponent<ShellBox>().InitInstance();

        // A stored TestMode of 1 selects test loading. Any other value, or a missing key (read as
        // 0), means normal play.
        bool bTest = false;
        if (PlayerPrefs.GetInt("TestMode") == 1)
        {
            bTest = true;
        }
        else
        {
            bTest = false;
        }
        LevelData.LoadLevel(GlobalData.nCurrentLevel, bTest);

        int nStageBG = SOLVITIX.Stage.GetStageBG(GlobalData.nCurrentLevel);

        // An out-of-range background number, negative or past the end of sprBackgroundImage, falls
        // back to the first sprite.
        if (nStageBG < 0 || nStageBG >= sprBackgroundImage.Length)
        {
            nStageBG = 0;
        }

        GameObject objMapBackground = GameObject.Find("-Map_Background");

        Image backGround = objMapBackground.transform.Find("-Background").GetComponent<Image>();
        backGround.sprite = sprBackgroundImage[nStageBG];

        // On screens taller than 16:9 the background is stretched 1.2× vertically only.
        if (ratio > 1.7777778f) // iphone x 케이스
        {
            backGround.rectTransform.localScale = new Vector3(1, 1.2f, 1);
        }

        BubbleManager.Instance.BubbleInit();
        Catapult.Instance.Init();
        PlayerManager.Instance.Init();
        SkillManager.Instance.Init();
        ComboManager.Instance.Init();
        ScoreManager.Instance.Init();
        SharkBabyMananger.Instance.Init();
        ParticleManager.Instance.Init();
        TutorialManager.Instance.Init();
        SkillProcess.Instance.Init();
        ButtonManager.Instance.Init();
        ShellBox.Instance.Init();

        SOLVITIX.Tutorial.Init();
        BubbleOctopus.Init();
        BubbleStar.Init();

        PlayerManager.Instance.CheckRescueCount(true);
        SOLVITIX.PopupGameOver.ResetContinueCount();
        // bClearStage means the level already has a stored score above 0. In test mode it keeps
        // whatever value it had.
        if (!bTest)
        {
            if (SOLVITIX.Stage.GetScore(GlobalData.nCurrentLevel) > 0)
            {
                GlobalData.bClearStage = true;
            }
            else
            {
                GlobalData.bClearStage = false;
            }
        }

        GameObject.Find("-TopUI").GetComponent<UIUpdaterTop>().Init();
        GameObject.Find("-BottomUI").GetComponent<UIUpdaterBottom>().Init();
        GlobalData.objGameUICatapult.GetComponent<UIUpdaterCatapult>().Init();

        PlayerPrefs.SetInt("GameLoading", 1);

        bInitDelay = false;
    }

    /// <summary>
    /// Starts InitDelay on the first update only. The level moves to Start 0.5 s later.
    /// </summary>
    void Init_Update()
    {
        if (!bInitDelay)
        {
            bInitDelay = true;
            StartCoroutine(InitDelay());
        }
    }

    void Init_Exit()
    {
        SetPrevState(GameState.Init);
    }

    IEnumerator InitDelay()
    {
        yield return new WaitForSeconds(0.5f);
        ChangeState(GameState.Start);
    }

    void Start_Enter()
    {

        // Stage music is found as an offset from BG_STAGE_SELECT. For example, a stage BGM number
        // of 2 plays the eType value two places after it.
        SOLVITIX.Sound.PlayBgm((SOLVITIX.Sound.eType)((int)SOLVITIX.Sound.eType.BG_STAGE_SELECT + SOLVITIX.Stage.GetStageBGM(GlobalData.nCurrentLevel)));

        // Colliders stay off while the bubble field scrolls up. Start_Update turns them back on
        // once BubbleManager.bScrollReady is set.
        BubbleManager.Instance.SetBubbleObjectCollider(false);
        BubbleManager.Instance.SetBoxObjectCollider(false);
        BubbleManager.Instance.BubbleScrollUpStart();

        bReadyGo = false;
    }

    bool bReadyGo = false;
    /// <summary>
    /// bReadyGo makes sure the ready/go sequence and the collider switch-on happen once per entry
    /// into Start.
    /// </summary>
    void Start_Update()
    {
        if (BubbleManager.bScrollReady && !bReadyGo)
        {
            bReadyGo = true;
            StartCoroutine(ReadyGoCorutine());

            BubbleManager.Instance.SetBubbleObjectCollider(true);
            BubbleManager.Instance.SetBoxObjectCollider(true);
        }
    }

    void Start_Exit()
    {
        SetPrevState(GameState.Start);
    }

    /// <summary>
    /// Ready/go intro: wait 0.3 s, show the ready animation, wait 1.2 s, show the go animation,
    /// wait 0.9 s, then go to Reload. That is about 2.4 s after the scroll finished. Each prefab is
    /// destroyed after the length of its animator's current state.
    /// </summary>
    IEnumerator ReadyGoCorutine()
    {
        yield return new WaitForSeconds(0.3f);

        SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_READYGO);

        GameObject objReady = Instantiate(Resources.Load("Prefabs/Ingame/ready_go1", typeof(GameObject)), GlobalData.canvasGameUI.transform) as GameObject;
        objReady.GetComponent<Animator>().enabled = true;
        Destroy(objReady.gameObject, objReady.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        yield return new WaitForSeconds(1.2f);

        GameObject objGo = Instantiate(Resources.Load("Prefabs/Ingame/ready_go2", typeof(GameObject)), GlobalData.canvasGameUI.transform) as GameObject;
        objGo.GetComponent<Animator>().enabled = true;
        Destroy(objGo.gameObject, objGo.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        yield return new WaitForSeconds(0.9f);

        ChangeState(GameState.Reload);
    }

    /// <summary>
    /// The skill is kept when arriving from Ready, which is the extra-bubble path in Ready_Update.
    /// From any other state, including GameOver's continue, it is reset.
    /// </summary>
    void Reload_Enter()
    {
        BubbleManager.Instance.SetBubbleScroll();
        Catapult.Instance.SetSpawn(true);

        if (GetPrevState() != GameState.Ready)
        {
            SkillManager.Instance.ResetSkill();
        }

        BubbleStarfish.SetPopStarfish(false);
    }

    /// <summary>
    /// Does nothing until the field has finished scrolling. The rescue check comes first, so a shot
    /// that frees the last rescue target clears the level even when the show count has reached 0.
    /// </summary>
    void Reload_Update()
    {
        if (BubbleManager.bScrollReady)
        {
            if (PlayerManager.Instance.GetRescueCount() == 0)
            {
                ChangeState(GameState.GameClearDrop);
                return;
            }

            if (PlayerManager.Instance.GetShowCount() <= 0)
            {
                ChangeState(GameState.GameOver);
                return;
            }

            // Inside the danger band the character plays its danger animation. For example, with a
            // threshold of 5 and 3 shots left, it is on. The hurry-up notice appears only once,
            // guarded by GetHurryUp.
            if (PlayerManager.Instance.GetShowCount() <= GlobalData.nBubbleCountDanger)
            {
                CharacterManager.Instance.SetAnimationBool("bDanger", true);

                if (!PlayerManager.Instance.GetHurryUp())
                    PlayerManager.Instance.ShowHurryUp();
            }
            else
            {
                CharacterManager.Instance.SetAnimationBool("bDanger", false);
            }

            // Until the start bubble exists, only it is created. After that, each frame reloads
            // and creates the catapult bubble, and the state stays here until the catapult reports
            // ready.
            if (Catapult.Instance.GetCreateStartBubble())
            {
                Catapult.Instance.ReloadBubble();
                Catapult.Instance.CreateCatapultBubble();
            }
            else
            {
                Catapult.Instance.CreateCatapultStartBubble(false);
            }

            if (Catapult.Instance.GetCatapultReady())
            {
                ChangeState(GameState.Ready);
            }
        }
    }

    void Reload_Exit()
    {
        SetPrevState(GameState.Reload);
    }

    /// <summary>
    /// A tutorial is looked up only when none is running and none has just ended. The lookup is
    /// keyed by level and moves made, and an ID of 0 or less means there is no tutorial at this
    /// point.
    /// </summary>
    void Ready_Enter()
    {
        UIUpdaterCatapult.Instance.ReadyBubbleAnimation();

        if (!TutorialManager.Instance.IsTutorial() && !TutorialManager.Instance.GetEndTutorial())
        {
            int XMLID = TutorialManager.Instance.GetTutorialXMLID(GlobalData.nCurrentLevel, PlayerManager.Instance.GetMoveCount());

            if (XMLID > 0)
            {
                TutorialManager.Instance.SetTutorialData(XMLID);
                TutorialManager.Instance.TutorialInit();
            }
        }

        Catapult.Instance.NotColorCheck();

        BubbleRescue.ResetRescuePopCount();
    }

    /// <summary>
    /// Handles aiming and release each frame and decides whether a release becomes a shot. Aiming
    /// is drawn through ReadyTouchEvent while pressing. The shot only happens on release, after the
    /// angle, distance and tutorial checks below.
    /// </summary>
    void Ready_Update()
    {
        // There is no return after requesting BubbleSwap, so the input handling below still runs
        // in this frame.
        if (Catapult.Instance.GetCatapultSwap())
        {
            ChangeState(GameState.BubbleSwap);

            if (TutorialManager.Instance.IsTutorial() && TutorialManager.Instance.IsTutorialSwap())
            {
                TutorialManager.Instance.TutorialNext();
            }
        }

        // With the extra-bubble item, an empty second extra slot and at least one shot fired, the
        // level goes back to Reload to fill the slot. Reload_Enter then sees Ready as the previous
        // state and keeps the skill.
        if (PlayerManager.Instance.GetItemExtraBubble() &&
            Catapult.Instance.GetCatapultExtraBubble2() == null &&
            PlayerManager.Instance.GetShootCount() > 0)
        {
            ChangeState(GameState.Reload);
            return;
        }

        bool bShootBubble = false;

        // Touch path for Android and iOS. Every other platform uses the mouse branch.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Only single-finger input is handled. With two or more fingers nothing in this block
            // changes.
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    bTouchBegin = true;

                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        // A press that begins over any UI element is marked, so it neither aims
                        // nor shoots.
                        for (int i = 0; i < Input.touchCount; ++i)
                        {
                            if (EventSystem.current.IsPointerOverGameObject(i))
                            {
                                bObjectTouch = true;
                            }
                        }
                    }
                }

                // The release fires only if the press began in this state. The character returns
                // to idle whether or not it fires.
                if (Input.GetTouch(0).phase == TouchPhase.Ended && bTouchBegin)
                {
                    bTouchBegin = false;

                    if (!bObjectTouch)
                    {
                        bShootBubble = true;
                    }

                    Catapult.Instance.SetDraw(false);

                    CharacterManager.Instance.ResetAnimationTrigger("Aim00");
                    CharacterManager.Instance.SetAnimationTrigger("Idle00");

                    bObjectTouch = false;
                }
            }

            if (bTouchBegin && !bObjectTouch)
            {
                ReadyTouchEvent();
            }
        }
        else
        {
            // Mouse equivalent: a press over UI marks bObjectTouch, a release may shoot, and a
            // held button aims.
            if (Input.GetMouseButtonDown(0))
            {
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    bObjectTouch = true;
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (!bObjectTouch)
                {
                    bShootBubble = true;
                }

                Catapult.Instance.SetDraw(false);
                CharacterManager.Instance.ResetAnimationTrigger("Aim00");
                CharacterManager.Instance.SetAnimationTrigger("Idle00");

                bObjectTouch = false;
            }

            if (Input.GetMouseButton(0) && !bObjectTouch)
            {
                ReadyTouchEvent();
            }
        }

        // The pointer position goes through WorldToScreenPoint, then is scaled by the map's local
        // scale and by the ratio of its rect size to the screen size. The catapult position goes
        // through WorldToScreenPoint unscaled. Direction and distance are taken between the two.
        RectTransform RectTr = GameObject.Find("-GameUI_Map").GetComponent<RectTransform>();
        Vector3 v3ScreenPos = (Vector3)RectTransformUtility.WorldToScreenPoint(Camera.main, Input.mousePosition);
        v3ScreenPos.x = v3ScreenPos.x * RectTr.localScale.x;
        v3ScreenPos.y = v3ScreenPos.y * RectTr.localScale.y;
        v3ScreenPos.x = v3ScreenPos.x * RectTr.rect.width / Screen.width;
        v3ScreenPos.y = v3ScreenPos.y * RectTr.rect.height / Screen.height;

        Vector3 v3AnchorScreenPos = (Vector3)RectTransformUtility.WorldToScreenPoint(Camera.main, Catapult.Instance.GetCatapultPosition());
        Vector2 v2Direction = (v3ScreenPos - v3AnchorScreenPos).normalized;

        float maxDis = Vector2.Distance(v3ScreenPos, v3AnchorScreenPos);
        // The aim is rejected when its direction's y is below fLowAngle or the distance is under
        // 30 units, for example a pointer 20 units from the catapult. The release is then
        // cancelled and the character stops aiming.
        float fMinAimSizeLimit = 30f;
        if (v2Direction.y < GlobalData.fLowAngle || maxDis < fMinAimSizeLimit)
        {
            bShootBubble = false;

            Catapult.Instance.SetDraw(false);

            CharacterManager.Instance.ResetAnimationTrigger("Aim00");
            CharacterManager.Instance.SetAnimationTrigger("Idle00");
        }

        // During a tutorial, level 6 never shoots from here. Elsewhere, a release outside the
        // shoot step only advances a completed text. At the shoot step, the aimed bubble's row and
        // column must be the tutorial target unless any bubble is allowed.
        if (bShootBubble && TutorialManager.Instance.IsTutorial())
        {
            if (GlobalData.nCurrentLevel == 6)
            {
                return;
            }

            if (!TutorialManager.Instance.IsTutorialShoot())
            {
                if (TutorialManager.Instance.IsTutorialComplet())
                {
                    TutorialManager.Instance.TutorialNext();
                }

                bShootBubble = false;
                return;
            }
            else
            {
                if (TutorialManager.Instance.IsLastText())
                {
                    if (TutorialManager.Instance.IsTutorialTargetAllBubble())
                    {
                    }
                    else
                    {
                        if (!TutorialManager.Instance.IsTutorialTargetBubble(
                            Catapult.Instance.GetLastTargetBubble().GetRow(),
                            Catapult.Instance.GetLastTargetBubble().GetCol()))
                        {
                            bShootBubble = false;
                            return;
                        }
                    }
                }
                else
                {
                    if (TutorialManager.Instance.IsTutorialComplet())
                    {
                        TutorialManager.Instance.TutorialNext();
                    }

                    bShootBubble = false;
                    return;
                }
            }
        }

        // A shot also needs a catapult bubble that is not already moving. The angle check repeats
        // here, and the bubble flies along the catapult's guide direction rather than v2Direction.
        if (bShootBubble && Catapult.Instance.GetCatapultBubble() != null && !Catapult.Instance.GetCatapultBubble().GetisMoving())
        {
            if (v2Direction.y < GlobalData.fLowAngle || maxDis < fMinAimSizeLimit)
            {
                return;
            }

            Catapult.Instance.GetCatapultBubble().ShootBubble(Catapult.Instance.GetGuideNorDirection());

            UIUpdaterCatapult.Instance.ShootBubbleAnimation();

            SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_BUBBLE_FIRE);

            BubbleManager.Instance.ResetChecked();

            // The move count feeds the tutorial lookup in Ready_Enter.
            PlayerManager.Instance.AddMoveCount();

            // An active skill arms the bubble. Green skills make it reflect, and the catapult's
            // skill flags are cleared for SkillShoot_Update to set again. The state becomes
            // SkillShoot instead of Shoot.
            if (SkillManager.Instance.GetIsSkill())
            {
                if (SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green))
                {
                    Catapult.Instance.GetCatapultBubble().SetReflect(true);
                }

                Catapult.Instance.SetSkillReady(false);
                Catapult.Instance.SetSkillPopReady(false);
                ChangeState(GameState.SkillShoot);
            }
            else
            {
                ChangeState(GameState.Shoot);
            }
        }
    }

    /// <summary>
    /// Runs on every exit from Ready, including to BubbleSwap or Reload. The aim line is always
    /// hidden here, and a tutorial at its shoot step moves on.
    /// </summary>
    void Ready_Exit()
    {
        SetPrevState(GameState.Ready);

        Catapult.Instance.SetDraw(false);

        if (TutorialManager.Instance.IsTutorial() && TutorialManager.Instance.IsTutorialShoot())
        {
            TutorialManager.Instance.TutorialNext();
        }
    }

    /// <summary>
    /// Shows the aim line and plays the aim animation while pressing, except during a swap. In a
    /// tutorial this only happens at the shoot step on its last text. The Shoot and Idle triggers
    /// are reset first so a pending one cannot fire over the aim.
    /// </summary>
    void ReadyTouchEvent()
    {
        if (!Catapult.Instance.GetCatapultSwap())
        {
            if (TutorialManager.Instance.IsTutorial())
            {
                if (!TutorialManager.Instance.IsTutorialShoot())
                {
                    return;
                }
                else
                {
                    if (TutorialManager.Instance.IsLastText())
                    {
                        Catapult.Instance.SetDraw(true);

                        CharacterManager.Instance.ResetAnimationTrigger("Shoot00");
                        CharacterManager.Instance.ResetAnimationTrigger("Idle00");
                        CharacterManager.Instance.SetAnimationTrigger("Aim00");
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else
            {
                Catapult.Instance.SetDraw(true);

                CharacterManager.Instance.ResetAnimationTrigger("Shoot00");
                CharacterManager.Instance.ResetAnimationTrigger("Idle00");
                CharacterManager.Instance.SetAnimationTrigger("Aim00");
            }
        }
    }

    /// <summary>
    /// One shot is taken off the show count as the bubble leaves. Reload_Update ends the level when
    /// that count reaches 0.
    /// </summary>
    void Shoot_Enter()
    {
        BubbleManager.bLastCollisionProcess = false;
        PlayerManager.Instance.DecreaseShowCount(1);       

        CharacterManager.Instance.ResetAnimationTrigger("Idle00");
        CharacterManager.Instance.ResetAnimationTrigger("Aim00");
        CharacterManager.Instance.SetAnimationTrigger("Shoot00");

        TutorialManager.Instance.SetEndTutorial(false);
    }

    /// <summary>
    /// Waits for the flying bubble to collide. If the hit bubble takes over the collision through
    /// BubbleLastCollisionProcess, the state waits until the catapult bubble is gone. Otherwise the
    /// shot bubble is attached and matching starts in BubblePop.
    /// </summary>
    void Shoot_Update()
    {
        Bubble bubble = Catapult.Instance.GetCatapultBubble();
        Bubble lastbubble = bubble.GetLastCollisionBubble();

        if (!BubbleManager.bLastCollisionProcess && bubble.GetCollision())
        {
            if (lastbubble != null)
            {
                if (lastbubble.BubbleLastCollisionProcess(bubble))
                {
                    BubbleManager.bLastCollisionProcess = true;
                }
                else
                {
                    bubble.CollisionBubble();
                    ChangeState(GameState.BubblePop);
                }
            }
            else
            {
                bubble.CollisionBubble();
                ChangeState(GameState.BubblePop);
            }
        }

        // After a taken-over collision, a hit skill-coloured or star bubble keeps the combo and
        // goes to BubblePop. Any other type breaks the combo and skips straight to BubbleDrop.
        if (BubbleManager.bLastCollisionProcess && bubble == null)
        {
            if (lastbubble.GetBubbleType() == BubbleType.SkillRed ||
                lastbubble.GetBubbleType() == BubbleType.SkillYellow ||
                lastbubble.GetBubbleType() == BubbleType.SkillBlue)
            {
                ComboManager.Instance.ComboProcess(ComboManager.ComboType.Keep);
                ChangeState(GameState.BubblePop);
            }
            else if (lastbubble.GetBubbleType() == BubbleType.Star)
            {
                ComboManager.Instance.ComboProcess(ComboManager.ComboType.Keep);
                ChangeState(GameState.BubblePop);
            }
            else
            {
                ComboManager.Instance.ComboProcess(ComboManager.ComboType.False);

                ChangeState(GameState.BubbleDrop);
            }
        }

    }

    void Shoot_Exit()
    {
        SetPrevState(GameState.Shoot);
    }

    /// <summary>
    /// Green skills other than 11111 show their effect and a cover object parented to the flying
    /// bubble, centred on it at unit scale.
    /// </summary>
    void SkillShoot_Enter()
    {
        PlayerManager.Instance.DecreaseShowCount(1);

        if (SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green) && SkillManager.Instance.GetSkillCode() != 11111)
        {
            SkillProcess.Instance.SkillEffect(0, 0, SkillManager.SkillColor.Green, 0f);

            GameObject objGreenSkill = Instantiate(Resources.Load("Prefabs/character/skill_turtle_cover", typeof(GameObject)), Catapult.Instance.GetCatapultBubble().transform) as GameObject;
            objGreenSkill.transform.localScale = Vector3.one;
            objGreenSkill.transform.SetParent(Catapult.Instance.GetCatapultBubble().transform);
            objGreenSkill.transform.localPosition = Vector3.zero;

        }

        TutorialManager.Instance.SetEndTutorial(false);
    }

    /// <summary>
    /// Runs the flight of a skill bubble using the catapult's SkillReady and SkillPopReady flags as
    /// steps. Neither flag set means flying, both set means popping, and clearing both relaunches a
    /// Green bubble for another bounce. The reflect and reflect-effect caps that SkillManager gives
    /// per skill code end a Green run.
    /// </summary>
    void SkillShoot_Update()
    {
        Bubble Skillbubble = Catapult.Instance.GetCatapultBubble();

        if (!Catapult.Instance.GetSkillReady() && Catapult.Instance.GetCatapultBubble().GetCollision())
        {
            // Skill 11111 pops the skill bubble at once and hands over to the SkillPop11111
            // sequence. Its process is started at cell 0,0.
            if (SkillManager.Instance.GetSkillCode() == 11111)
            {
                SkillProcess.StartSkillProcess(SkillManager.Instance.GetSkillCode(), 0, 0);
                Skillbubble.SetCollision(false);
                Skillbubble.BubblePop(BubblePopType.Skill);

                ChangeState(GameState.SkillPop11111);
                return;
            }

            if (SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green))
            {
                Bubble lastbubble = Skillbubble.GetLastCollisionBubble();
                if (lastbubble != null)
                {
                    // In circle mode the new direction points from the hit bubble's centre to the
                    // skill bubble's centre, as if bouncing off a round surface.
                    if (GlobalData.bGreenReflectCircle)
                    {
                        Catapult.Instance.SetSkillGreenDir((Skillbubble.transform.position - lastbubble.transform.position));
                    }
                    else
                    {
                        // Otherwise the contact side decides which component of the last direction
                        // flips. Example: moving (0.6, 0.8) into a bubble straight above, dx 0 and
                        // dy −0.5. Then |dx| − |dy| = −0.5 < 0.06, the skill bubble is below and
                        // moving up, so y flips and the new direction is (0.6, −0.8).
                        Vector3 BubblePos = Skillbubble.transform.position;
                        Vector3 lastBubblePos = lastbubble.transform.position;
                        Vector3 lastDir = Skillbubble.GetLastShootDir();
                        // A difference under 0.06 counts as top or bottom contact, and the rest as
                        // side contact. If the bubble is already moving away along the contact
                        // axis, the other component flips instead.
                        if (Mathf.Abs(BubblePos.x - lastBubblePos.x) - Mathf.Abs(BubblePos.y - lastBubblePos.y) < 0.06f)
                        {
                            if (BubblePos.y - lastBubblePos.y < 0f)
                            {
                                if (lastDir.y < 0f)
                                    lastDir.x = -lastDir.x;
                                else
                                    lastDir.y = -lastDir.y;
                            }
                            else
                            {
                                if (lastDir.y > 0f)
                                    lastDir.x = -lastDir.x;
                                else
                                    lastDir.y = -lastDir.y;
                            }
                        }
                        else
                        {
                            if (BubblePos.x - lastBubblePos.x < 0f)
                            {
                                if (lastDir.x < 0f)
                                    lastDir.y = -lastDir.y;
                                else
                                    lastDir.x = -lastDir.x;
                            }
                            else
                            {
                                if (lastDir.x > 0f)
                                    lastDir.y = -lastDir.y;
                                else
                                    lastDir.x = -lastDir.x;
                            }
                        }
                        Catapult.Instance.SetSkillGreenDir(lastDir);
                    }

                    // Setting both flags puts the bounce into the popping step handled further
                    // down. The skill count restarts from 0.
                    Catapult.Instance.SetSkillPopReady(true);
                    Catapult.Instance.SetSkillReady(true);
                    SkillProcess.Instance.SetSkillCount(0);

                    // Skill 10010 pops only the hit bubble, and only when its colour lies in
                    // BubbleColor's Red to Purple or Breakable to BreakablePurple ranges. Other
                    // Green skills start their process at the hit cell, then call PopStarter on
                    // every Bubble-tagged object.
                    if (SkillManager.Instance.GetSkillCode() == 10010)
                    {
                        if ((lastbubble.GetColor() >= BubbleColor.ColorRed && lastbubble.GetColor() <= BubbleColor.ColorPurple) ||
                            (lastbubble.GetColor() >= BubbleColor.ColorBreakable && lastbubble.GetColor() <= BubbleColor.ColorBreakablePurple))
                        {
                            lastbubble.SetPopFlag(true);
                            lastbubble.PopStarter(BubblePopType.Skill);
                        }
                    }
                    else
                    {
                        SkillProcess.StartSkillProcess(SkillManager.Instance.GetSkillCode(), lastbubble.GetRow(), lastbubble.GetCol());
                        GameObject[] objBubbles = GameObject.FindGameObjectsWithTag("Bubble");
                        foreach (GameObject obj in objBubbles)
                        {
                            obj.GetComponent<Bubble>().PopStarter(BubblePopType.Skill);
                        }
                    }

                    return;
                }
            }
            else
            {
                // Non-Green skill bubbles attach on their first hit. The next block then starts
                // the skill at their own cell.
                Catapult.Instance.GetCatapultBubble().CollisionBubble();
                Catapult.Instance.SetSkillReady(true);
            }
        }

        // Runs once per attach, because it sets SkillPopReady. The skill process starts at the
        // skill bubble's row and column, and every Bubble-tagged object gets PopStarter.
        if (Catapult.Instance.GetSkillReady() && !Catapult.Instance.GetSkillPopReady())
        {
            Catapult.Instance.SetSkillPopReady(true);
            SkillProcess.StartSkillProcess(SkillManager.Instance.GetSkillCode(), Skillbubble.GetRow(), Skillbubble.GetCol());

            GameObject[] objBubbles = GameObject.FindGameObjectsWithTag("Bubble");
            foreach (GameObject obj in objBubbles)
            {
                obj.GetComponent<Bubble>().PopStarter(BubblePopType.Skill);
            }
        }

        // Once the bubble reaches its reflect or reflect-effect cap, a Green run ends when no
        // effect objects remain and the skill count is 0 or less. The skill bubble pops, and
        // BubblePop follows only if no PopBubble is still flagged to pop.
        if (Skillbubble.GetReflectCount() >= SkillManager.Instance.GetSkillReflect(SkillManager.Instance.GetSkillCode()) ||
            Skillbubble.GetReflectEffectCount() >= SkillManager.Instance.GetSkillReflectEffect(SkillManager.Instance.GetSkillCode()))
        {
            if (SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green) && SkillManager.Instance.GetSkillCode() != 11111 &&
                    GlobalData.objGameUISkillEffect.transform.childCount == 0 && SkillProcess.Instance.GetSkillCount() <= 0)
            {
                int iPopCount = 0;
                GameObject[] objPopBubbles = GameObject.FindGameObjectsWithTag("PopBubble");
                foreach (GameObject obj in objPopBubbles)
                {
                    if (obj.GetComponent<Bubble>().GetPopFlag())
                    {
                        iPopCount++;
                    }
                }

                if (Skillbubble != null)
                {
                    Skillbubble.SetCollision(false);
                    Skillbubble.BubblePop(BubblePopType.Skill);
                }

                if (iPopCount == 0)
                {
                    ChangeState(GameState.BubblePop);
                }

                return;
            }
        }

        // In the popping step, PopStarter is called every frame and the bubbles still flagged to
        // pop are counted.
        if (Catapult.Instance.GetSkillPopReady())
        {
            GameObject[] objBubbles = GameObject.FindGameObjectsWithTag("Bubble");
            foreach (GameObject obj in objBubbles)
            {
                obj.GetComponent<Bubble>().PopStarter(BubblePopType.Skill);
            }

            int iPopCount = 0;
            GameObject[] objPopBubbles = GameObject.FindGameObjectsWithTag("PopBubble");
            foreach (GameObject obj in objPopBubbles)
            {
                if (obj.GetComponent<Bubble>().GetPopFlag())
                {
                    iPopCount++;
                }
            }

            // Skill 10010 relaunches unless a cap is reached. After hitting a skill-coloured
            // bubble it relaunches only once nothing is popping and no effect objects remain.
            if (SkillManager.Instance.GetSkillCode() == 10010)
            {
                bool bColorBubble = false;
                BubbleType type = Catapult.Instance.GetCatapultBubble().GetLastCollisionBubble().GetBubbleType();
                bool bShootAppend = false;
                if (type == BubbleType.SkillRed || type == BubbleType.SkillYellow || type == BubbleType.SkillBlue)
                    bColorBubble = true;

                if (Skillbubble.GetReflectCount() >= SkillManager.Instance.GetSkillReflect(SkillManager.Instance.GetSkillCode()))
                {
                }
                else if (Skillbubble.GetReflectEffectCount() >= SkillManager.Instance.GetSkillReflectEffect(SkillManager.Instance.GetSkillCode()))
                {
                }
                else if (bColorBubble)
                {
                    if (SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green) && SkillManager.Instance.GetSkillCode() != 11111 &&
                        iPopCount == 0 && GlobalData.objGameUISkillEffect.transform.childCount == 0)
                    {
                        bShootAppend = true;
                    }
                }
                else if (SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green) && SkillManager.Instance.GetSkillCode() != 11111)
                {
                    bShootAppend = true;
                }

                if (bShootAppend)
                {
                    Catapult.Instance.SetSkillPopReady(false);
                    Catapult.Instance.SetSkillReady(false);

                    // Circle mode rebuilds the stored direction through its angle. atan2 in
                    // radians times 180/π gives degrees, for example (1, 1) → 45°. DegreeToVector2
                    // then turns that back into a vector, which is normalized.
                    if (GlobalData.bGreenReflectCircle)
                    {
                        Vector2 v2Dir = Catapult.Instance.GetSkillGreenDir();
                        Skillbubble.ShootBubble(MathHelper.MathDegree.DegreeToVector2(Mathf.Atan2(v2Dir.y, v2Dir.x) * 180f / Mathf.PI).normalized);
                    }
                    else
                    {
                        Skillbubble.ShootBubble(Catapult.Instance.GetSkillGreenDir());
                    }
                    return;
                }
            }

            // When nothing is popping and no effects or skill count remain, other Green skills
            // clear both flags and relaunch unless a cap is reached. Skill 10010 that did not
            // relaunch, and every non-Green skill, move to BubblePop.
            if (iPopCount == 0 && GlobalData.objGameUISkillEffect.transform.childCount == 0 && SkillProcess.Instance.GetSkillCount() <= 0)
            {
                if (SkillManager.Instance.GetSkillCode() != 10010 && SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green))
                {
                    Catapult.Instance.SetSkillPopReady(false);
                    Catapult.Instance.SetSkillReady(false);

                    if (Skillbubble.GetReflectCount() >= SkillManager.Instance.GetSkillReflect(SkillManager.Instance.GetSkillCode()))
                    {
                    }
                    else if (Skillbubble.GetReflectEffectCount() >= SkillManager.Instance.GetSkillReflectEffect(SkillManager.Instance.GetSkillCode()))
                    {
                    }
                    else if (SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green) && SkillManager.Instance.GetSkillCode() != 11111)
                    {
                        if (GlobalData.bGreenReflectCircle)
                        {
                            Vector2 v2Dir = Catapult.Instance.GetSkillGreenDir();
                            Skillbubble.ShootBubble(MathHelper.MathDegree.DegreeToVector2(Mathf.Atan2(v2Dir.y, v2Dir.x) * 180f / Mathf.PI).normalized);
                        }
                        else
                        {
                            Skillbubble.ShootBubble(Catapult.Instance.GetSkillGreenDir());
                        }
                        return;
                    }
                }
                else
                {
                    ChangeState(GameState.BubblePop);
                }
            }
        }
    }

    void SkillShoot_Exit()
    {
        SetPrevState(GameState.SkillShoot);
    }

    /// <summary>
    /// State of the 11111 sequence, reset on each entry: whether the pop target has appeared, the
    /// elapsed time in seconds, and whether the sound has played.
    /// </summary>
    static bool bSkill11111 = false;
    static float fSkillTime = 0;
    static bool bSkill11111Sound = false;
    void SkillPop11111_Enter()
    {
        bSkill11111 = false;
        fSkillTime = 0;
        bSkill11111Sound = false;

        SkillProcess.Instance.SkillEffectWhale(
            Catapult.Instance.GetCatapultBubble().transform.position,
            GlobalData.objGameUISkillEffect.transform, 0f);

        ParticleManager.Instance.ParticleSkillReady(
            SkillManager.SkillColor.Blue,
            Catapult.Instance.GetCatapultBubble().transform.position);
    }

    void SkillPop11111_Update()
    {
        // The target object is looked up by name every frame. Its disappearance after it has
        // appeared ends the sequence.
        GameObject objTarget = GameObject.Find("skill_whale_popposition");
        fSkillTime += Time.deltaTime * 1f;

        // The sound plays once, on the first frame at or after 1 s.
        if (!bSkill11111Sound && fSkillTime >= 1f)
        {
            bSkill11111Sound = true;
            SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_WHALESHARK);
        }

        if (objTarget != null)
        {
            bSkill11111 = true;
            GameObject[] objBubbles = GameObject.FindGameObjectsWithTag("Bubble");
            List<Bubble> list = new List<Bubble>();

            foreach (GameObject obj in objBubbles)
            {
                Bubble _bubble = obj.GetComponent<Bubble>();
                if (_bubble.GetPopFlag())
                {
                    list.Add(_bubble);
                }
            }

            foreach (Bubble bubble in list)
            {
                // Each marked bubble follows a quadratic Bézier from its grid box to the target,
                // through a point with the box's x and z and y 0.5. The box is found at index row
                // × nMaxCol + col. The curve time is offset by 1.8 − col × 0.12 s, less a further
                // 0.03 on even rows. For example, col 5, even row, at 1.5 s gives 1.5 − 1.2 − 0.03
                // = 0.27.
                int nIndex = bubble.GetRow() * BubbleManager.nMaxCol + bubble.GetCol();
                float fBezierTime = fSkillTime - (1.8f - bubble.GetCol() * 0.12f);
                // 홀수줄 딜레이
                if (bubble.GetRow() % 2 == 0)
                {
                    fBezierTime -= 0.03f;
                }

                Vector3 MiddlePointPos = new Vector3(BubbleManager.listBoxGrid[nIndex].transform.position.x, 0.5f, BubbleManager.listBoxGrid[nIndex].transform.position.z);
                bubble.transform.position = MathHelper.MathVector2.BezierCurve(fBezierTime,
                    BubbleManager.listBoxGrid[nIndex].transform.position,
                    MiddlePointPos,
                    objTarget.transform.position);

                // A bubble within 0.5 units of the target starts popping.
                if (Vector2.Distance(bubble.transform.position, objTarget.transform.position) < 0.5f)
                {
                    bubble.PopStarter(BubblePopType.Skill);
                }
            }
        }

        // bSkill11111 stops this from firing before the target has appeared. At the end, every
        // Bubble gets PopStarter and the state moves to BubblePop.
        if (bSkill11111 && objTarget == null)
        {
            GameObject[] objBubbles = GameObject.FindGameObjectsWithTag("Bubble");
            foreach (GameObject obj in objBubbles)
            {
                obj.GetComponent<Bubble>().PopStarter(BubblePopType.Skill);
            }

            ChangeState(GameState.BubblePop);
        }
    }

    void SkillPop11111_Exit()
    {
        SetPrevState(GameState.SkillPop11111);
    }

    /// <summary>
    /// Skill shots have already started their pops in SkillShoot, so nothing is set up here for
    /// them. A taken-over collision from Shoot is also left to BubblePop_Update.
    /// </summary>
    void BubblePop_Enter()
    {
        if (SkillManager.Instance.GetIsSkill())
        {
            return;
        }

        if (!BubbleManager.bLastCollisionProcess)
        {
            BubbleManager.listInkToColor.Clear();

            Bubble bubble = Catapult.Instance.GetCatapultBubble();

            int nRow = bubble.GetRow(), nCol = bubble.GetCol();
            BubbleColor eColor = bubble.GetColor();
            // Matching starts from the shot bubble's cell and colour at depth 0. PopCluster
            // reports whether any cluster popped, and that result picks the combo, score and sound
            // below.
            BubbleManager.Instance.ChainReaction(nRow, nCol, eColor, 0);
            BubbleManager.Instance.UpdateBoxSize();

            bool bPopCount = BubbleManager.Instance.PopCluster();

            BubbleManager.Instance.InkOpenStart(bPopCount);

            if (bPopCount == true)
            {
                ComboManager.Instance.ComboProcess(ComboManager.ComboType.Increase);
                ComboManager.Instance.ShowComboEffect();
                // The combo score uses the combo count after it has been increased above.
                ScoreManager.Instance.IncreaseComboScore(ComboManager.Instance.GetComboCount());

                SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_BUBBLE_MATCH);
            }
            else
            {
                ComboManager.Instance.ComboProcess(ComboManager.ComboType.False);
                SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_BUBBLE_HIT);
            }

            GameObject[] objBubbles = GameObject.FindGameObjectsWithTag("Bubble");
            foreach (GameObject obj in objBubbles)
            {
                obj.GetComponent<Bubble>().PopStarter(BubblePopType.Pop);
            }

            // After the pops have been started, starfish, switches and push bubbles around the
            // shot cell are updated.
            BubbleManager.Instance.ChangeStarfishToBase();
            BubbleManager.Instance.SwitchChangeToBase(nRow, nCol);
            BubbleManager.Instance.CheckPushBubble(nRow, nCol);
        }
    }

    /// <summary>
    /// Waits until no PopBubble-tagged object still has its pop flag, no octopus process is running
    /// and the skill effect layer has no children. It then moves on to BubbleObject1. In the
    /// taken-over case, PopStarter runs every frame while it waits.
    /// </summary>
    void BubblePop_Update()
    {
        if (BubbleManager.bLastCollisionProcess)
        {
            GameObject[] objBubbles = GameObject.FindGameObjectsWithTag("Bubble");
            foreach (GameObject obj in objBubbles)
            {
                obj.GetComponent<Bubble>().PopStarter(BubblePopType.Skill);
            }
        }

        int iPopCount = 0;
        GameObject[] objPopBubbles = GameObject.FindGameObjectsWithTag("PopBubble");
        foreach (GameObject obj in objPopBubbles)
        {
            if (obj.GetComponent<Bubble>().GetPopFlag())
            {
                iPopCount++;
            }
        }

        if (iPopCount == 0 && !BubbleOctopus.bOctopusProcess
            && GlobalData.objGameUISkillEffect.transform.childCount == 0)
        {
            ChangeState(GameState.BubbleObject1);
        }
    }

    void BubblePop_Exit()
    {
        SetPrevState(GameState.BubblePop);

        PlayerManager.Instance.ShowPlusMinus();
    }

    /// <summary>
    /// Anchors are checked before each Bubble is asked to start dropping.
    /// </summary>
    void BubbleDrop_Enter()
    {
        BubbleManager.Instance.CheckAnchorsStarter();

        GameObject[] objBubbles = GameObject.FindGameObjectsWithTag("Bubble");
        foreach (GameObject obj in objBubbles)
        {
            obj.GetComponent<Bubble>().BubbleDropStart();
        }
    }

    /// <summary>
    /// Moves on to BubbleObject2 only when no drop-flagged DropBubble and no pop-flagged PopBubble
    /// remain, so falling and popping must both finish.
    /// </summary>
    void BubbleDrop_Update()
    {
        int iDropCount = 0;
        GameObject[] objDropBubbles = GameObject.FindGameObjectsWithTag("DropBubble");
        foreach (GameObject obj in objDropBubbles)
        {
            if (obj.GetComponent<Bubble>().GetDropFlag())
            {
                iDropCount++;
            }
        }

        int iPopCount = 0;
        GameObject[] objPopBubbles = GameObject.FindGameObjectsWithTag("PopBubble");
        foreach (GameObject obj in objPopBubbles)
        {
            if (obj.GetComponent<Bubble>().GetPopFlag())
            {
                iPopCount++;
            }
        }

        if (iDropCount == 0 && iPopCount == 0)
        {
            ChangeState(GameState.BubbleObject2);
        }
    }

    void BubbleDrop_Exit()
    {
        SetPrevState(GameState.BubbleDrop);
    }

    /// <summary>
    /// Pass-through step: its Update moves straight on to BubbleDrop on the first frame.
    /// </summary>
    void BubbleObject1_Enter()
    {
    }

    void BubbleObject1_Update()
    {
        ChangeState(GameState.BubbleDrop);
    }

    void BubbleObject1_Exit()
    {
        SetPrevState(GameState.BubbleObject1);
    }

    /// <summary>
    /// End-of-turn work after the drops finish: the catapult bubble is cleared, starfish breed and
    /// jellyfish are created. Update then returns to Reload on the next frame.
    /// </summary>
    void BubbleObject2_Enter()
    {
        Catapult.Instance.ClearCatapultBubble();

        BubbleManager.Instance.BreedStarfish();

        PlayerManager.Instance.CreateJellyfish();
    }

    void BubbleObject2_Update()
    {
        ChangeState(GameState.Reload);
    }

    void BubbleObject2_Exit()
    {
        SetPrevState(GameState.BubbleObject2);
    }

    /// <summary>
    /// On clearing, every remaining Bubble drops and any open pause popup is hidden.
    /// </summary>
    void GameClearDrop_Enter()
    {
        GameObject[] objBubbles = GameObject.FindGameObjectsWithTag("Bubble");
        foreach (GameObject obj in objBubbles)
        {
            Bubble bubble = obj.GetComponent<Bubble>();
            bubble.BubbleDrop();
        }

        if (ButtonManager.Instance.objPopupPause != null)
        {
            ButtonManager.Instance.objPopupPause.Hide();
        }
    }

    /// <summary>
    /// Waits until no DropBubble still has its drop flag, then starts the clear shots.
    /// </summary>
    void GameClearDrop_Update()
    {
        int iDropCount = 0;
        GameObject[] objDropBubbles = GameObject.FindGameObjectsWithTag("DropBubble");
        foreach (GameObject obj in objDropBubbles)
        {
            if (obj.GetComponent<Bubble>().GetDropFlag())
            {
                iDropCount++;
            }
        }

        if (iDropCount == 0)
        {
            ChangeState(GameState.GameClearShoot);
        }
    }

    void GameClearDrop_Exit()
    {
        SetPrevState(GameState.GameClearDrop);
    }

    /// <summary>
    /// Guards GameClearShoot_Update so that GameClearNext starts only once.
    /// </summary>
    bool bGameClearNext = false;
    void GameClearShoot_Enter()
    {
        CharacterManager.Instance.SetAnimationTrigger("Clear00");
        StartCoroutine(GameClearRoutine());

        bGameClearNext = false;
    }

    /// <summary>
    /// Waits until BubbleManager.nClearShootCount and the show count are both 0. It also waits
    /// while any skill slot 0–3 enabled for the level has a full gauge, so the level stays here
    /// until none does.
    /// </summary>
    void GameClearShoot_Update()
    {
        if (BubbleManager.nClearShootCount == 0 && !bGameClearNext && PlayerManager.Instance.GetShowCount() == 0)
        {
            int nSkillfulGage = 0;
            for (int i = 0; i < 4; ++i)
            {
                if (LevelData.GetSkill(i))
                {
                    if (SkillManager.Instance.GetSkillGage(i) >= SkillManager.Instance.GetSkillGageMax(i))
                    {
                        nSkillfulGage++;
                    }
                }
            }

            if (nSkillfulGage == 0)
            {
                bGameClearNext = true;
                StartCoroutine(GameClearNext());
            }
        }
    }

    void GameClearShoot_Exit()
    {
        SetPrevState(GameState.GameClearShoot);
    }

    /// <summary>
    /// Plays the victory animation under the combo layer, destroyed after its current state's
    /// length, and the success music without looping. After 0.7 s it calls ClearShootBubble.
    /// </summary>
    IEnumerator GameClearRoutine()
    {
        GameObject objClear_ = Instantiate(Resources.Load("Prefabs/Ingame/victory", typeof(GameObject)), GlobalData.objGameUICombo.transform) as GameObject;
        objClear_.transform.localScale = Vector3.one;
        Animator objAnimator_ = objClear_.GetComponent<Animator>();
        objAnimator_.enabled = true;
        Destroy(objClear_, objAnimator_.GetCurrentAnimatorStateInfo(0).length);

        SOLVITIX.Sound.PlayBgm(SOLVITIX.Sound.eType.BG_MISSION_SUCCESS, false);

        yield return new WaitForSeconds(0.7f);
        BubbleManager.Instance.ClearShootBubble();
    }

    /// <summary>
    /// After 0.4 s, goes to GameClear at once if the shell box is not cleared. Otherwise it polls
    /// every frame until the box has finished opening, then waits 0.8 s more.
    /// </summary>
    IEnumerator GameClearNext()
    {
        yield return new WaitForSeconds(0.4f);

        if (!ShellBox.Instance.IsShellBoxClear())
        {
            ChangeState(GameState.GameClear);
            yield break;
        }

        bool bLoop_ = true;
        while (bLoop_)
        {
            if (ShellBox.Instance.IsOpenCompletShellBox())
            {
                bLoop_ = false;
            }

            yield return null;
        }

        yield return new WaitForSeconds(0.8f);

        ChangeState(GameState.GameClear);
    }

    /// <summary>
    /// Shell box progress is saved before the clear popup is scheduled with a base delay of 1.3 s.
    /// </summary>
    void GameClear_Enter()
    {
        ShellBox.Instance.SaveShellBox();

        StartCoroutine(PopupStageClearShellBoxDelay(1.3f));
    }

    void GameClear_Update()
    {

    }

    void GameClear_Exit()
    {
        SetPrevState(GameState.GameClear);
    }

    /// <summary>
    /// The delay applies only when the shell box finished opening: 1.3 s, or 2.3 s on level 15 when
    /// is_review is not set. Otherwise the popup appears at once.
    /// </summary>
    IEnumerator PopupStageClearShellBoxDelay(float _fShellBoxDelay)
    {
        if (ShellBox.Instance.IsOpenCompletShellBox())
        {
            if (GlobalData.nCurrentLevel == 15 && !SOLVITIX.User.SAVE_DATA.is_review)
            {
                yield return new WaitForSeconds(_fShellBoxDelay + 1f);
            }
            else
            {
                yield return new WaitForSeconds(_fShellBoxDelay);
            }
        }

        // Popup callbacks, in order: back to the menu, replay, and next level. Each clears the
        // shark babies and resets the state to SheetDownLoad before the new scene's GameManager
        // wakes.
        SOLVITIX.Popup.Make<SOLVITIX.PopupStageClear>("PopupStageClear")
            .Show(GlobalData.canvasGameUI.GetComponent<RectTransform>(), GlobalData.nCurrentLevel, ScoreManager.Instance.GetCurrentScore(), () =>
            {
                SharkBabyMananger.Instance.ClearSharkBaby();
                SceneManager.LoadSceneAsync("Menu");

                ChangeState(GameState.SheetDownLoad);
            },
            () =>
            {
                // Replay writes OpenLevel back unchanged, so Init_Enter loads the same level.
                PlayerPrefs.SetInt("OpenLevel", PlayerPrefs.GetInt("OpenLevel", 1));
                SharkBabyMananger.Instance.ClearSharkBaby();
                SOLVITIX.Loading.LoadScene("Game");

                ChangeState(GameState.SheetDownLoad);
            },
            () =>
            {
                // Next level adds 1 to the stored OpenLevel value, for example 3 becomes 4.
                PlayerPrefs.SetInt("OpenLevel", PlayerPrefs.GetInt("OpenLevel", 1) + 1);
                SharkBabyMananger.Instance.ClearSharkBaby();
                SOLVITIX.Loading.LoadScene("Game");

                ChangeState(GameState.SheetDownLoad);
            }
        );
    }

    void GameOver_Enter()
    {
        StartCoroutine(GameOverRoutine());
    }

    void GameOver_Update()
    {
        
    }

    void GameOver_Exit()
    {
        SetPrevState(GameState.GameOver);
    }

    /// <summary>
    /// Plays the game-over animation and the failure music. After 1.5 s it shows the popup with
    /// menu, replay and continue callbacks; the first two work like those of the clear popup.
    /// </summary>
    IEnumerator GameOverRoutine()
    {
        GameObject objGameOver_ = Instantiate(Resources.Load("Prefabs/Ingame/gameover", typeof(GameObject)), GlobalData.objGameUICombo.transform) as GameObject;
        objGameOver_.transform.localScale = Vector3.one;
        Animator objAnimator_ = objGameOver_.GetComponent<Animator>();
        objAnimator_.enabled = true;
        Destroy(objGameOver_, objAnimator_.GetCurrentAnimatorStateInfo(0).length);

        SOLVITIX.Sound.PlayBgm(SOLVITIX.Sound.eType.BG_MISSION_FAILED, false);

        yield return new WaitForSeconds(1.5f);
        SOLVITIX.Popup.Make<SOLVITIX.PopupGameOver>("PopupGameOver")
            .Show(GlobalData.canvasGameUI.GetComponent<RectTransform>(), GlobalData.nCurrentLevel, ScoreManager.Instance.GetCurrentScore(),
            () =>
            {
                SharkBabyMananger.Instance.ClearSharkBaby();
                SceneManager.LoadSceneAsync("Menu");

                ChangeState(GameState.SheetDownLoad);
            },
            () =>
            {
                PlayerPrefs.SetInt("OpenLevel", PlayerPrefs.GetInt("OpenLevel", 1));
                SharkBabyMananger.Instance.ClearSharkBaby();
                SOLVITIX.Loading.LoadScene("Game");

                ChangeState(GameState.SheetDownLoad);
            },
            () =>
            {
                // Continue restores the stage music and passes CONTINUE_TURN_QTY from the balance
                // table, cast to int, to ShowContinuePlus before returning to Reload. Because the
                // previous state is GameOver, Reload_Enter resets the skill.
                SOLVITIX.Sound.PlayBgm((SOLVITIX.Sound.eType)((int)SOLVITIX.Sound.eType.BG_STAGE_SELECT + SOLVITIX.Stage.GetStageBGM(GlobalData.nCurrentLevel)));

                PlayerManager.Instance.ShowContinuePlus((int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.CONTINUE_TURN_QTY));
                ParticleManager.Instance.ParticleSkillUse(SkillManager.SkillColor.Yellow);
                ChangeState(GameState.Reload);
            }
        );
    }

    /// <summary>
    /// The change animation flag stays on until BubbleSwap_Exit clears it.
    /// </summary>
    void BubbleSwap_Enter()
    {
        CharacterManager.Instance.SetAnimationBool("bChange", true);
        TutorialManager.Instance.SetSwapTutorial();
    }

    /// <summary>
    /// Waits until the catapult reports the swap finished, then returns to Ready.
    /// </summary>
    void BubbleSwap_Update()
    {
        if (!Catapult.Instance.GetCatapultSwap())
        {
            ChangeState(GameState.Ready);
        }
    }

    /// <summary>
    /// The skill bubble is reloaded after the swap, before Ready_Enter runs.
    /// </summary>
    void BubbleSwap_Exit()
    {
        SetPrevState(GameState.BubbleSwap);

        Catapult.Instance.ReloadSkillBubble();

        CharacterManager.Instance.SetAnimationBool("bChange", false);
    }
}
