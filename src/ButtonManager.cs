/*
 * Routes the in-game UI buttons (swap, four skill colours, three consumable items, pause and the
 * shell box) to the game's singletons. The tutorial gates every skill and item press. Start caches
 * the three item images by scene object name and sends the Android back key to ButtonPause. Init
 * reads those cached images, so it has to run after Start. Item presses act only while the game
 * state is Ready. Outside the tutorial they spend one saved item, or open the item shop when the
 * count is zero; inside it they act only at the matching tutorial step and spend nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SOLVITIX;

public class ButtonManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first ButtonManager that calls InitInstance; stays null until then.
    /// </summary>
    static ButtonManager s_Instance = null;
    
    static public ButtonManager Instance
    {
        get
        {
            return s_Instance;
        }
    }
    
    /// <summary>
    /// The `!` uses Unity's object truth test, so a destroyed instance also reports false, not only
    /// a null one.
    /// </summary>
    static public bool IsInstance()
    {
        if (!s_Instance)
            return false;
        
        return true;
    }
    
    /// <summary>
    /// 초기화
    /// </summary>
    public void InitInstance()
    {
        // The first caller wins; any later caller destroys its own GameObject instead of replacing
        // the stored instance.
        if( s_Instance == null )
        {
            s_Instance = this;
        }
        else
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    //------------------------------------------------
    Image imgItem00;
    /// <summary>
    /// Item button images in order 00, 01 and 02. They pair with ButtonItem0/1/2 and with
    /// Item.eItem ITEM1/ITEM2/ITEM3.
    /// </summary>
    Image imgItem01;
    Image imgItem02;
    /// <summary>
    /// Loaded by Init and cloned over an item button after the shop popup reports a purchase, so it
    /// needs Init to have run first.
    /// </summary>
    GameObject objBuyItemEffect;

    /// <summary>
    /// Unlock levels for items 0, 1 and 2. Init locks an item when the current level is above zero
    /// and below its value. At level 12, item 0 (11) and item 1 (12) stay usable, because 12 is not
    /// below 12, while item 2 (13) is locked.
    /// </summary>
    int nItemStage0 = 11;
    int nItemStage1 = 12;
    int nItemStage2 = 13;
    /// <summary>
    /// Half-brightness tint with full alpha, used both for locked items and for items already used
    /// this round.
    /// </summary>
    Color colorDim = new Color(0.5f, 0.5f, 0.5f, 1);

    /// <summary>
    /// ButtonPause creates a popup only while this is null.
    /// </summary>
    public PopupPause objPopupPause;
    //------------------------------------------------
    public bool bPurchaseCheck;

    /// <summary>
    /// The objects named "-Item00", "-Item01" and "-Item02" must exist and be active when Start
    /// runs. Otherwise GameObject.Find yields null and the GetComponent call throws.
    /// </summary>
    void Start()
    {
        imgItem00 = GameObject.Find("-Item00").GetComponent<Image>();
        imgItem01 = GameObject.Find("-Item01").GetComponent<Image>();
        imgItem02 = GameObject.Find("-Item02").GetComponent<Image>();

        // The key manager's list is cleared before registering, so the back key is tied to
        // ButtonPause.
        AndroidKeyMgr.Instance.Clear();
        AndroidKeyMgr.Instance.AddBackKeyEvent(ButtonPause);
    }

    /// <summary>
    /// A level of zero or below skips every lock. A locked item is tinted, its Button component is
    /// disabled so clicks no longer reach ButtonItemN, and its "CountBoard" child is hidden.
    /// </summary>
    public void Init()
    {
        if (GlobalData.nCurrentLevel < nItemStage0 && GlobalData.nCurrentLevel > 0)
        {
            imgItem00.color = colorDim;
            imgItem00.GetComponent<Button>().enabled = false;
            imgItem00.transform.Find("CountBoard").gameObject.SetActive(false);
        }
        if (GlobalData.nCurrentLevel < nItemStage1 && GlobalData.nCurrentLevel > 0)
        {
            imgItem01.color = colorDim;
            imgItem01.GetComponent<Button>().enabled = false;
            imgItem01.transform.Find("CountBoard").gameObject.SetActive(false);
        }
        if (GlobalData.nCurrentLevel < nItemStage2 && GlobalData.nCurrentLevel > 0)
        {
            imgItem02.color = colorDim;
            imgItem02.GetComponent<Button>().enabled = false;
            imgItem02.transform.Find("CountBoard").gameObject.SetActive(false);
        }

        objBuyItemEffect = (GameObject)Resources.Load("Prefabs/Ingame/ef_plus_item", typeof(GameObject));
    }

    /// <summary>
    /// Runs every frame once item 2 is unlocked. Its tint tracks skill code 11111: dimmed while
    /// that code is active, restored to white otherwise. Below the unlock level it is left alone,
    /// so Init's lock tint stays.
    /// </summary>
    void Update()
    {
        if (GlobalData.nCurrentLevel >= nItemStage2)
        {
            // Checks the same code that makes ButtonItem2 refuse a press.
            if (SkillManager.Instance != null && SkillManager.Instance.GetSkillCode() == 11111)
                imgItem02.color = colorDim;
            else
                imgItem02.color = new Color(1, 1, 1, 1);
        }    
    }

    public void ButtonSwap()
    {
        // Needs both the catapult and tutorial singletons. During a tutorial, a swap starts only
        // at the swap step.
        if (Catapult.Instance != null && TutorialManager.Instance != null)
        {
            if (!TutorialManager.Instance.IsTutorial() || TutorialManager.Instance.IsTutorialSwap())
                Catapult.Instance.SwapStart();
        }
    }

    public void ButtonSkill0()
    {
        if (TutorialManager.Instance != null)
        {
            // Level 6 bypasses the tutorial step check, so red can be chosen at any point of that
            // level's tutorial.
            if (!TutorialManager.Instance.IsTutorial() || TutorialManager.Instance.IsTutorialSkill(SkillManager.SkillColor.Red) || GlobalData.nCurrentLevel == 6)
            {
                // On other levels, choosing red during a tutorial advances it only once the
                // current step reports complete.
                if (GlobalData.nCurrentLevel != 6)
                {
                    SkillManager.Instance.SetSkill(SkillManager.SkillColor.Red);
                    if (TutorialManager.Instance.IsTutorial() && TutorialManager.Instance.IsTutorialComplet())
                        TutorialManager.Instance.TutorialNext();
                }
                else if (GlobalData.nCurrentLevel == 6)
                {
                    // During the level 6 tutorial, SetSkill gets an extra true argument. Advancing
                    // also requires IsLastText, so earlier text lines do not skip ahead.
                    if (TutorialManager.Instance.IsTutorial())
                        SkillManager.Instance.SetSkill(SkillManager.SkillColor.Red, true);
                    else
                        SkillManager.Instance.SetSkill(SkillManager.SkillColor.Red);

                    if (TutorialManager.Instance.IsTutorial() && TutorialManager.Instance.IsTutorialComplet() && TutorialManager.Instance.IsLastText())
                        TutorialManager.Instance.TutorialNext();
                }
            }
        }
    }
    
    /// <summary>
    /// Same gating as ButtonSkill0 for yellow, without the level 6 case.
    /// </summary>
    public void ButtonSkill1()
    {
        if (TutorialManager.Instance != null)
        {
            if (!TutorialManager.Instance.IsTutorial() || TutorialManager.Instance.IsTutorialSkill(SkillManager.SkillColor.Yellow))
            {
                SkillManager.Instance.SetSkill(SkillManager.SkillColor.Yellow);
                if (TutorialManager.Instance.IsTutorial() && TutorialManager.Instance.IsTutorialComplet())
                    TutorialManager.Instance.TutorialNext();
            }
        }
    }
    
    /// <summary>
    /// Same gating for green.
    /// </summary>
    public void ButtonSkill2()
    {
        if (TutorialManager.Instance != null)
        {
            if (!TutorialManager.Instance.IsTutorial() || TutorialManager.Instance.IsTutorialSkill(SkillManager.SkillColor.Green))
            {
                SkillManager.Instance.SetSkill(SkillManager.SkillColor.Green);
                if (TutorialManager.Instance.IsTutorial() && TutorialManager.Instance.IsTutorialComplet())
                    TutorialManager.Instance.TutorialNext();
            }
        }
    }

    /// <summary>
    /// Same gating for blue.
    /// </summary>
    public void ButtonSkill3()
    {
        if (TutorialManager.Instance != null)
        {
            if (!TutorialManager.Instance.IsTutorial() || TutorialManager.Instance.IsTutorialSkill(SkillManager.SkillColor.Blue))
            {
                SkillManager.Instance.SetSkill(SkillManager.SkillColor.Blue);
                if (TutorialManager.Instance.IsTutorial() && TutorialManager.Instance.IsTutorialComplet())
                    TutorialManager.Instance.TutorialNext();
            }
        }
    }

    /// <summary>
    /// Ignored outside the Ready state, and ignored while the super-guide flag is already set. That
    /// flag stops a second use until something else clears it.
    /// </summary>
    public void ButtonItem0()
    {
        if (GameManager.GetGameState() == GameManager.GameState.Ready)
        {
            if (PlayerManager.Instance.GetItemSuperGuide())
                return;

            if (TutorialManager.Instance != null)
            {
                if (TutorialManager.Instance.IsTutorial())
                {
                    // Tutorial use applies the full effect but never reads or lowers the saved
                    // item count.
                    if (TutorialManager.Instance.IsTutorialItem0())
                    {
                        imgItem00.color = colorDim;
                        SkillProcess.Instance.ItemUseEffect00(Vector3.zero, GlobalData.objGameUISkillEffect.transform, 0);
                        ParticleManager.Instance.ParticleSkillReady(SkillManager.SkillColor.Red, Vector3.zero);
                        PlayerManager.Instance.SetItemSuperGuide(true);
                        Sound.PlayEff(Sound.eType.FX_USE_ITEM);

                        if (TutorialManager.Instance.IsTutorialComplet())
                            TutorialManager.Instance.TutorialNext();
                    }
                }
                else
                {
                    // The count is lowered and saved before any effect plays. For example, 3
                    // becomes 2 and is stored even if a later call fails.
                    if (Item.GetCnt(Item.eItem.ITEM1) > 0)
                    {
                        Item.SetCnt(Item.eItem.ITEM1, Item.GetCnt(Item.eItem.ITEM1) - 1);
                        Item.Save();

                        imgItem00.color = colorDim;
                        SkillProcess.Instance.ItemUseEffect00(Vector3.zero, GlobalData.objGameUISkillEffect.transform, 0);
                        ParticleManager.Instance.ParticleSkillReady(SkillManager.SkillColor.Red, Vector3.zero);
                        PlayerManager.Instance.SetItemSuperGuide(true);
                        Sound.PlayEff(Sound.eType.FX_USE_ITEM);

                        Flurry.SendEvent("USE_ITEM_1", "stage", GlobalData.nCurrentLevel.ToString());
                    }
                    else
                    {
                        // With none left, the press opens the shop for ITEM1 on the game UI canvas
                        // instead of using anything.
                        Sound.PlayEff(Sound.eType.FX_CLICK);
                        Popup.Make<PopupItemShop>("PopupItemShop").Show(GlobalData.canvasGameUI.GetComponent<RectTransform>(), Item.eItem.ITEM1, () =>
                        {
                            // The popup's close callback reads a static buy flag and clears it. A
                            // later popup's callback therefore does not replay this purchase
                            // effect.
                            if (PopupItemShop.GetBuyClick())
                            {
                                PopupItemShop.SetBuyClick(false);

                                // Spawned under the item image to take its position, then
                                // reparented to the map-fixed UI. SetParent keeps world position
                                // by default, so the effect stays where the button is.
                                GameObject goBuyItem = Instantiate<GameObject>(objBuyItemEffect, imgItem00.transform);
                                goBuyItem.transform.localScale = Vector3.one;
                                goBuyItem.transform.SetParent(GlobalData.objGameUIMapFixed.transform);

                                Animator anim = goBuyItem.transform.Find("ef_combo_text").GetComponent<Animator>();
                                anim.enabled = true;
                                // Lifetime is the length of layer 0's current state, read right
                                // after the animator is enabled.
                                Destroy(goBuyItem, anim.GetCurrentAnimatorStateInfo(0).length);
                            }
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// ITEM2 counterpart of ButtonItem0, using the extra-bubble flag, yellow particles and the
    /// second item image.
    /// </summary>
    public void ButtonItem1()
    {
        if (GameManager.GetGameState() == GameManager.GameState.Ready)
        {
            // While extra bubble is already on, the press does nothing, so stock is not spent
            // twice.
            if (PlayerManager.Instance.GetItemExtraBubble())
                return;

            if (TutorialManager.Instance.IsTutorial())
            {
                if (TutorialManager.Instance.IsTutorialItem1())
                {
                    imgItem01.color = colorDim;
                    SkillProcess.Instance.ItemUseEffect01(Vector3.zero, GlobalData.objGameUISkillEffect.transform, 0);
                    ParticleManager.Instance.ParticleSkillReady(SkillManager.SkillColor.Yellow, Vector3.zero);
                    PlayerManager.Instance.SetItemExtraBubble(true);
                    Sound.PlayEff(Sound.eType.FX_USE_ITEM);

                    if (TutorialManager.Instance.IsTutorial() && TutorialManager.Instance.IsTutorialComplet())
                        TutorialManager.Instance.TutorialNext();
                }
            }
            else
            {
                // Same spend path: lower, save, then play effects and send the "USE_ITEM_2" event
                // with the stage number.
                if (Item.GetCnt(Item.eItem.ITEM2) > 0)
                {
                    Item.SetCnt(Item.eItem.ITEM2, Item.GetCnt(Item.eItem.ITEM2) - 1);
                    Item.Save();

                    imgItem01.color = colorDim;
                    SkillProcess.Instance.ItemUseEffect01(Vector3.zero, GlobalData.objGameUISkillEffect.transform, 0);
                    ParticleManager.Instance.ParticleSkillReady(SkillManager.SkillColor.Yellow, Vector3.zero);
                    PlayerManager.Instance.SetItemExtraBubble(true);
                    Sound.PlayEff(Sound.eType.FX_USE_ITEM);

                    Flurry.SendEvent("USE_ITEM_2", "stage", GlobalData.nCurrentLevel.ToString());
                }
                else
                {
                    Sound.PlayEff(Sound.eType.FX_CLICK);
                    Popup.Make<PopupItemShop>("PopupItemShop").Show(GlobalData.canvasGameUI.GetComponent<RectTransform>(), Item.eItem.ITEM2, () =>
                    {
                        if (PopupItemShop.GetBuyClick())
                        {
                            PopupItemShop.SetBuyClick(false);

                            GameObject goBuyItem = Instantiate<GameObject>(objBuyItemEffect, imgItem01.transform);
                            goBuyItem.transform.localScale = Vector3.one;
                            goBuyItem.transform.SetParent(GlobalData.objGameUIMapFixed.transform);

                            Animator anim = goBuyItem.transform.Find("ef_combo_text").GetComponent<Animator>();
                            anim.enabled = true;
                            Destroy(goBuyItem, anim.GetCurrentAnimatorStateInfo(0).length);
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// Item 2 is blocked by skill code 11111 rather than a player flag. Its image is not dimmed
    /// here, because Update sets the tint from that same code.
    /// </summary>
    public void ButtonItem2()
    {
        if (GameManager.GetGameState() == GameManager.GameState.Ready)
        {
            if (SkillManager.Instance.GetSkillCode() == 11111)
                return;

            if (TutorialManager.Instance != null)
            {
                if (TutorialManager.Instance.IsTutorial())
                {
                    if (TutorialManager.Instance.IsTutorialItem2())
                    {
                        // In the tutorial, the whale effect and UseItemSkill run only at the
                        // item-2 step, and no stock is spent.
                        SkillProcess.Instance.SkillEffectWhale(Vector3.zero, GlobalData.objGameUISkillEffect.transform, 0);
                        ParticleManager.Instance.ParticleSkillReady(SkillManager.SkillColor.Blue, Vector3.zero);
                        SkillManager.Instance.UseItemSkill();
                        Sound.PlayEff(Sound.eType.FX_USE_ITEM);

                        if (TutorialManager.Instance.IsTutorial() && TutorialManager.Instance.IsTutorialComplet())
                            TutorialManager.Instance.TutorialNext();
                    }
                }
                else
                {
                    // Outside the tutorial, one ITEM3 is spent and saved before the effects and
                    // the "USE_ITEM_3" event.
                    if (Item.GetCnt(Item.eItem.ITEM3) > 0)
                    {
                        Item.SetCnt(Item.eItem.ITEM3, Item.GetCnt(Item.eItem.ITEM3) - 1);
                        Item.Save();

                        SkillProcess.Instance.SkillEffectWhale(Vector3.zero, GlobalData.objGameUISkillEffect.transform, 0);
                        ParticleManager.Instance.ParticleSkillReady(SkillManager.SkillColor.Blue, Vector3.zero);
                        SkillManager.Instance.UseItemSkill();
                        Sound.PlayEff(Sound.eType.FX_USE_ITEM);

                        Flurry.SendEvent("USE_ITEM_3", "stage", GlobalData.nCurrentLevel.ToString());
                    }
                    else
                    {
                        Sound.PlayEff(Sound.eType.FX_CLICK);
                        // The shop opens for ITEM3, and the purchase effect is placed over the
                        // third item image.
                        Popup.Make<PopupItemShop>("PopupItemShop").Show(GlobalData.canvasGameUI.GetComponent<RectTransform>(), Item.eItem.ITEM3, () =>
                        {
                            if (PopupItemShop.GetBuyClick())
                            {
                                PopupItemShop.SetBuyClick(false);

                                GameObject goBuyItem = Instantiate<GameObject>(objBuyItemEffect, imgItem02.transform);
                                goBuyItem.transform.localScale = Vector3.one;
                                goBuyItem.transform.SetParent(GlobalData.objGameUIMapFixed.transform);

                                Animator anim = goBuyItem.transform.Find("ef_combo_text").GetComponent<Animator>();
                                anim.enabled = true;
                                Destroy(goBuyItem, anim.GetCurrentAnimatorStateInfo(0).length);
                            }
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reached by the on-screen button and by the Android back key. It acts only in the Ready state
    /// and only when no popup is stored.
    /// </summary>
    public void ButtonPause()
    {
        if (GameManager.GetGameState() == GameManager.GameState.Ready)
        {
            if (objPopupPause == null)
            {
                Sound.PlayEff(Sound.eType.FX_CLICK);
                objPopupPause = Popup.Make<PopupPause>("PopupPause");
                objPopupPause.Show(GlobalData.canvasGameUI.GetComponent<RectTransform>(),
                    () => // OK
                    {
                        // OK clears the shark babies, starts loading the "Menu" scene
                        // asynchronously, then switches the game state to SheetDownLoad. Cancel
                        // does nothing.
                        SharkBabyMananger.Instance.ClearSharkBaby();
                        SceneManager.LoadSceneAsync("Menu");
                        GameManager.ChangeState(GameManager.GameState.SheetDownLoad);
                    },
                    () => // Cancel
                    {
                    }
                );
            }
        }
    }

    /// <summary>
    /// Clicks pass to the shell box only until it reports fully opened.
    /// </summary>
    public void ButtonShellBox()
    {
        if (!ShellBox.Instance.IsOpenCompletShellBox())
            ShellBox.Instance.ClickShellBox();
    }
}
