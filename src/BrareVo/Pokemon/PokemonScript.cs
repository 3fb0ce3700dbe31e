/*
 * Runs a five-reel, twenty-line slot screen: button handlers build spin and bet requests for the
 * controller, and the registered update events receive the server replies and drive the reel
 * animation coroutine. A spin moves through BtnSpinClicked, a spin reply, _StartAnimateSpin,
 * SpinEnded, the jackpot, bonus, free-spin and big-win effects, ShowResult and _ShowLineResult,
 * whose callbacks either unlock the buttons or start the next spin for auto-spin, boost or
 * remaining free spins. The flags isSpinning, isAutoSpin, isBoost and isTestSpin, plus betIdx,
 * freeSpinCount and curResponseSpin, are shared by every stage and decide which branch each one
 * takes. A 15-second timeout and the ResetGame event return the screen to idle, while a separate
 * coroutine polls the jackpot for the current bet every three seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using BrareVo.Pokemon;
using GameProtocol;
using GameProtocol.SLF;
using GameProtocol.SLT;
using BrareVo.Home;
using BrareVo.Home.ChargingBox;
namespace BrareVo.Pokemon
{
    /// <summary>
    /// MonoBehaviour screen that also takes app broadcasts; its HandleMessage only reacts to
    /// CashChanged, and it is added to the broadcast receiver in Init and removed in
    /// DestroyGameScript.
    /// </summary>
    public class PokemonScript : CoreBase.ScreenScript, Broadcast.Messenger
    {
        #region Top Bar
        [Header("Top Bar")]
        [SerializeField] Button btnHistory;
        [SerializeField] Button btnVinhDanh;
        [SerializeField] Button btnBack;
        [SerializeField] Button btnGuide;
        [SerializeField] Button btnOptions;
        [SerializeField] Button btnTestSpin;
        [SerializeField] Button btnSound;
        [SerializeField] Button btnMusic;
        /// <summary>
        /// Its open state is kept in the animator's transform name (see BtnOptionsClicked) instead
        /// of a field.
        /// </summary>
        [SerializeField] Animator animatorOptions;
        /// <summary>
        /// Shows the player's CASH; UpdateUserCash counts it toward new values.
        /// </summary>
        [SerializeField] Text textSoDu;
        [SerializeField] Text textJackpot;
        #endregion

        #region Bottom Bar
        [Header("Bottom Bar")]
        [SerializeField] Button btnLines;
        [SerializeField] Button btnBet;
        [SerializeField] Button btnSpin;
        [SerializeField] Button btnAutoSpin;
        [SerializeField] Button btnBoost;
        [SerializeField] Text textTotalBet;
        [SerializeField] Text textWinNow;
        #endregion

        #region Content
        [Header("Content")]
        [SerializeField] List<PokemonColumn> columns;
        /// <summary>
        /// Symbol sprites; the server sends 1-based icon numbers, so icon n is drawn with
        /// sprResults[n - 1], while Init draws random 0-based indexes.
        /// </summary>
        [SerializeField] List<Sprite> sprResults;
        [SerializeField] Transform tfLines;
        [SerializeField] Text textFreeSpin;
        [SerializeField] Transform tfFreeSpin;
        [SerializeField] Transform tfImageWinCash;
        [SerializeField] Text textWinCash;
        #endregion

        #region Popup
        [Header("Popup")]
        [SerializeField] PokemonHistoryViewScript popupHistory;
        [SerializeField] PokemonVinhDanhViewScript popupVinhDanh;
        [SerializeField] PopupSelectLinesViewScript popupSelectLines;
        [SerializeField] PokemonPopupGuideScript popupGuide;
        [SerializeField] PokemonBonusScript bonus;
        [SerializeField] PokemonFreeSpin freeSpinEffect;
        [SerializeField] PokemonBigWin bigWinEffect;
        [SerializeField] PokemonBigWin megaWinEffect;
        [SerializeField] PokemonBigWin jackpotEffect;
        #endregion

        #region Images
        [Header("Images")]
        [SerializeField] Image imgEventX4;
        #endregion
        #region Sprite
        [Header("Sprite")]
        [SerializeField] Sprite sprBtnAutoSpin;
        [SerializeField] Sprite sprBtnStopAutoSpin;
        [SerializeField] Sprite sprBtnBoost;
        [SerializeField] Sprite sprBtnStopBoost;
        [SerializeField] Sprite sprBtnSoundOn;
        [SerializeField] Sprite sprBtnSoundOff;
        [SerializeField] Sprite sprBtnMusicOn;
        [SerializeField] Sprite sprBtnMusicOff;
        [SerializeField] Sprite sprBtnTestSpinOn;
        [SerializeField] Sprite sprBtnTestSpinOff;
        #endregion

        /// <summary>
        /// Matched by its int value against SLF2_Response.BigType: 0 normal, 1 big win, 2 mega win,
        /// 3 jackpot.
        /// </summary>
        public enum EBigwin
        {
            NORMAL, BIGWIN, MEGA_WIN, JACKPOT
        }

        /// <summary>
        /// Base reel timings in realtime seconds; each one is multiplied by boostTimeScale while
        /// boost is on.
        /// </summary>
        float TIME_ROLL = .8f;
        float TIME_INTERVAL_ROLL = .15f;
        float TIME_END_INTERVAL_ROLL = .35f;

        /// <summary>
        /// Set by the first instance in Awake and cleared in DestroyGameScript.
        /// </summary>
        public static PokemonScript instance;

        /// <summary>
        /// Handles kept so each coroutine can be stopped before it is started again, which keeps at
        /// most one copy of each running.
        /// </summary>
        Coroutine coroutineSpin, coroutineShowLine, coroutineTimeOut, coroutineUpdateJackpot;

        public Dictionary<byte, byte[]> lines = new Dictionary<byte, byte[]> {
      {1, new byte[]{1,1,1,1,1}},
      {2, new byte[5]},
      {3, new byte[]{2,2,2,2,2}},
      {4, new byte[]{1,1,0,1,1}},
      {5, new byte[]{1,1,2,1,1}},
      {6, new byte[]{0,0,1,0,0}},
      {7, new byte[]{2,2,1,2,2}},
      {8, new byte[]{0,2,0,2,0}},
      {9, new byte[]{2,0,2,0,2}},
      {10, new byte[]{1,0,2,0,1}},
      {11, new byte[]{2,1,0,1,2}},
      {12, new byte[]{0,1,2,1,0}},
      {13, new byte[]{1,2,1,0,1}},
      {14, new byte[]{1,0,1,2,1}},
      {15, new byte[]{2,1,1,1,2}},
      {16, new byte[]{0,1,1,1,0}},
      {17, new byte[]{1,2,2,2,1}},
      {18, new byte[]{1,0,0,0,1}},
      {19, new byte[]{2,2,1,0,0}},
      {20, new byte[]{0,0,1,2,2}}
    };

        /// <summary>
        /// Last spin reply; SpinEnded, ShowResult and _ShowLineResult all read from it after the
        /// reels stop.
        /// </summary>
        GameProtocol.SLF.SLF2_Response curResponseSpin;

        /// <summary>
        /// Index into bets; Start picks it from the balance and BtnBetClicked cycles it.
        /// </summary>
        int betIdx;
        /// <summary>
        /// Free spins the player still has; while it is above zero a spin costs nothing locally and
        /// the end-of-spin callbacks chain the next spin.
        /// </summary>
        int freeSpinCount;

        /// <summary>
        /// Stake per line for each bet step; Start replaces this empty array.
        /// </summary>
        long[] bets = new long[] { };

        bool isSpinning, isAutoSpin, isBoost, isTestSpin;
        /// <summary>
        /// Multiplier on every reel and line-display delay while boost is on, so those waits take
        /// half as long.
        /// </summary>
        float boostTimeScale = .5f;

        protected override Interface.IController CreateController()
        {
            return new PokemonController(this);
        }

        /// <summary>
        /// Only the controller-started event is registered here; the other update events are
        /// registered in Start.
        /// </summary>
        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            if (instance == null)
            {
                instance = this;
            }

            // Each time the controller reports it has started, the jackpot poll is restarted.
            this.RegisterUpdateEvent(Response_ControllerStarted);
            UpdateButtonSoundAndMusic();
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            // Stops the device screen from dimming while this screen is open.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // Bet steps come from the SLOT5 entry of the mini-game config when it exists;
            // otherwise a single 100 step is used.
            if (ButtonMiniGameScript.DicGameConfig != null && ButtonMiniGameScript.DicGameConfig.ContainsKey("SLOT5"))
            {
                bets = ButtonMiniGameScript.DicGameConfig["SLOT5"].Blinds;
            }
            else
            {
                bets = new long[] { 100 };
            }

            // Starting bet step from balance: above 2,000,000 gives step 3, above 500,000 step 2,
            // above 100,000 step 1, anything else step 0. For example, a balance of 600,000 gives
            // step 2, and with only two configured steps the clamp below lowers it to step 1.
            if (AppConfig.ClientConfig.UserInfo.CASH > 2000000)
                betIdx = 3;
            else if (AppConfig.ClientConfig.UserInfo.CASH > 500000)
                betIdx = 2;
            else if (AppConfig.ClientConfig.UserInfo.CASH > 100000)
                betIdx = 1;
            else
                betIdx = 0;

            if (betIdx >= bets.Length)
            {
                betIdx = bets.Length - 1;
            }

            // Init runs as a coroutine, so its second half (background music and the broadcast
            // registration) comes one realtime second after Start finishes.
            StartCoroutine(Init());

            //Register Button Event
            AddButtonListener();

            //Register Update Event
            this.RegisterUpdateEvent(ChangedLines);
            this.RegisterUpdateEvent(Response_ChangeBet);
            this.RegisterUpdateEvent(Response_SpinSLF2);
            this.RegisterUpdateEvent(Response_TestSpinSLF2);
            this.RegisterUpdateEvent(Response_UpdateJackpotSLT0);
            this.RegisterUpdateEvent(Push_ATH0);
            this.RegisterUpdateEvent(Push_ACC5);
            this.RegisterUpdateEvent(ResetGame);

            // Stopping the old handle first keeps just one poll loop running, even if the
            // controller-started event already started one.
            if (coroutineUpdateJackpot != null) StopCoroutine(coroutineUpdateJackpot);
            coroutineUpdateJackpot = StartCoroutine(_UpdateJackpot());
        }

        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
            instance = null;
            Broadcast.BroadcastReceiver.Instance.RemoveMessenger(Broadcast.MessageCode.APP, this);
        }

        #region Init
        /// <summary>
        /// Fills the lines label, total bet, bet label and balance, then puts a random symbol in
        /// each of the 15 cells so the reels are not empty before the first spin.
        /// </summary>
        IEnumerator Init()
        {
            // Total bet is the per-line stake times the number of selected lines, e.g. 1,000 × 20
            // lines = 20,000; the same product is used for the cash check and local deduction.
            btnLines.transform.Find("Text").GetComponent<Text>().text = "" + popupSelectLines.GetLinesSelected().Length;
            textTotalBet.text = Utils.formatNumber(bets[betIdx] * popupSelectLines.GetLinesSelected().Length);
            btnBet.transform.Find("Text").GetComponent<Text>().text = Utils.formatNumber(bets[betIdx]);
            textSoDu.text = Utils.formatNumber(AppConfig.ClientConfig.UserInfo.CASH);
            int[,] map = new int[5, 3] {{UnityEngine.Random.Range(0, sprResults.Count), UnityEngine.Random.Range(0, sprResults.Count), UnityEngine.Random.Range(0, sprResults.Count) }
                                        , {UnityEngine.Random.Range(0, sprResults.Count) , UnityEngine.Random.Range(0, sprResults.Count) , UnityEngine.Random.Range(0, sprResults.Count) }
                                        , {UnityEngine.Random.Range(0, sprResults.Count) , UnityEngine.Random.Range(0, sprResults.Count) , UnityEngine.Random.Range(0, sprResults.Count) }
                                        , {UnityEngine.Random.Range(0, sprResults.Count) , UnityEngine.Random.Range(0, sprResults.Count) , UnityEngine.Random.Range(0, sprResults.Count) }
                                        , {UnityEngine.Random.Range(0, sprResults.Count) , UnityEngine.Random.Range(0, sprResults.Count) , UnityEngine.Random.Range(0, sprResults.Count) } };
            for (int i = 0; i < columns.Count; i++)
            {
                columns[i].SetResult(new Sprite[] { sprResults[map[i, 0]], sprResults[map[i, 1]], sprResults[map[i, 2]] });
            }

            yield return new WaitForSecondsRealtime(1f);
            AppConfig.ClientConfig.Sound.PlayLoopSound(AppConfig.ClientConfig.Sound.SoundId.Background_Pokemon);
            Broadcast.BroadcastReceiver.Instance.AddMessenger(Broadcast.MessageCode.APP, this);
        }

        void AddButtonListener()
        {
            this.btnBack.onClick.AddListener(this.BtnBackClicked);
            this.btnHistory.onClick.AddListener(this.BtnHistoryClicked);
            this.btnVinhDanh.onClick.AddListener(this.BtnVinhDanhClicked);
            this.btnLines.onClick.AddListener(this.BtnLinesClicked);
            this.btnBet.onClick.AddListener(this.BtnBetClicked);
            this.btnSpin.onClick.AddListener(this.BtnSpinClicked);
            this.btnAutoSpin.onClick.AddListener(this.BtnAutoSpinClicked);
            this.btnBoost.onClick.AddListener(this.BtnBoostClicked);
            this.btnGuide.onClick.AddListener(this.BtnGuideClicked);
            this.btnOptions.onClick.AddListener(this.BtnOptionsClicked);
            this.btnSound.onClick.AddListener(this.BtnSoundClicked);
            this.btnMusic.onClick.AddListener(this.BtnMusicClicked);
            this.btnTestSpin.onClick.AddListener(this.BtnTestSpinClicked);
        }

        /// <summary>
        /// Enables or disables spin, bet, lines, test-spin and back together; the auto-spin and
        /// boost buttons are handled separately by their own toggles and resets. In test-spin mode
        /// the back button stays enabled even while the others are locked.
        /// </summary>
        void AllButtonInteractable(bool interactable)
        {
            btnSpin.interactable = interactable;
            btnBet.interactable = interactable;
            btnLines.interactable = interactable;
            btnTestSpin.interactable = interactable;
            if (isTestSpin)
            {
                btnBack.interactable = true;
            }
            else
            {
                btnBack.interactable = interactable;
            }
        }
        #endregion

        #region Button Events
        /// <summary>
        /// Loads the home scene; the screen's teardown then runs through DestroyGameScript.
        /// </summary>
        void BtnBackClicked()
        {
            LoadAssetBundle.LoadScene(AssetBundles.TagAssetBundle.Tag_Scene.TAG_SCENE_HOME, AssetBundles.TagAssetBundle.SceneName.HOME_SCENE, null, 0.2f);
        }

        void BtnHistoryClicked()
        {
            popupHistory.Show(true);
        }

        void BtnVinhDanhClicked()
        {
            popupVinhDanh.Show(true);
        }

        void BtnLinesClicked()
        {
            popupSelectLines.Show(true);
        }

        /// <summary>
        /// Cycles to the next bet step and wraps to step 0 after the last one, then updates both
        /// labels and asks at once for the jackpot of the new stake instead of waiting for the next
        /// three-second poll.
        /// </summary>
        void BtnBetClicked()
        {
            if (bets.Length == 0) return;
            Controller.OnHandleUIEvent("Request_ChangeBet");
            betIdx++;
            if (betIdx >= bets.Length)
            {
                betIdx = 0;
            }

            btnBet.transform.Find("Text").GetComponent<Text>().text = Utils.formatNumber(bets[betIdx]);
            textTotalBet.text = Utils.formatNumber(bets[betIdx] * popupSelectLines.GetLinesSelected().Length);
            if (Controller != null && bets != null && bets.Length > 0)
            {
                Controller.OnHandleUIEvent("Request_UpdateJackpotSLT0", bets[betIdx]);
            }

        }

        /// <summary>
        /// Single entry point for every spin, whether from a button press, auto-spin, boost or free
        /// spins. It returns if a spin is already running, and outside test mode it refuses when
        /// there are no free spins and the balance is below the total bet. Otherwise it locks the
        /// buttons, clears the previous line display, arms the 15-second timeout and sends a paid
        /// or a test spin request with the stake and the selected lines.
        /// </summary>
        void BtnSpinClicked()
        {
            if (bets.Length == 0) return;
            if (isSpinning) return;
            if (!isTestSpin)
            {
                // Free spins skip the balance check, so a player with 0 cash can still use them.
                if (freeSpinCount <= 0 && AppConfig.ClientConfig.UserInfo.CASH < bets[betIdx] * popupSelectLines.GetLinesSelected().Length)
                {
                    ResetGame();
                    // The dialog's callback opens the charging box popup only when its instance
                    // exists.
                    View.DialogEx.DialogExViewScript.Instance.ShowDialog("Số dư không đủ, vui lòng nạp thêm.", () => { if (ChargingBoxInitializer.Instance) ChargingBoxInitializer.Instance.ShowPopup(true); });
                    return;
                }
            }
            isSpinning = true;
            AllButtonInteractable(false);
            // Stops the previous line-display coroutine; because of this, a spin started during
            // the per-line cycle also keeps that cycle's final auto-spin callback from running.
            StopShowResult();
            StartTimeOut();
            if (!isTestSpin)
            {
                Controller.OnHandleUIEvent("Request_SpinSLF2", bets[betIdx], popupSelectLines.GetLinesSelected());
            }
            else
            {
                Controller.OnHandleUIEvent("Request_TestSpinSLF2", bets[betIdx], popupSelectLines.GetLinesSelected());
            }
        }

        /// <summary>
        /// Toggles auto-spin and disables boost while it is on, so only one of the two can be
        /// active. Turning it on while idle starts a spin right away; turning it off mid-spin lets
        /// the current spin finish and stops the chain at its end.
        /// </summary>
        void BtnAutoSpinClicked()
        {
            isAutoSpin = !isAutoSpin;
            btnAutoSpin.image.sprite = isAutoSpin == false ? sprBtnAutoSpin : sprBtnStopAutoSpin;
            btnBoost.interactable = !isAutoSpin;
            if (!isSpinning)
            {
                BtnSpinClicked();
            }
        }

        /// <summary>
        /// Mirrors BtnBoostClicked's rules: boost also chains spins and disables auto-spin, and it
        /// additionally shortens every wait by boostTimeScale and skips the per-line display.
        /// </summary>
        void BtnBoostClicked()
        {
            isBoost = !isBoost;
            btnBoost.image.sprite = isBoost == false ? sprBtnBoost : sprBtnStopBoost;
            btnAutoSpin.interactable = !isBoost;
            if (!isSpinning)
            {
                BtnSpinClicked();
            }
        }

        void BtnGuideClicked()
        {
            popupGuide.Show(true);
        }

        /// <summary>
        /// Uses the transform name as the open flag: only the exact name "true" counts as open, so
        /// any other name means closed and the first click opens the panel.
        /// </summary>
        void BtnOptionsClicked()
        {
            bool isShow = animatorOptions.transform.name == "true";
            isShow = !isShow;
            animatorOptions.transform.name = isShow == true ? "true" : "fasle";
            animatorOptions.SetBool("Show", isShow);
        }

        void BtnSoundClicked()
        {
            AppConfig.ClientConfig.Sound.ENABLE = !AppConfig.ClientConfig.Sound.ENABLE;
            UpdateButtonSoundAndMusic();
        }

        void BtnMusicClicked()
        {
            AppConfig.ClientConfig.Sound.ENABLE_BGSOUND = !AppConfig.ClientConfig.Sound.ENABLE_BGSOUND;
            UpdateButtonSoundAndMusic();
        }

        /// <summary>
        /// Test mode sends Request_TestSpinSLF2, skips the balance check and leaves the local
        /// balance unchanged.
        /// </summary>
        void BtnTestSpinClicked()
        {
            isTestSpin = !isTestSpin;
            btnTestSpin.GetComponent<Image>().sprite = isTestSpin == true ? sprBtnTestSpinOff : sprBtnTestSpinOn;
        }

        void UpdateButtonSoundAndMusic()
        {
            btnSound.GetComponent<Image>().sprite = AppConfig.ClientConfig.Sound.ENABLE == true ? sprBtnSoundOn : sprBtnSoundOff;
            btnMusic.GetComponent<Image>().sprite = AppConfig.ClientConfig.Sound.ENABLE_BGSOUND == true ? sprBtnMusicOn : sprBtnMusicOff;
        }

        #endregion

        #region Update Events
        /// <summary>
        /// Runs when the line selection changes and recomputes the lines label and total bet from
        /// the new count.
        /// </summary>
        void ChangedLines(params object[] param)
        {
            btnLines.transform.Find("Text").GetComponent<Text>().text = "" + popupSelectLines.GetLinesSelected().Length;
            textTotalBet.text = Utils.formatNumber(bets[betIdx] * popupSelectLines.GetLinesSelected().Length);
        }

        void Response_ChangeBet(params object[] param)
        {
            Debug.Log("Response_ChangeBet");
        }

        /// <summary>
        /// Handles a paid spin reply: it cancels the timeout, and on a nonzero ErrorCode it resets
        /// every flag and button and shows the server message. On success a free spin is used up if
        /// any are left; otherwise the total bet is subtracted from CASH locally (clamped at 0) and
        /// the balance label starts counting down. CASH is then set to the server's CurrentCash, so
        /// the local subtraction only affects the label until ShowResult counts it to the server
        /// value.
        /// </summary>
        void Response_SpinSLF2(params object[] param)
        {
            StopTimeOut();

            curResponseSpin = (SLF2_Response)param[0];

            if (curResponseSpin.ErrorCode != 0)
            {
                ResetGame();
                Debug.LogError("Loi roi: " + curResponseSpin.ErrorMsg);
                // The message is copied before curResponseSpin is cleared, because the dialog is
                // shown after the reset.
                string errorMsg = curResponseSpin.ErrorMsg;
                curResponseSpin = null;
                isAutoSpin = false;
                isBoost = false;
                isSpinning = false;
                btnAutoSpin.image.sprite = sprBtnAutoSpin;
                btnBoost.image.sprite = sprBtnBoost;
                btnAutoSpin.interactable = true;
                btnBoost.interactable = true;
                AllButtonInteractable(true);

                View.DialogEx.DialogExViewScript.Instance.ShowDialog(errorMsg);
                return;
            }

            // A reply that comes after the 15 s timeout has unlocked the buttons locks them again,
            // so no other spin starts over its reels.
            isSpinning = true;
            AllButtonInteractable(false);

            if (freeSpinCount > 0)
            {
                freeSpinCount--;
                textFreeSpin.text = string.Format("Lượt quay miễn phí: {0}", Utils.formatNumber(freeSpinCount));
                if (freeSpinCount == 0)
                {
                    tfFreeSpin.gameObject.SetActive(false);
                }
            }
            else
            {
                AppConfig.ClientConfig.UserInfo.CASH -= bets[betIdx] * popupSelectLines.GetLinesSelected().Length;
                if (AppConfig.ClientConfig.UserInfo.CASH < 0)
                {
                    AppConfig.ClientConfig.UserInfo.CASH = 0;
                }

                UpdateUserCash(AppConfig.ClientConfig.UserInfo.CASH);
            }

            AppConfig.ClientConfig.UserInfo.CASH = curResponseSpin.CurrentCash;

            // A previous animation is stopped so two coroutines never write to the same reels.
            if (coroutineSpin != null) StopCoroutine(coroutineSpin);
            coroutineSpin = StartCoroutine(_StartAnimateSpin(curResponseSpin.MainSlots));
        }

        /// <summary>
        /// Test spin reply: same free-spin and animation path as a paid reply, but it neither
        /// subtracts the bet nor copies CurrentCash into CASH.
        /// </summary>
        void Response_TestSpinSLF2(params object[] param)
        {
            StopTimeOut();
            curResponseSpin = (SLF2_Response)param[0];
            // As for a paid spin, a reply after the timeout locks the buttons again.
            isSpinning = true;
            AllButtonInteractable(false);

            if (freeSpinCount > 0)
            {
                freeSpinCount--;
                textFreeSpin.text = string.Format("Lượt quay miễn phí: {0}", Utils.formatNumber(freeSpinCount));
                if (freeSpinCount == 0)
                {
                    tfFreeSpin.gameObject.SetActive(false);
                }
            }
            if (coroutineSpin != null) StopCoroutine(coroutineSpin);
            coroutineSpin = StartCoroutine(_StartAnimateSpin(curResponseSpin.MainSlots));
        }

        /// <summary>
        /// Jackpot reply from the poll or a bet change; the event image is shown only when
        /// IconEvent is non-empty.
        /// </summary>
        void Response_UpdateJackpotSLT0(params object[] param)
        {
            SLT0_Response response = (SLT0_Response)param[0];
            UpdateTextJackpot(response.Jackpot);
            imgEventX4.gameObject.SetActive(!string.IsNullOrEmpty(response.IconEvent));
        }

        void Response_ControllerStarted(params object[] param)
        {
            if (coroutineUpdateJackpot != null) StopCoroutine(coroutineUpdateJackpot);
            coroutineUpdateJackpot = StartCoroutine(_UpdateJackpot());
        }

        /// <summary>
        /// Server push that shows a message; confirming it clears the stored user info and goes
        /// back to home.
        /// </summary>
        void Push_ATH0(params object[] param)
        {
            View.DialogEx.DialogExViewScript.Instance.ShowDialog((string)param[0], () => { AppConfig.ClientConfig.UserInfo.ClearUserInfo(); BtnBackClicked(); });
        }

        /// <summary>
        /// Server push carrying a new balance (param[0], a long) and a notification text
        /// (param[1]).
        /// </summary>
        void Push_ACC5(params object[] param)
        {
            AppConfig.ClientConfig.UserInfo.CASH = (long)param[0];
            UpdateUserCash(AppConfig.ClientConfig.UserInfo.CASH);
            View.DialogEx.DialogExViewScript.Instance.ShowNotification((string)param[1]);
        }
        #endregion

        #region Logic
        /// <summary>
        /// Returns to idle: clears the spinning, auto-spin and boost flags, restores their sprites
        /// and unlocks every button. It runs as an update event, after the 15-second timeout, on a
        /// failed reply and when the balance is too low.
        /// </summary>
        void ResetGame(params object[] param)
        {
            isSpinning = false;
            isAutoSpin = false;
            isBoost = false;
            btnAutoSpin.image.sprite = sprBtnAutoSpin;
            btnBoost.image.sprite = sprBtnBoost;
            btnBoost.interactable = true;
            btnAutoSpin.interactable = true;
            AllButtonInteractable(true);
        }

        /// <summary>
        /// Starts each reel spinning one after another, 0.15 s apart, and gives it its final
        /// symbols as soon as it starts; map[i][k] is the 1-based icon for reel i, row k. After 0.8
        /// s it stops the reels in the same order 0.35 s apart, waits 0.5 s and calls SpinEnded.
        /// With five reels this takes 0.75 + 0.8 + 1.75 + 0.5 = 3.8 s, or 2.15 s with boost, where
        /// only the final 0.5 s is not scaled.
        /// </summary>
        IEnumerator _StartAnimateSpin(byte[][] map)
        {
            AppConfig.ClientConfig.Sound.PlaySound(AppConfig.ClientConfig.Sound.SoundId.Slot_ItemMoving);
            // The time scale is read once, so toggling boost mid-spin does not change this spin's
            // pace.
            float timeScale = isBoost ? boostTimeScale : 1;
            for (int i = 0; i < columns.Count; i++)
            {
                columns[i].Spin();
                yield return new WaitForSecondsRealtime(TIME_INTERVAL_ROLL * timeScale);
                columns[i].SetResult(new Sprite[] { sprResults[map[i][0] - 1], sprResults[map[i][1] - 1], sprResults[map[i][2] - 1] });
            }

            yield return new WaitForSecondsRealtime(TIME_ROLL * timeScale);
            for (int i = 0; i < columns.Count; i++)
            {
                // The same handler is both stored on the column and passed to ShowResult; it only
                // plays the reel-stopped sound.
                columns[i].onAnimShowResultEnded = ColumnShowResultEnded;
                columns[i].ShowResult(ColumnShowResultEnded);
                yield return new WaitForSecondsRealtime(TIME_END_INTERVAL_ROLL * timeScale);
            }

            yield return new WaitForSecondsRealtime(.5f);
            SpinEnded();
            yield return null;
        }

        void ColumnShowResultEnded(int idx)
        {
            AppConfig.ClientConfig.Sound.PlaySound(AppConfig.ClientConfig.Sound.SoundId.Slot_ItemMoved);
        }

        /// <summary>
        /// Chooses the post-spin sequence. A jackpot plays its effect and then stops auto-spin and
        /// boost and unlocks, without line display or a chained spin. Otherwise an optional bonus
        /// game comes first, then the free-spin award, then a big or mega win effect, and finally
        /// ShowResult. Each stage passes control on through the previous effect's completion
        /// callback.
        /// </summary>
        void SpinEnded()
        {
            // Guards against the reply having been cleared by a failed spin before the animation
            // ended.
            if (curResponseSpin == null) return;

            Action checkBigWin = () =>
            {
                if (curResponseSpin.BigType == (int)EBigwin.BIGWIN)
                {
                    bigWinEffect.Show(curResponseSpin.WinCash, () =>
                    {
                        ShowResult(true);
                    });
                }
                else if (curResponseSpin.BigType == (int)EBigwin.MEGA_WIN)
                {
                    megaWinEffect.Show(curResponseSpin.WinCash, () =>
                    {
                        ShowResult(true);
                    });
                }
                else
                {
                    ShowResult(true);
                }
            };

            // New free spins are added to any still pending, e.g. 2 left plus 5 awarded gives 7.
            Action bonusAction = () =>
            {
                if (curResponseSpin.FreeSpin > 0)
                {
                    tfFreeSpin.gameObject.SetActive(true);
                    freeSpinCount += curResponseSpin.FreeSpin;
                    textFreeSpin.text = string.Format("Lượt quay miễn phí: {0}", Utils.formatNumber(freeSpinCount));
                    freeSpinEffect.Show(curResponseSpin.FreeSpin, checkBigWin);
                }
                else
                {
                    checkBigWin();
                }
            };
            if (curResponseSpin.BigType == (int)EBigwin.JACKPOT)
            {
                jackpotEffect.Show(curResponseSpin.WinCash, () =>
                {
                    isAutoSpin = false;
                    isBoost = false;
                    isSpinning = false;
                    btnAutoSpin.image.sprite = sprBtnAutoSpin;
                    btnBoost.image.sprite = sprBtnBoost;
                    btnAutoSpin.interactable = true;
                    btnBoost.interactable = true;
                    AllButtonInteractable(true);
                    UpdateTextWinNow(curResponseSpin.WinCash);
                    UpdateUserCash(AppConfig.ClientConfig.UserInfo.CASH);
                });
            }
            else if (curResponseSpin.Bonus.Length > 0)
            {
                bonus.Show(curResponseSpin.Bonus, bonusAction);
            }
            else
            {
                bonusAction();
            }
        }

        /// <summary>
        /// Counts the win label from the number it currently shows to newCash over 0.7 s (0.35 s
        /// with boost); OnComplete writes the exact target so the last tween step cannot leave a
        /// rounded value.
        /// </summary>
        void UpdateTextWinNow(long newCash)
        {
            long startValue = Utils.StringToLong(textWinNow.text);
            DOTween.To(() => { return startValue; }, (x) => { startValue = x; }, newCash, .7f * (isBoost ? boostTimeScale : 1)).OnUpdate(() => { textWinNow.text = Utils.formatNumber(startValue); }).OnComplete(() => { textWinNow.text = Utils.formatNumber(newCash); });
        }

        /// <summary>
        /// Same count-up for the balance label over a fixed 0.5 s, starting from the displayed
        /// value so a count that was cut short continues from what the player sees.
        /// </summary>
        void UpdateUserCash(long newCash)
        {
            long startValue = Utils.StringToLong(textSoDu.text);
            DOTween.To(() => { return startValue; }, (x) => { startValue = x; }, newCash, .5f).OnUpdate(() => { textSoDu.text = Utils.formatNumber(startValue); }).OnComplete(() => { textSoDu.text = Utils.formatNumber(newCash); });
        }

        /// <summary>
        /// Same count-up for the jackpot label, which the three-second poll drives.
        /// </summary>
        void UpdateTextJackpot(long newCash)
        {
            long startValue = Utils.StringToLong(textJackpot.text);
            DOTween.To(() => { return startValue; }, (x) => { startValue = x; }, newCash, .5f).OnUpdate(() => { textJackpot.text = Utils.formatNumber(startValue); }).OnComplete(() => { textJackpot.text = Utils.formatNumber(newCash); });
        }

        /// <summary>
        /// Counts the win and the balance to their final values, then either runs the line display
        /// with two callbacks or ends the spin at once. The first callback unlocks the buttons
        /// after the all-lines flash when nothing chains; the second runs after the per-line cycle
        /// and starts the next spin when auto-spin, boost or free spins remain.
        /// </summary>
        void ShowResult(bool showLine)
        {
            UpdateTextWinNow(curResponseSpin.WinCash);
            UpdateUserCash(AppConfig.ClientConfig.UserInfo.CASH);

            Action actionResetButton = () =>
            {
                if (!isAutoSpin && !isBoost && freeSpinCount <= 0)
                {
                    AllButtonInteractable(true);
                    isSpinning = false;
                }
            };
            Action actionAutoSpin = () =>
            {
                isSpinning = false;
                if (!isAutoSpin && !isBoost && freeSpinCount <= 0)
                {
                    AllButtonInteractable(true);
                }
                else
                {
                    BtnSpinClicked();
                }
            };

            if (showLine)
            {
                if (coroutineShowLine != null) StopCoroutine(coroutineShowLine);
                coroutineShowLine = StartCoroutine(_ShowLineResult(actionResetButton, actionAutoSpin));
            }
            else
            {
                isSpinning = false;
                if (!isAutoSpin && !isBoost && freeSpinCount <= 0)
                {
                    AllButtonInteractable(true);
                }
                else
                {
                    BtnSpinClicked();
                }
            }
        }

        /// <summary>
        /// Hides every line and the win-amount image and stops the line-display coroutine;
        /// BtnSpinClicked calls it before each new request.
        /// </summary>
        void StopShowResult()
        {
            for (int i = 0; i < tfLines.childCount; i++)
            {
                tfLines.GetChild(i).gameObject.SetActive(false);
            }

            tfImageWinCash.gameObject.SetActive(false);
            if (coroutineShowLine != null) StopCoroutine(coroutineShowLine);
        }

        /// <summary>
        /// Phase one, when the lines pay a positive total: it shows every winning line at once and
        /// counts the summed line cash up for 1 s, then hides them for 0.5 s (halved with boost).
        /// After calling cbShowedAllLine, and only with no free spins left and boost off, phase two
        /// goes through each paying line: it shows the line, counts its cash, plays the win
        /// animation on each cell whose icon matches, waits 0.8 s, returns the cells to idle and
        /// waits 0.2 s. cb runs last.
        /// </summary>
        IEnumerator _ShowLineResult(Action cbShowedAllLine, Action cb = null)
        {
            float timeScale = isBoost ? boostTimeScale : 1;
            for (int i = 0; i < tfLines.childCount; i++)
            {
                tfLines.GetChild(i).gameObject.SetActive(false);
            }

            // Only WinLines cash is summed here; the total shown by the win label is WinCash from
            // the reply.
            long totalLineCash = 0;
            for (int i = 0; i < curResponseSpin.WinLines.Length; i++)
            {
                totalLineCash += curResponseSpin.WinLines[i].WinCash;
            }

            if (curResponseSpin.WinLines.Length > 0 && totalLineCash > 0)
            {
                AppConfig.ClientConfig.Sound.PlaySound(AppConfig.ClientConfig.Sound.SoundId.Slot_WinLines);
                for (int i = 0; i < curResponseSpin.WinLines.Length; i++)
                {
                    // Line objects are named "Line" plus the line number, e.g. "Line7"; missing
                    // children are skipped.
                    Transform tfLine = tfLines.Find("Line" + curResponseSpin.WinLines[i].Index);
                    if (tfLine != null) tfLine.gameObject.SetActive(true);
                }
                tfImageWinCash.gameObject.SetActive(true);
                textWinCash.text = "0";
                long startValue = 0;
                DOTween.To(() => { return startValue; }, (x) => { startValue = x; }, totalLineCash, .4f * timeScale).OnUpdate(() => { textWinCash.text = Utils.formatNumber(startValue); }).OnComplete(() => { textWinCash.text = Utils.formatNumber(totalLineCash); });
                yield return new WaitForSecondsRealtime(1f * timeScale);
                for (int i = 0; i < curResponseSpin.WinLines.Length; i++)
                {
                    Transform tfLine = tfLines.Find("Line" + curResponseSpin.WinLines[i].Index);
                    if (tfLine != null) tfLine.gameObject.SetActive(false);
                }

                tfImageWinCash.gameObject.SetActive(false);
                yield return new WaitForSecondsRealtime(.5f * timeScale);
            }
            cbShowedAllLine();

            if (freeSpinCount <= 0 && curResponseSpin.WinLines.Length > 0 && isBoost == false)
            {
                for (int i = 0; i < curResponseSpin.WinLines.Length; i++)
                {
                    Slot5WinLine winLine = curResponseSpin.WinLines[i];
                    Transform tfLine = tfLines.Find("Line" + winLine.Index);
                    if (tfLine != null && winLine.WinCash > 0)
                    {
                        AppConfig.ClientConfig.Sound.PlaySound(AppConfig.ClientConfig.Sound.SoundId.Slot_WinLine);
                        tfLine.gameObject.SetActive(true);
                        tfImageWinCash.gameObject.SetActive(true);
                        textWinCash.text = "0";
                        long startValue = 0;
                        DOTween.To(() => { return startValue; }, (x) => { startValue = x; }, winLine.WinCash, .4f * timeScale).OnUpdate(() => { textWinCash.text = Utils.formatNumber(startValue); }).OnComplete(() => { textWinCash.text = Utils.formatNumber(winLine.WinCash); });

                        // winLine.Index must be a key of lines, 1 to 20, or this lookup throws.
                        byte[] line = lines[winLine.Index];
                        for (int idx = 0; idx < line.Length; idx++)
                        {
                            if (curResponseSpin.MainSlots[idx][line[idx]] == winLine.Icon)
                            {
                                Animator cellAnimator = null;
                                // Row 0, 1 or 2 selects the first, second or third result image,
                                // and the Animator is taken from that image's parent.
                                switch (line[idx])
                                {
                                    case 0:
                                        {
                                            cellAnimator = columns[idx].imgResult1.transform.parent.GetComponent<Animator>();
                                        }
                                        break;
                                    case 1:
                                        {
                                            cellAnimator = columns[idx].imgResult2.transform.parent.GetComponent<Animator>();
                                        }
                                        break;
                                    case 2:
                                        {
                                            cellAnimator = columns[idx].imgResult3.transform.parent.GetComponent<Animator>();
                                        }
                                        break;
                                }

                                if (cellAnimator != null)
                                {
                                    cellAnimator.Play("AnimItemWinEffect");
                                }
                            }
                        }

                        yield return new WaitForSecondsRealtime(0.8f * timeScale);
                        tfLine.gameObject.SetActive(false);
                        tfImageWinCash.gameObject.SetActive(false);

                        // Same cell selection as above, now returning the animators to their idle
                        // state before the next line.
                        for (int idx = 0; idx < line.Length; idx++)
                        {
                            if (curResponseSpin.MainSlots[idx][line[idx]] == winLine.Icon)
                            {
                                Animator cellAnimator = null;
                                switch (line[idx])
                                {
                                    case 0:
                                        {
                                            cellAnimator = columns[idx].imgResult1.transform.parent.GetComponent<Animator>();
                                        }
                                        break;
                                    case 1:
                                        {
                                            cellAnimator = columns[idx].imgResult2.transform.parent.GetComponent<Animator>();
                                        }
                                        break;
                                    case 2:
                                        {
                                            cellAnimator = columns[idx].imgResult3.transform.parent.GetComponent<Animator>();
                                        }
                                        break;
                                }

                                if (cellAnimator != null)
                                {
                                    cellAnimator.Play("AnimItemWinIdle");
                                }
                            }
                        }

                        yield return new WaitForSecondsRealtime(0.2f * timeScale);
                    }
                }
            }
            if (cb != null) cb();
            yield return null;
        }

        /// <summary>
        /// Restarting replaces any running timeout, so each spin request gets a full 15 s.
        /// </summary>
        void StartTimeOut()
        {
            if (coroutineTimeOut != null) StopCoroutine(coroutineTimeOut);
            coroutineTimeOut = StartCoroutine(_StartTimeOut());
        }

        /// <summary>
        /// Called at the start of both spin reply handlers, so a reply within 15 s keeps the reset
        /// from firing.
        /// </summary>
        void StopTimeOut()
        {
            if (coroutineTimeOut != null) StopCoroutine(coroutineTimeOut);
        }

        /// <summary>
        /// If no reply arrives within 15 realtime seconds, ResetGame unlocks the screen; a late
        /// reply then locks it again as its handler notes.
        /// </summary>
        IEnumerator _StartTimeOut()
        {
            yield return new WaitForSecondsRealtime(15);
            ResetGame();
        }

        /// <summary>
        /// Endless poll that requests the jackpot for the current bet every 3 s once a controller
        /// exists and bets is non-empty; it ends only when stopped or when this object is
        /// destroyed.
        /// </summary>
        IEnumerator _UpdateJackpot()
        {
            while (true)
            {
                if (Controller != null && bets != null && bets.Length > 0)
                {
                    Controller.OnHandleUIEvent("Request_UpdateJackpotSLT0", bets[betIdx]);
                }
                yield return new WaitForSecondsRealtime(3f);
            }
        }
        #endregion

        #region Broadcast Receiver

        /// <summary>
        /// Refreshes the balance label from CASH whenever the app broadcasts a cash change, such as
        /// after a top-up.
        /// </summary>
        public void HandleMessage(Broadcast.MessageCode Code, Broadcast.MessageType Type, object Msg)
        {
            if (Code == Broadcast.MessageCode.APP && Type == Broadcast.MessageType.CashChanged)
            {
                UpdateUserCash(AppConfig.ClientConfig.UserInfo.CASH);
            }
        }

        #endregion
        protected override void HideLoadingProgress(params object[] parameters)
        {
            base.HideLoadingProgress(parameters);

        }
        /// <summary>
        /// Hides the shared loading dialog that OpenReconnecting showed.
        /// </summary>
        protected override void HideReconnecting(params object[] parameters)
        {
            base.HideReconnecting(parameters);
            View.DialogEx.DialogExViewScript.Instance.ShowLoading(false);
        }

        /// <summary>
        /// After the base retry popup opens, the loading dialog is hidden and the network is
        /// started again.
        /// </summary>
        protected override void OpenRetryPopup(params object[] parameters)
        {
            base.OpenRetryPopup(parameters);
            View.DialogEx.DialogExViewScript.Instance.ShowLoading(false);
            Network.Network.StartNetwork();
        }

        /// <summary>
        /// Shows the shared loading dialog while reconnecting; HideReconnecting and OpenRetryPopup
        /// hide it.
        /// </summary>
        protected override void OpenReconnecting(params object[] parameters)
        {
            base.OpenReconnecting(parameters);
            View.DialogEx.DialogExViewScript.Instance.ShowLoading(true);
        }
        protected override void OpenLoadingProgress(params object[] parameters)
        {
            base.OpenLoadingProgress(parameters);

        }
    }
}
