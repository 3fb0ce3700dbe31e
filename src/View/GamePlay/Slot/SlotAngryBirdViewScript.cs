/*
 * Runs one slot screen. It finds its buttons and labels in the hierarchy, turns clicks into spins,
 * and plays each result on a 3x3 reel grid followed by a 2x3 side grid. Results come from the
 * controller through the update events registered in AddHandler, or from canned trial data. The
 * screen sends requests back as string events through Controller.OnHandleUIEvent. State lives in
 * the static SlotData fields (state_game, state_slot, state_auto, isSpeedUp, BLIND) and in local
 * flags that the coroutines poll to decide whether to go on. A 7-second watchdog and StopGame
 * return every flag and button to idle when a spin cannot finish.
 */
using System.Collections;
using AppConfig;
using AssetBundles;
using CoUp.Effects;
using CoUp.View;
using DG.Tweening;
using Interface;
using BrareVo.Home.ChargingBox;
using UnityEngine;
using UnityEngine.UI;
using Utilites;
using View.GamePlay.Slot;
using Random = UnityEngine.Random;
using View.DialogEx;

namespace View.GamePlay.Slot {
    /// <summary>
    /// Screen script for the slot game. A spin runs as RollCell, then IERollCell plus a server
    /// request (or DummyData in trial), then ShowResultGame, which starts StopRollCell and
    /// HighLightResult side by side.
    /// </summary>
    public  class SlotAngryBirdViewScript : CoreBase.ScreenScript{
        
        /// <summary>
        /// Set in InitGameScriptInAwake and cleared in DestroyGameScript. Being static, it gives
        /// other code a reference to the live screen.
        /// </summary>
        public static SlotAngryBirdViewScript Instance;

        #region Variables

        /// <summary>
        /// The spin arrays are indexed 0..2 for the 3x3 grid and 0..1 for the 2x3 grid, so each
        /// array needs at least that many entries. Each spin view pairs with the result view at the
        /// same index.
        /// </summary>
        [SerializeField] private SlotAngryBirdColumnSpinView[] _columnSpin3x3;
        [SerializeField] private SlotAngryBirdColumnResultView[] _columnResult3x3;
        [SerializeField] private SlotAngryBirdColumnSpinView[] _columnSpin2x3;
        [SerializeField] private SlotAngryBirdColumnResultView[] _columnResult2x3;
        private AtlasSlotAngryBird _atlasSlotAngryBird;
        private HighLightResultView _highLightEffect;

        /// <summary>
        /// AddListeners and ShowListBlind index entries 0..3, so at least four buttons are
        /// required. Button i selects SlotData._BlindsGame[i].
        /// </summary>
        [SerializeField] private Button[] Blinds;
        /// <summary>
        /// The Text components of txtMoneyWin and txtMoneyPlayer are cached in Init as txtWinMoney
        /// and txtCurMoney. txtJackpot is animated by ShowJackPot.
        /// </summary>
        [SerializeField] private EffectText txtMoneyWin;
        [SerializeField] private EffectText txtMoneyPlayer;
        [SerializeField] private EffectText txtJackpot;
        private Text txtCurMoney;
        private Text txtWinMoney;
        private Text txtMoneySub;
        private Animator _animText;
        private Animator _animMenuOption;
        private Transform parentFeatures;
        private Transform tranX4Jackpot;
        
        private UIButton btnRoll, btnAuto, btnSpeedUp, btnBlind, btnSetting, btnBack, btnTrial, btnTop, btnHelp, btnMusic,
            btnSound, btnNote;

        /// <summary>
        /// True when a new spin may start. It also keeps the jackpot polling loop in
        /// IERequestJackpot running. RollCell sets it false and HighLightResult sets it back to true.
        /// </summary>
        private bool IsRollCell;
        private bool IsUpSpeed;
        private bool IsAutoRoll;
        private bool IsTrialPlay;
        /// <summary>
        /// Delays are in seconds. The TIME_DELAY pair sets the wait before reels stop and before
        /// the next step after a result. The RESULT pair minus 0.9 gives the wait before win
        /// effects start: 3 - 0.9 = 2.1 s normally, 2 - 0.9 = 1.1 s with speed-up.
        /// </summary>
        private float TIME_DELAY_NORMAL = 0.75f;
        private float TIME_DELAY_SPEEDUP = 0.35f;
        private float TIME_DELAY_RESULT_NORMAL = 3f;
        private float TIME_DELAY_RESULT_SPEEDUP = 2f;
        /// <summary>
        /// ShowResultGame sets this true. StopRollCell waits on it and the 7-second watchdog checks
        /// it. RollCell clears it at spin start and StopRollCell clears it once the reels have
        /// stopped.
        /// </summary>
        private bool HasResponse = false;
        /// <summary>
        /// Tracks whether the four blind buttons are shown. It is flipped after each ShowListBlind
        /// call, so the next click does the opposite.
        /// </summary>
        private bool isShowBlind = false;
        /// <summary>
        /// Flipped on every settings click to choose between the open and close menu animations.
        /// </summary>
        private bool isOpenMenuOption = false;
        private Coroutine coroutineRequestJackpot;
        /// <summary>
        /// Keeps the repeating total-effect loops in HighLightResult running. RollCell clears it so
        /// those loops end when a new spin begins.
        /// </summary>
        private bool isLoopEffect = false;
        /// <summary>
        /// Checked together with the normal-mode test before IEUpdateMoney runs. HighLightResult
        /// recomputes it from the current mode after the first total effect.
        /// </summary>
        private bool isShowUpdateMoney = true;
        /// <summary>
        /// Holds the HighLightResult coroutine so a new spin, a mode switch or a new result can
        /// stop the previous one.
        /// </summary>
        private Coroutine coroutineEffectTotal;
        /// <summary>
        /// Holds the no-response watchdog so each new spin or arriving result replaces or stops it.
        /// </summary>
        private Coroutine coroutineResetGame;

        #endregion

        #region OVERRIDE_METHOD

        /// <summary>
        /// Instance is set before anything else. Init must run before AddListeners and SetBlind
        /// because both use the buttons Init finds. The SlotData fields are static and survive
        /// between screen instances, so the game, auto and speed-up state are reset to idle here.
        /// </summary>
        protected override void InitGameScriptInAwake() {
            Instance = this;
            base.InitGameScriptInAwake();
            Init();
            SlotData.state_game = SlotData.STATE_GAME.NORMAL;
            isShowUpdateMoney = true;
            SlotData.state_auto = SlotData.SATE_AUTO.NONE;
            SlotData.isSpeedUp = false;
            AddListeners();
            SetBlind();
        }


        /// <summary>
        /// IsRollCell is already true from Init, so the jackpot polling loop started here keeps
        /// running until the first spin.
        /// </summary>
        protected override void InitGameScriptInStart() {
            base.InitGameScriptInStart();
            AddHandler();
            RequestJackpot();
            AppConfig.ClientConfig.Sound.PlayLoopSound(AppConfig.ClientConfig.Sound.SoundId.Background_Slot33);
        }


        /// <summary>
        /// Picks a default blind from cash tiers: under 100000 gives index 0, under 500000 gives
        /// index 1, under 2000000 gives index 2, and anything higher gives index 3. For example,
        /// CASH 750000 fails the first two tests, passes the third and selects _BlindsGame[2].
        /// Negative cash leaves BLIND and its label unchanged.
        /// </summary>
        private void SetBlind() {
            if (AppConfig.ClientConfig.UserInfo.CASH >= 0) {
                if (AppConfig.ClientConfig.UserInfo.CASH < 100000) {
                    SlotData.BLIND = SlotData._BlindsGame[0];
                }
                else if (AppConfig.ClientConfig.UserInfo.CASH < 500000) {
                    SlotData.BLIND = SlotData._BlindsGame[1];
                }
                else if (AppConfig.ClientConfig.UserInfo.CASH < 2000000) {
                    SlotData.BLIND = SlotData._BlindsGame[2];
                }
                else SlotData.BLIND = SlotData._BlindsGame[3];

                // Refreshes the blind button label so it matches the tier just chosen.
                btnBlind.GetComponentInChildren<Text>().text = MoneyHelper.FormatNumberAbsolute(SlotData.BLIND);
            }
        }

        /// <summary>
        /// The controller is built with this screen so it can raise the update events registered in
        /// AddHandler.
        /// </summary>
        protected override Interface.IController CreateController() {
            return new Controller.GamePlay.Slot.SlotAngryBirdController(this);
        }

        /// <summary>
        /// Registers the handlers that receive the controller's object[] updates. Each handler
        /// casts its parameters by position, so the controller must send them in the layout each
        /// one expects.
        /// </summary>
        private void AddHandler() {
            this.RegisterUpdateEvent(ShowErrorRollCell);
            this.RegisterUpdateEvent(ShowResultGame);
            this.RegisterUpdateEvent(ShowHome);
            this.RegisterUpdateEvent(OnLoginOnOtherDeviceATH0);
            this.RegisterUpdateEvent(ShowJackPot);
            this.RegisterUpdateEvent(UpdateCashChange);
            this.RegisterUpdateEvent(ShowNoti);
        }

        #endregion

        #region INIT_UI

        /// <summary>
        /// Every Find path must exist in the prefab hierarchy. transform.Find returns null for a
        /// missing node, and the GetComponent call that follows then throws NullReferenceException.
        /// </summary>
        private void Init() {
            _atlasSlotAngryBird = GetComponent<AtlasSlotAngryBird>();
            btnRoll = transform.Find("Footer/BtnRoll").GetComponent<UIButton>();
            btnAuto = transform.Find("Footer/BtnAutoRotate").GetComponent<UIButton>();
            btnSpeedUp = transform.Find("Footer/BtnSpeed").GetComponent<UIButton>();
            btnBlind = transform.Find("Footer/BtnBlind").GetComponent<UIButton>();
            btnSetting = transform.Find("Header/BtnSetting").GetComponent<UIButton>();
            btnBack = transform.Find("Header/BtnBack").GetComponent<UIButton>();
            btnTrial = transform.Find("Header/BtnTrialPlay").GetComponent<UIButton>();
            btnTop = transform.Find("Header/BtnTop").GetComponent<UIButton>();
            btnHelp = transform.Find("Header/BtnHelp").GetComponent<UIButton>();
            btnMusic = transform.Find("Header/MenuOption/BtnMusic").GetComponent<UIButton>();
            btnSound = transform.Find("Header/MenuOption/BtnSound").GetComponent<UIButton>();
            btnNote = transform.Find("Header/MenuOption/BtnNote").GetComponent<UIButton>();
            txtMoneySub = transform.Find("Header/BgMoneyPlayer/TextMoneySub").GetComponent<Text>();
            _animText = txtMoneySub.GetComponent<Animator>();
            _highLightEffect = transform.Find("Effect").GetComponent<HighLightResultView>();
            _animMenuOption = transform.Find("Header/MenuOption").GetComponent<Animator>();
            // Help, history and top panels loaded later are parented under this node and looked up
            // by name.
            parentFeatures = transform.Find("Feautures");
            tranX4Jackpot = transform.Find("bgContentGamePlay/x4Jackpot");
            
            txtCurMoney = txtMoneyPlayer.GetComponent<Text>();
            txtWinMoney = txtMoneyWin.GetComponent<Text>();
            // Starting true allows the first spin and lets the jackpot polling loop begun in
            // InitGameScriptInStart run.
            IsRollCell = true;
            btnBlind.GetComponentInChildren<Text>().text = MoneyHelper.FormatNumberAbsolute(SlotData.BLIND);
            txtCurMoney.text = MoneyHelper.FormatNumberAbsolute(AppConfig.ClientConfig.UserInfo.CASH);
        }

        #endregion

        #region ADD_LISTENER

        private void AddListeners() {
            btnRoll.onClick.AddListener(BtnClickRoll);
            btnAuto.onClick.AddListener(BtnClickAuto);
            btnSpeedUp.onClick.AddListener(BtnClickSpeedUp);
            btnBlind.onClick.AddListener(BtnClickBlind);
            btnSetting.onClick.AddListener(BtnClickSetting);
            btnBack.onClick.AddListener(GoToHome);
            btnHelp.onClick.AddListener(BtnHelpClick);
            btnMusic.onClick.AddListener(BtnClickMusic);
            btnSound.onClick.AddListener(BtnClickSound);
            btnNote.onClick.AddListener(BtnClickNote);
            btnTop.onClick.AddListener(BtnClickTop);
            btnTrial.onClick.AddListener(BtnPlayTrial);
            // Copying i into index gives each lambda its own value. Capturing i directly would
            // make every button see 4, the value after the loop ends.
            for (int i = 0; i < 4; i++) {
                int index = i;
                Blinds[i].onClick.AddListener(() => BtnClickSelectBlind(index));
            }
        }

        #endregion

        #region EVENTS_BUTTON

        /// <summary>
        /// In normal mode with cash below the blind, shows a dialog whose confirm action opens the
        /// charging popup if one exists, and does not spin. Trial mode skips this check. While a
        /// spin is in progress IsRollCell is false and the click is ignored. Otherwise buttons are
        /// disabled before RollCell runs.
        /// </summary>
        private void BtnClickRoll() {
            if (SlotData.state_game == SlotData.STATE_GAME.NORMAL && AppConfig.ClientConfig.UserInfo.CASH < SlotData.BLIND) {
                DialogExViewScript.Instance.ShowDialog("Số tiền không đủ để chơi. Vui lòng nạp thêm tiền!", () => {
                    if (ChargingBoxInitializer.Instance != null) {
                        ChargingBoxInitializer.Instance.ShowPopup(true);
                    }
                }, "popup_tittle_thongbao", "popup_ok_dongy", true, DialogExViewScript.depth.nomarl, -1f);
                return;
            }

            if (!IsRollCell) return;

            if (coroutineEffectTotal != null)
                StopCoroutine(coroutineEffectTotal);

            EnableButtons(false);
            RollCell();
        }

        /// <summary>
        /// Switches between trial and normal play. Any shown result is cleared first so it does not
        /// carry into the other mode. Setting state_slot to NONE makes the HighLightResult loops
        /// that test state_slot exit at their next check.
        /// </summary>
        private void BtnPlayTrial() {
            SlotData.state_slot = SlotData.STATE_SLOT.NONE;
            if (coroutineEffectTotal != null)
                StopCoroutine(coroutineEffectTotal);
            _highLightEffect.HideAllLine();
            _highLightEffect.ShowEffectIDLE();
            StopAnimItemWin();
            if (SlotData.state_game == SlotData.STATE_GAME.NORMAL) {
                SlotData.state_game = SlotData.STATE_GAME.TRIAL;
                btnTrial.GetComponent<Image>().sprite = _atlasSlotAngryBird.sprStopTrial;
            }
            else {
                SlotData.state_game = SlotData.STATE_GAME.NORMAL;
                btnTrial.GetComponent<Image>().sprite = _atlasSlotAngryBird.sprTrialPlay;
            }
        }

        /// <summary>
        /// Auto-spin and speed-up also call this, so the cash check repeats here. On failure
        /// StopGame also switches auto-spin off, which ends the chain of automatic spins.
        /// </summary>
        private void RollCell() {
            if (SlotData.state_game == SlotData.STATE_GAME.NORMAL && AppConfig.ClientConfig.UserInfo.CASH < SlotData.BLIND) {
                DialogExViewScript.Instance.ShowDialog("Số tiền không đủ để chơi. Vui lòng nạp thêm tiền!", () => {
                    if (ChargingBoxInitializer.Instance != null) {
                        ChargingBoxInitializer.Instance.ShowPopup(true);
                    }
                }, "popup_tittle_thongbao", "popup_ok_dongy", true, DialogExViewScript.depth.nomarl, -1f);
                StopGame();
                return;
            }
            if (SlotData.state_game == SlotData.STATE_GAME.NORMAL && AppConfig.ClientConfig.UserInfo.CASH < SlotData.BLIND)
                return;
            isLoopEffect = false;
            if (coroutineEffectTotal != null)
                StopCoroutine(coroutineEffectTotal);
            // Jackpot polling is stopped for the length of the spin and one jackpot request is
            // sent in its place. Polling restarts later through RequestJackpot.
            if (coroutineRequestJackpot != null)
                StopCoroutine(coroutineRequestJackpot);
            Controller.OnHandleUIEvent("RequestJackpot");

            if (coroutineEffectTotal != null)
                StopCoroutine(coroutineEffectTotal);

            // Shows the cash after the stake before the server replies, as a preview only. For
            // example, CASH 100000 with BLIND 1000 displays 99000 and a -1000 line. UserInfo.CASH
            // itself changes only when ShowResultGame reads param[5].
            if (SlotData.state_game == SlotData.STATE_GAME.NORMAL) {
                txtCurMoney.text = MoneyHelper.FormatNumberAbsolute(AppConfig.ClientConfig.UserInfo.CASH - SlotData.BLIND);
                txtMoneySub.text = string.Format("-{0}", MoneyHelper.FormatNumberAbsolute(SlotData.BLIND));
                _animText.Play("AnimTextResult", 0, 0);
            }

            txtWinMoney.text = string.Empty;
            // SPIN makes IEShowEffectTotal abort. Clearing IsRollCell blocks new rolls, ends the
            // polling loop and stops IEShowDetailWinLine.
            SlotData.state_slot = SlotData.STATE_SLOT.SPIN;
            IsRollCell = false;
            HasResponse = false;
            // Starts the watchdog that stops the game if no result arrives within 7 seconds.
            ResetGame();
            _highLightEffect.HideAllLine();
            _highLightEffect.ShowEffectIDLE();
            // The reels start spinning before the request is sent, so they move while the reply is
            // awaited.
            StartCoroutine(IERollCell());
            // Normal mode asks the server. Trial mode builds a canned result and calls
            // ShowResultGame synchronously, so HasResponse becomes true right away.
            if (SlotData.state_game == SlotData.STATE_GAME.NORMAL) {
                Controller.OnHandleUIEvent("RequestRollCell");
            }
            else DummyData();
        }

        /// <summary>
        /// index is 0..3 from the blind buttons. Polling is restarted so a jackpot value is
        /// requested again after the change. The list is then toggled, which closes it because it
        /// was open for the click.
        /// </summary>
        private void BtnClickSelectBlind(int index) {
            SlotData.BLIND = SlotData._BlindsGame[index];
            btnBlind.GetComponentInChildren<Text>().text = MoneyHelper.FormatNumberAbsolute(SlotData.BLIND);
            RequestJackpot();
            ShowListBlind(!isShowBlind);
            isShowBlind = !isShowBlind;
        }

        private void BtnClickBlind() {
            ShowListBlind(!isShowBlind);
            isShowBlind = !isShowBlind;
        }

        /// <summary>
        /// Turning auto on disables the manual buttons and speed-up, then spins at once unless a
        /// spin is running, in which case HighLightResult chains the next spin. Turning it off
        /// mid-spin leaves the buttons disabled until HighLightResult re-enables them when the spin
        /// ends.
        /// </summary>
        private void BtnClickAuto() {
            if (SlotData.state_auto == SlotData.SATE_AUTO.NONE) {
                SlotData.state_auto = SlotData.SATE_AUTO.AUTO;
                EnableButtons(false);
                UIUtils.Enable(btnSpeedUp, false);
                btnAuto.GetComponent<Image>().sprite = _atlasSlotAngryBird.sprStopAuto;
                if (SlotData.state_slot == SlotData.STATE_SLOT.SPIN)
                    return;
                RollCell();
            }
            else {
                SlotData.state_auto = SlotData.SATE_AUTO.NONE;
                btnAuto.GetComponent<Image>().sprite = _atlasSlotAngryBird.sprAuto;
                if (SlotData.state_slot == SlotData.STATE_SLOT.SPIN)
                    return;
                EnableButtons(true);
                UIUtils.Enable(btnSpeedUp, true);
            }
        }

        /// <summary>
        /// Covers only these four buttons. Speed-up and auto are enabled or disabled separately by
        /// their callers.
        /// </summary>
        private void EnableButtons(bool isEnable) {
            UIUtils.Enable(btnRoll, isEnable);
            UIUtils.Enable(btnBlind, isEnable);
            UIUtils.Enable(btnBack, isEnable);
            UIUtils.Enable(btnTrial, isEnable);
        }

        /// <summary>
        /// Flips state_auto and isSpeedUp together, so speed-up also runs auto-spin. From idle,
        /// NONE becomes AUTO and isSpeedUp becomes true, and spinning starts at once. The auto
        /// button is disabled while speed-up is on.
        /// </summary>
        private void BtnClickSpeedUp() {
            SlotData.state_auto = SlotData.state_auto == SlotData.SATE_AUTO.NONE
                ? SlotData.SATE_AUTO.AUTO
                : SlotData.SATE_AUTO.NONE;
            SlotData.isSpeedUp = !SlotData.isSpeedUp;
            btnSpeedUp.GetComponent<Image>().sprite = !SlotData.isSpeedUp
                ? _atlasSlotAngryBird.sprSpeedUp
                : _atlasSlotAngryBird.sprStopSpeed;
            UIUtils.Enable(btnAuto, !SlotData.isSpeedUp);
            // Mid-spin only the flags change. HighLightResult reads them when the current spin
            // finishes.
            if (SlotData.state_slot == SlotData.STATE_SLOT.SPIN)
                return;

            EnableButtons(!SlotData.isSpeedUp);
            if (SlotData.state_auto == SlotData.SATE_AUTO.AUTO)
                RollCell();
        }

        private void GoToHome() {
            LoadAssetBundle.LoadScene(TagAssetBundle.Tag_Scene.TAG_SCENE_HOME, TagAssetBundle.SceneName.HOME_SCENE, null, 0.2f);
        }

        /// <summary>
        /// Loads the help prefab on first use. Naming the instance PanelHelp is what lets later
        /// clicks find and reopen it instead of loading it again.
        /// </summary>
        private void BtnHelpClick()
        {
            if (parentFeatures.Find("PanelHelp") == null)
            {
                LoadAssetBundle.LoadPrefab(TagAssetBundle.Tag_Prefab.TAG_PREFAB_ANGRYBIRD, "PanelHelp",
                    (help =>
                    {
                        help.transform.SetParent(parentFeatures);
                        help.transform.localScale = Vector3.one;
                        help.transform.localPosition = Vector3.zero;
                        help.name = "PanelHelp";
                        help.GetComponent<HelpSlotAngryBirdView>().OpenHelp(true);
                    }), null);
            }
            else
            {
                parentFeatures.Find("PanelHelp").gameObject.SetActive(true);
                parentFeatures.Find("PanelHelp").GetComponent<HelpSlotAngryBirdView>().OpenHelp(true);
            }
        }

        /// <summary>
        /// Icons are refreshed on open so they show the current sound flags, which may have changed
        /// elsewhere.
        /// </summary>
        private void BtnClickSetting() {
            isOpenMenuOption = !isOpenMenuOption;
            if (isOpenMenuOption) {
                btnMusic.GetComponent<Image>().sprite = AppConfig.ClientConfig.Sound.ENABLE_BGSOUND
                    ? _atlasSlotAngryBird.sprEnableMusic
                    : _atlasSlotAngryBird.sprDisableMusic;
                btnSound.GetComponent<Image>().sprite = AppConfig.ClientConfig.Sound.ENABLE
                    ? _atlasSlotAngryBird.sprEnableSound
                    : _atlasSlotAngryBird.sprDisableSound;
                _animMenuOption.Play("EffectMenuOption", 0, 0);
            }
            else {
                _animMenuOption.Play("EffectCloseMenuOption", 0, 0);
            }
        }

        /// <summary>
        /// Turning music off stops the general background sound and both named loops, including the
        /// reel-moving loop.
        /// </summary>
        private void BtnClickMusic() {
            AppConfig.ClientConfig.Sound.ENABLE_BGSOUND = !AppConfig.ClientConfig.Sound.ENABLE_BGSOUND;
            btnMusic.GetComponent<Image>().sprite = AppConfig.ClientConfig.Sound.ENABLE_BGSOUND
                ? _atlasSlotAngryBird.sprEnableMusic
                : _atlasSlotAngryBird.sprDisableMusic;
            if (AppConfig.ClientConfig.Sound.ENABLE_BGSOUND) {
                AppConfig.ClientConfig.Sound.PlayLoopSound(AppConfig.ClientConfig.Sound.SoundId.Background_Slot33);
            }
            else {
                AppConfig.ClientConfig.Sound.StopBackgroundSound();
                AppConfig.ClientConfig.Sound.StopBackgroundSound(AppConfig.ClientConfig.Sound.SoundId.Slot_ItemMoving);
                AppConfig.ClientConfig.Sound.StopBackgroundSound(AppConfig.ClientConfig.Sound.SoundId.Background_Slot33);
            }
        }

        /// <summary>
        /// Only the flag and icon change here. Sounds already playing are not stopped.
        /// </summary>
        private void BtnClickSound() {
            AppConfig.ClientConfig.Sound.ENABLE = !AppConfig.ClientConfig.Sound.ENABLE;
            btnSound.GetComponent<Image>().sprite = AppConfig.ClientConfig.Sound.ENABLE
                ? _atlasSlotAngryBird.sprEnableSound
                : _atlasSlotAngryBird.sprDisableSound;
        }

        /// <summary>
        /// Same load-once, then reuse-by-name pattern as the help panel, applied to the history
        /// panel.
        /// </summary>
        private void BtnClickNote()
        {
            if (parentFeatures.Find("PanelHistory") == null)
            {
                LoadAssetBundle.LoadPrefab(TagAssetBundle.Tag_Prefab.TAG_PREFAB_ANGRYBIRD, "PanelHistory",
                    (history =>
                    {
                        history.transform.SetParent(parentFeatures);
                        history.transform.localScale = Vector3.one;
                        history.transform.localPosition = Vector3.zero;
                        history.name = "PanelHistory";
                        history.GetComponent<HistorySlotAngrybirdView>().OpenHistory();
                    }), null);
            }
            else
            {
                parentFeatures.Find("PanelHistory").gameObject.SetActive(true);
                parentFeatures.Find("PanelHistory").GetComponent<HistorySlotAngrybirdView>().OpenHistory();
            }
        }

        /// <summary>
        /// Same pattern for the top panel, opened with the key SLOT3.
        /// </summary>
        private void BtnClickTop()
        {
            if (parentFeatures.Find("PanelRichestMan") == null)
            {
                LoadAssetBundle.LoadPrefab(TagAssetBundle.Tag_Prefab.TAG_PREFAB_ANGRYBIRD, "PanelRichestMan",
                    (history =>
                    {
                        history.transform.SetParent(parentFeatures);
                        history.transform.localScale = Vector3.one;
                        history.transform.localPosition = Vector3.zero;
                        history.name = "PanelRichestMan";
                        history.GetComponent<RichestManViewScript>().OpenRichestMan("SLOT3");
                    }), null);
            }
            else
            {
                parentFeatures.Find("PanelRichestMan").gameObject.SetActive(true);
                parentFeatures.Find("PanelRichestMan").GetComponent<RichestManViewScript>().OpenRichestMan("SLOT3");
            }
        }

        #endregion

        #region GUI_HANDLE

        /// <summary>
        /// Opening scales all four blind buttons to full size over 0.3 s with an overshoot ease.
        /// Closing shrinks them to zero over 0.15 s.
        /// </summary>
        private void ShowListBlind(bool isShow) {
            for (int i = 0; i < 4; i++) {
                Blinds[i].transform.DOScale(isShow ? Vector3.one : Vector3.zero, isShow ? 0.3f : 0.15f)
                    .SetEase(isShow ? Ease.OutBack : Ease.InBack);
            }
        }


        #endregion

        #region DUMMY_DATA

        /// <summary>
        /// Integer division scales every amount with the blind: BLIND 1000 gives k = 10, so the
        /// first entry's total becomes 3400. A blind below 100 gives k = 0 and every amount 0.
        /// </summary>
        private void DummyData() {
            int k = SlotData.BLIND / 100;
            SlotData.dataTrials = new[] {
                new DataTrial(0, 340 * k,
                    new long[] { 100 * k, 100 * k, 35 * k, 35 * k, 35 * k, 35 * k },
                    new byte[] { 4, 6, 8, 9, 17, 18 },
                    new byte[][] { new byte[] { 6, 3, 5 }, new byte[] { 5, 2, 3 }, new byte[] { 2, 3, 6 } },
                    new byte[][] { new byte[] { 0, 0, 3 }, new byte[] { 5, 0, 0 } }),
                new DataTrial(1, 1075 * k,
                    new long[] { 175 * k, 500 * k, 50 * k, 175 * k, 175 * k },
                    new byte[] { 13, 17, 18, 22, 25 },
                    new byte[][] { new byte[] { 5, 6, 3 }, new byte[] { 5, 3, 6 }, new byte[] { 6, 2, 4 } },
                    new byte[][] { new byte[] { 0, 5, 0 }, new byte[] { 3, 0, 3 } }),
                new DataTrial(1, 1225 * k,
                    new long[] { 500 * k, 175 * k, 500 * k, 50 * k },
                    new byte[] { 5, 21, 23, 25 },
                    new byte[][] { new byte[] { 2, 5, 6 }, new byte[] { 3, 2, 4 }, new byte[] { 4, 2, 3 } },
                    new byte[][] { new byte[] { 0, 5, 0 }, new byte[] { 3, 0, 3 } }),
                new DataTrial(1, 1725 * k,
                    new long[] { 500 * k, 500 * k, 175 * k, 500 * k, 50 * k },
                    new byte[] { 7, 8, 22, 26, 27 },
                    new byte[][] { new byte[] { 2, 5, 6 }, new byte[] { 5, 3, 6 }, new byte[] { 6, 2, 4 } },
                    new byte[][] { new byte[] { 0, 5, 0 }, new byte[] { 3, 0, 3 } }),
                new DataTrial(2, 6500 * k,
                    new long[] { 875 * k, 250 * k, 2500 * k, 875 * k, 250 * k, 875 * k, 875 * k },
                    new byte[] { 12, 13, 14, 15, 16, 21, 24 },
                    new byte[][] { new byte[] { 5, 6, 3 }, new byte[] { 3, 6, 4 }, new byte[] { 4, 2, 3 } },
                    new byte[][] { new byte[] { 0, 5, 0 }, new byte[] { 0, 5, 0 } }),
                new DataTrial(2, 17000 * k,
                    new long[] { 5000 * k, 5000 * k, 1750 * k, 1750 * k, 1750 * k, 1750 * k },
                    new byte[] { 14, 15, 16, 17, 25, 26 },
                    new byte[][] { new byte[] { 5, 6, 3 }, new byte[] { 5, 2, 3 }, new byte[] { 3, 6, 2 } },
                    new byte[][] { new byte[] { 0, 10, 0 }, new byte[] { 0, 5, 0 } }),
                new DataTrial(1, 1410 * k,
                    new long[] { 300 * k, 300 * k, 300 * k, 300 * k, 105 * k, 105 * k },
                    new byte[] { 5, 6, 23, 24, 25, 26 },
                    new byte[][] { new byte[] { 2, 5, 6 }, new byte[] { 5, 2, 3 }, new byte[] { 3, 6, 2 } },
                    new byte[][] { new byte[] { 0, 3, 0 }, new byte[] { 0, 0, 3 } }),
                new DataTrial(3, 500000 * k,
                    new long[] { 50000 * k },
                    new byte[] { 14 },
                    new byte[][] { new byte[] { 5, 1, 4 }, new byte[] { 2, 1, 5 }, new byte[] { 6, 1, 4 } },
                    new byte[][] { new byte[] { 0, 10, 0 }, new byte[] { 0, 10, 5 } }),
                new DataTrial(3, 535000 * k,
                    new long[] { 3500 * k, 53500 * k },
                    new byte[] { 2, 16 },
                    new byte[][] { new byte[] { 3, 1, 2 }, new byte[] { 3, 5, 1 }, new byte[] { 1, 3, 5 } },
                    new byte[][] { new byte[] { 0, 10, 0 }, new byte[] { 5, 10, 0 } }),
            };
            // The integer form of Random.Range excludes its upper bound, so pick is 0..8 and can
            // select any of the nine entries.
            int pick = Random.Range(0, 9);
            // Only five parameters are passed. ShowResultGame reads param[5] only in normal mode,
            // and DummyData runs only in trial mode.
            ShowResultGame(new object[] { SlotData.dataTrials[pick].totalmoney, SlotData.dataTrials[pick].result3x3, SlotData.dataTrials[pick].winLine,
                SlotData.dataTrials[pick].wintype, SlotData.dataTrials[pick].result2x3,  });
        }

        #endregion

        #region DATA_HANDLE

        /// <summary>
        /// Resets the cash label to the real CASH, undoing the preview deduction RollCell
        /// displayed. param[0] holds the message text.
        /// </summary>
        private void ShowErrorRollCell(object[] param) {
            txtCurMoney.text = MoneyHelper.FormatNumberAbsolute(AppConfig.ClientConfig.UserInfo.CASH);
            DialogExViewScript.Instance.ShowDialog((string)param[0], null, "popup_tittle_thongbao", "popup_ok_dongy", true, DialogExViewScript.depth.nomarl, -1f);
        }

        /// <summary>
        /// Expects param[0] as a long total, [1] as the 3x3 grid (three columns of three), [2] as
        /// the win lines, [3] as a byte win type, [4] as the 2x3 grid (two columns of three), and
        /// [5] as the new cash, read only in normal mode. The watchdog is stopped first because the
        /// reply has arrived. StopRollCell and HighLightResult then run side by side, and
        /// HighLightResult's own delay makes its effects follow the reel stops.
        /// </summary>
        private void ShowResultGame(object[] param) {
            if (coroutineResetGame != null)
                StopCoroutine(coroutineResetGame);
            // Unboxing needs the exact boxed type. For example, a boxed int cast to long throws
            // InvalidCastException.
            long totalmoney = (long)param[0];
            byte[][] result = (byte[][])param[1];
            GameProtocol.SLT.WinLine[] winlines = (GameProtocol.SLT.WinLine[])param[2];
            byte wintype = (byte)param[3];
            byte[][] result2x3 = (byte[][])param[4];

            if (SlotData.state_game == SlotData.STATE_GAME.NORMAL)
                AppConfig.ClientConfig.UserInfo.CASH = (long)param[5];
            HasResponse = true;
            StartCoroutine(StopRollCell(result, result2x3));
            if (coroutineEffectTotal != null)
                StopCoroutine(coroutineEffectTotal);
            coroutineEffectTotal = StartCoroutine(HighLightResult(winlines, totalmoney, wintype));
        }

        /// <summary>
        /// param[0] is the jackpot value and param[1] a message. The x4Jackpot node is shown only
        /// when the message is non-empty. After the count animation starts, START_VALUE is set to
        /// the new value so the next update counts up from it.
        /// </summary>
        private void ShowJackPot(object[] param) {
            long jackpotnormal = (long)param[0];
            string msgJackpot = (string)param[1];
            tranX4Jackpot.gameObject.SetActive(!string.IsNullOrEmpty(msgJackpot));
            txtJackpot.END_VALUE = jackpotnormal;
            txtJackpot.DURATION = 2;
            txtJackpot.Effect();
            txtJackpot.START_VALUE = jackpotnormal;
        }

        /// <summary>
        /// Ignores its parameters and redraws the label from UserInfo.CASH.
        /// </summary>
        private void UpdateCashChange(object[] param) {
            txtCurMoney.text = MoneyHelper.FormatNumberAbsolute(AppConfig.ClientConfig.UserInfo.CASH);
        }

        #endregion

        #region COROUTINE

        /// <summary>
        /// The running poller is stopped first so at most one polling loop runs.
        /// </summary>
        private void RequestJackpot() {
            if (coroutineRequestJackpot != null)
                StopCoroutine(coroutineRequestJackpot);
            coroutineRequestJackpot = StartCoroutine(IERequestJackpot());
        }

        /// <summary>
        /// Sends a jackpot request every 3 seconds while IsRollCell is true. After a spin starts,
        /// the loop exits at its next check and stays stopped until RequestJackpot is called again.
        /// </summary>
        private IEnumerator IERequestJackpot() {
            while (IsRollCell) {
                Controller.OnHandleUIEvent("RequestJackpot");
                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(3));
            }
        }

        /// <summary>
        /// Hides the old result and starts the 3x3 columns left to right, 0.1 s apart, about 0.3 s
        /// in total.
        /// </summary>
        private IEnumerator IERollCell() {
            AppConfig.ClientConfig.Sound.PlayLoopSound(AppConfig.ClientConfig.Sound.SoundId.Slot_ItemMoving);
            for (int i = 0; i < 3; i++) {
                _columnResult3x3[i].HideResult();
                _columnSpin3x3[i].ShowAnimationSpin();
                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
            }
        }

        /// <summary>
        /// ShowResultGame sets HasResponse before starting this coroutine, so the wait normally
        /// passes at once. Timing with normal delays: 0.75 s wait, 3x3 stops end at 1.05 s, 2x3
        /// spin-up ends at 1.25 s, another 0.75 s wait, and the 2x3 stops end at 2.2 s. With
        /// speed-up the whole sequence takes 1.4 s.
        /// </summary>
        private IEnumerator StopRollCell(byte[][] result, byte[][] result2x3) {
            while (!HasResponse) {
                yield return null;
            }

            float timedelay = SlotData.isSpeedUp? TIME_DELAY_SPEEDUP: TIME_DELAY_NORMAL;
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(timedelay));

            // Results are assigned to all columns before any stop animation, so each column shows
            // its final symbols as it stops.
            for (int i = 0; i < 3; i++) {
                _columnResult3x3[i].ShowResultColumn(result[i][0], result[i][1], result[i][2]);
            }

            for (int i = 0; i < 3; i++) {
                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
                _columnSpin3x3[i].ShowAnimationStopSpin();
                _columnResult3x3[i].ShowAnimationResult();
            }

            AppConfig.ClientConfig.Sound.StopSound(AppConfig.ClientConfig.Sound.SoundId.Slot_ItemMoving);
            AppConfig.ClientConfig.Sound.PlaySound(AppConfig.ClientConfig.Sound.SoundId.Slot_ItemMoved);

            // The 2x3 grid starts spinning only after every 3x3 column has stopped.
            for (int i = 0; i < 2; i++) {
                _columnResult2x3[i].HideResult();
                _columnSpin2x3[i].ShowAnimationSpin();
                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
            }

            for (int i = 0; i < 2; i++)
            {
                _columnResult2x3[i].ShowResultColumn(result2x3[i][0], result2x3[i][1], result2x3[i][2]);
            }

            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(timedelay));

            for (int i = 0; i < 2; i++) {
                _columnSpin2x3[i].ShowAnimationStopSpin();
                _columnResult2x3[i].ShowAnimationResult();
                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
            }


            // Clears the response flag once both grids have stopped, ready for the next spin.
            HasResponse = false;
        }

        /// <summary>
        /// Plays the total effect, then sets IsRollCell true and, if auto is off, re-enables the
        /// buttons. After a short wait it aborts if state_slot has left RESULT, for example because
        /// a new spin or a mode switch happened. With auto off it cycles the lines one by one and
        /// restarts polling; for win type 3 it then repeats the total effect every 3 s while the
        /// state stays DETAIL. With auto on, win type 3 switches auto off and loops the effect,
        /// while any other type chains the next RollCell.
        /// </summary>
        private IEnumerator HighLightResult(GameProtocol.SLT.WinLine[] winlines, long totalmoney, byte wintype) {
            float timedelay = SlotData.isSpeedUp? TIME_DELAY_RESULT_SPEEDUP : TIME_DELAY_RESULT_NORMAL;
            // Normally 3 - 0.9 = 2.1 s, which is after the 3x3 reels have stopped at 1.05 s.
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(timedelay - 0.9f));
            SlotData.state_slot = SlotData.STATE_SLOT.RESULT;
            yield return StartCoroutine(IEShowEffectTotal(winlines, totalmoney, wintype));
            IsRollCell = true;
            if (SlotData.state_auto == SlotData.SATE_AUTO.NONE) {
                EnableButtons(true);
                UIUtils.Enable(btnSpeedUp);
                UIUtils.Enable(btnAuto);
            }

            float timedelayNext = SlotData.isSpeedUp ? TIME_DELAY_SPEEDUP : TIME_DELAY_NORMAL;
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(timedelayNext));
            if (SlotData.state_slot != SlotData.STATE_SLOT.RESULT) {
                yield break;
            }

            // Recomputed from the mode as it stands now, after the first total effect.
            isShowUpdateMoney = (SlotData.state_game == SlotData.STATE_GAME.NORMAL);

            if (SlotData.state_auto == SlotData.SATE_AUTO.NONE) {
                SlotData.state_slot = SlotData.STATE_SLOT.DETAIL;
                yield return StartCoroutine(IEShowDetailWinLine(winlines));
                RequestJackpot();


                if (wintype == 3) {
                    isLoopEffect = true;
                    while (SlotData.state_slot == SlotData.STATE_SLOT.DETAIL && isLoopEffect) {
                        yield return StartCoroutine(IEShowEffectTotal(winlines, totalmoney, wintype));
                        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(3));
                    }
                }

                else
                    isLoopEffect = false;
            }
            else {
                // BtnClickAuto flips state_auto from AUTO to NONE here. Because state_slot is
                // RESULT rather than SPIN, it also re-enables the buttons. Speed-up is then
                // cleared and its icon reset.
                if (wintype == 3) {
                    isLoopEffect = true;
                    BtnClickAuto();
                    UIUtils.Enable(btnAuto);
                    UIUtils.Enable(btnSpeedUp);
                    SlotData.isSpeedUp = false;
                    btnSpeedUp.GetComponent<Image>().sprite = _atlasSlotAngryBird.sprSpeedUp;
                    while (SlotData.state_slot == SlotData.STATE_SLOT.RESULT && isLoopEffect) {
                        yield return StartCoroutine(IEShowEffectTotal(winlines, totalmoney, wintype));
                        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(3));
                    }
                    RequestJackpot();
                }
                else {
                    isLoopEffect = false;
                    RollCell();
                }
                
            }
            yield return null;
        }

        private IEnumerator IERunEffectTotal(GameProtocol.SLT.WinLine[] winlines, long totalmoney, byte wintype)
        {
            yield return null;
        }

        /// <summary>
        /// A total of zero or less only updates the labels and returns, with no line or win effect.
        /// Otherwise every win line is drawn at once with no wait between lines. The effect depends
        /// on win type: 0 shows the normal win, 1 and 2 add a 1.5 s pause, 3 adds a 2.5 s pause,
        /// and any other value shows no effect. Finally the win label is set, the cash may animate,
        /// and a last pause follows.
        /// </summary>
        private IEnumerator IEShowEffectTotal(GameProtocol.SLT.WinLine[] winlines, long totalmoney, byte wintype)
        {
            System.Collections.IEnumerator iewinline = winlines.GetEnumerator();
            _highLightEffect.HideAllLine();
            if (totalmoney <= 0) {
                txtWinMoney.text = MoneyHelper.FormatNumberAbsolute(totalmoney);
                txtCurMoney.text = MoneyHelper.FormatNumberAbsolute(AppConfig.ClientConfig.UserInfo.CASH);
                yield break;
            }

            AppConfig.ClientConfig.Sound.PlaySound(AppConfig.ClientConfig.Sound.SoundId.Slot33_win_lines);
            while (iewinline.MoveNext()) {
                if (SlotData.state_slot == SlotData.STATE_SLOT.SPIN) {
                    _highLightEffect.HideAllLine();
                    yield break;
                }
                GameProtocol.SLT.WinLine  winline = (GameProtocol.SLT.WinLine)iewinline.Current;
                // ShowOneLine takes winline.Index - 1, while SlotData.Lines is indexed by
                // winline.Index itself.
                _highLightEffect.ShowOneLine(winline.Index - 1);
                for (int index = 0; index < 3; index++) {
                    // SlotData.Lines[winline.Index] holds one value per column, and each value is
                    // passed to that column's ShowAnimItemWin.
                    int value = SlotData.Lines[winline.Index][index];
                    _columnResult3x3[index].ShowAnimItemWin(value);
                }
            }

            yield return
                StartCoroutine(CoroutineUtil.WaitForRealSeconds(SlotData.isSpeedUp ? 0.5f : 1f));

            // A spin started during the pause aborts the coroutine before any win effect or money
            // update.
            if (SlotData.state_slot == SlotData.STATE_SLOT.SPIN) {
                _highLightEffect.HideAllLine();
                _highLightEffect.ShowEffectIDLE();
                yield break;
            }

            switch (wintype) {
                case 0:
                    _highLightEffect.UpdateMoneyWinNomarl(totalmoney);
                    _highLightEffect.ShowEffectWinNomarl();
                    break;
                case 1:
                    AppConfig.ClientConfig.Sound.PlaySound(AppConfig.ClientConfig.Sound.SoundId.Slot33_win_mega);
                    _highLightEffect.UpdateMoneyBigWin(totalmoney);
                    _highLightEffect.ShowEffectBigWin();
                    yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1.5f));
                    break;
                case 2:
                    AppConfig.ClientConfig.Sound.PlaySound(AppConfig.ClientConfig.Sound.SoundId.Slot33_win_mega);
                    _highLightEffect.UpdateMoneyMegawin(totalmoney);
                    _highLightEffect.ShowEffectMegaWin();
                    yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1.5f));
                    break;
                case 3:
                    AppConfig.ClientConfig.Sound.PlaySound(AppConfig.ClientConfig.Sound.SoundId.Slot33_win_jackpot);
                    _highLightEffect.UpdateMoneyNoHu(totalmoney);
                    _highLightEffect.ShowEffectNoHu();
                    yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(2.5f));
                    break;
            }

            txtWinMoney.text = MoneyHelper.FormatNumberAbsolute(totalmoney);
            if (SlotData.state_game == SlotData.STATE_GAME.NORMAL && isShowUpdateMoney) {
                StartCoroutine(IEUpdateMoney(totalmoney));
            }

            yield return
                StartCoroutine(CoroutineUtil.WaitForRealSeconds(SlotData.isSpeedUp ? 0.5f : 1.5f));
        }

        /// <summary>
        /// UserInfo.CASH was already replaced by ShowResultGame in normal mode, so after the 0.15 s
        /// pause the label shows the post-win balance.
        /// </summary>
        private IEnumerator IEUpdateMoney(long totalmoney) {
            txtMoneySub.text = string.Format("+{0}", MoneyHelper.FormatNumberAbsolute(totalmoney));
            _animText.Play("AnimTextResultWin", 0, 0);
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.15f));
            txtCurMoney.text = MoneyHelper.FormatNumberAbsolute(AppConfig.ClientConfig.UserInfo.CASH);
        }

        /// <summary>
        /// Shows one win line at a time, 2 s each, so three lines take about 6 s. An empty array
        /// skips the loop and only clears the display. The cycle stops when a spin starts
        /// (IsRollCell false) or state_slot leaves DETAIL.
        /// </summary>
        private IEnumerator IEShowDetailWinLine(GameProtocol.SLT.WinLine[] winlines) {
            System.Collections.IEnumerator iewinline = winlines.GetEnumerator();
            while (iewinline.MoveNext()) {
                if (!IsRollCell) {
                    yield break;
                }
                StopAnimItemWin();
                _highLightEffect.HideAllLine();
                // State is checked again after this brief pause, so a spin or mode switch that
                // happens during it stops the cycle before another line is drawn.
                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.01f));
                if (SlotData.state_slot != SlotData.STATE_SLOT.DETAIL) {
                    yield break;
                }
                GameProtocol.SLT.WinLine winLine = (GameProtocol.SLT.WinLine)iewinline.Current;
                _highLightEffect.UpdateMoneyWinNomarl(winLine.WinCash);
                for (int index = 0; index < 3; index++) {
                    int value = SlotData.Lines[winLine.Index][index];
                    _columnResult3x3[index].ShowAnimItemWin(value);
                }
                _highLightEffect.ShowOneLine(winLine.Index - 1);
                AppConfig.ClientConfig.Sound.PlaySound(AppConfig.ClientConfig.Sound.SoundId.Slot33_line_win);
                _highLightEffect.UpdateMoneyWinNomarl(winLine.WinCash);
                _highLightEffect.ShowEffectWinNomarl();
                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(2f));
            }
            _highLightEffect.HideAllLine();
            StopAnimItemWin();
            yield return null;
        }

        #endregion

        #region STOP_GAME

        /// <summary>
        /// Replaces any earlier watchdog so only the current spin is timed.
        /// </summary>
        private void ResetGame() {
            if (coroutineResetGame != null)
                StopCoroutine(coroutineResetGame);
            coroutineResetGame = StartCoroutine(ResetGameWhenNotResponse());
        }

        /// <summary>
        /// Waits 7 seconds. If no result has arrived by then, it stops the game and shows a
        /// notification.
        /// </summary>
        private IEnumerator ResetGameWhenNotResponse() {
            if (!HasResponse) {
                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(7));
                if (!HasResponse) {
                    StopGame();
                    DialogExViewScript.Instance.ShowNotification("Kết nối không ổn định, Vui lòng kiểm tra lại mạng!");
                }
            }
            yield return null;
        }

        private void ShowAnimItemWin() {
            for (int index = 0; index < 3; index++) {
                _columnResult3x3[index].ShowAnimItemWin(index);
            }
        }

        /// <summary>
        /// Clears the win animation on each 3x3 result column.
        /// </summary>
        private void StopAnimItemWin() {
            for (int index = 0; index < 3; index++) {
                _columnResult3x3[index].StopAnimItemWin();
            }
        }

        /// <summary>
        /// StopAllCoroutines ends every coroutine on this screen, including jackpot polling, which
        /// is not restarted here. The reels are forced into the stopped pose, and the flags, auto,
        /// speed-up, their icons and the buttons are all returned to idle.
        /// </summary>
        private void StopGame() {
            StopAllCoroutines();
            if (coroutineEffectTotal != null)
                StopCoroutine(coroutineEffectTotal);
            _highLightEffect.HideAllLine();
            StopAnimItemWin();
            for (int index = 0; index < 3; index++) {
                _columnSpin3x3[index].ShowAnimationStopSpin();
                _columnResult3x3[index].ShowAnimationResult();
            }

            for (int index = 0; index < 2; index++) {
                _columnSpin2x3[index].ShowAnimationStopSpin();
                _columnResult2x3[index].ShowAnimationResult();
            }

            txtWinMoney.text = string.Empty;
            SlotData.state_slot = SlotData.STATE_SLOT.NONE;
            IsRollCell = true;
            HasResponse = false;
            SlotData.isSpeedUp = false;
            SlotData.state_auto = SlotData.SATE_AUTO.NONE;
            EnableButtons(true);
            UIUtils.Enable(btnSpeedUp);
            btnSpeedUp.GetComponent<Image>().sprite = _atlasSlotAngryBird.sprSpeedUp;
            UIUtils.Enable(btnAuto);
            btnAuto.GetComponent<Image>().sprite = _atlasSlotAngryBird.sprAuto;
        }

        #endregion

        #region HANDLE_EVENT

        /// <summary>
        /// Passes the arguments to the atlas component cached in Init, in the order the atlas
        /// expects: index first, then the image.
        /// </summary>
        public void GetSprite(Image img, int index) {
            _atlasSlotAngryBird.GetSprite(index, img);
        }

        /// <summary>
        /// Same forwarding as GetSprite, but for sprites of the 2x3 grid.
        /// </summary>
        public void GetSprite2x3(Image img, int index) {
            _atlasSlotAngryBird.GetSprite2X3(index, img);
        }

        /// <summary>
        /// Any parameters are ignored.
        /// </summary>
        private void ShowHome(object[] param) {
            GoToHome();
        }

        /// <summary>
        /// param[0] is the notification text.
        /// </summary>
        private void ShowNoti(object[] param) {
            DialogExViewScript.Instance.ShowNotification((string)param[0]);
        }

        /// <summary>
        /// Confirming the dialog clears the stored user info before returning home.
        /// </summary>
        private void OnLoginOnOtherDeviceATH0(params object[] param) {
            DialogExViewScript.Instance.ShowDialog((string)param[0], () => {
                AppConfig.ClientConfig.UserInfo.ClearUserInfo();
                GoToHome();
            }, "popup_tittle_thongbao", "popup_ok_dongy", true, DialogExViewScript.depth.nomarl, -1f);
        }

        /// <summary>
        /// Stops any spin, hides the loading indicator and asks the controller to start the network
        /// again.
        /// </summary>
        protected override void OpenRetryPopup(params object[] parameters) {
            base.OpenRetryPopup(parameters);
            this.StopGame();
            DialogExViewScript.Instance.ShowLoading(false);
            Controller.OnHandleUIEvent("StartNetWork");
        }

        /// <summary>
        /// Stops any spin in progress and hides the loading indicator.
        /// </summary>
        protected override void HideLoadingProgress(params object[] parameters) {
            base.HideLoadingProgress(parameters);
            this.StopGame();
            DialogExViewScript.Instance.ShowLoading(false);
        }

        /// <summary>
        /// Shows the loading indicator after the base handling.
        /// </summary>
        protected override void OpenLoadingProgress(params object[] parameters) {
            base.OpenLoadingProgress(parameters);
            DialogExViewScript.Instance.ShowLoading(true);
        }

        /// <summary>
        /// A reconnect stops any spin and keeps the loading indicator up until HideReconnecting
        /// runs.
        /// </summary>
        protected override void OpenReconnecting(params object[] parameters) {
            base.OpenReconnecting(parameters);
            this.StopGame();
            DialogExViewScript.Instance.ShowLoading(true);
        }

        /// <summary>
        /// Hides the loading indicator once reconnecting ends.
        /// </summary>
        protected override void HideReconnecting(params object[] parameters) {
            base.HideReconnecting(parameters);
            DialogExViewScript.Instance.ShowLoading(false);
        }

        /// <summary>
        /// Clears the static Instance so it no longer refers to this destroyed screen.
        /// </summary>
        protected override void DestroyGameScript() {
            base.DestroyGameScript();
            Instance = null;
            Destroy(Instance);
        }

        #endregion
    }
}
