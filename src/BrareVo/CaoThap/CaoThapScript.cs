/*
 * Drives the client view of a higher-or-lower card mini game: it picks a stake, starts a round,
 * lets the player guess higher, lower or take the AnNon action, and animates each result card.
 * Button handlers send string-named requests through the controller ("Request_HOL0",
 * "Request_HOL1", "Request_HOL2", "Request_UpdateJackpotSLT0"), and the registered Response_* and
 * Push_HOL5 handlers rebuild the board from each reply. HOL1 and HOL2 replies are stored in
 * curResponse and go through ProcessData, which uses _StartSpin to reveal the card before
 * unlocking the matching buttons. Every error reply, ended round or hidden panel falls back to
 * ResetGame. While the panel is shown, isShow keeps a coroutine polling the jackpot every three
 * seconds.
 */
using GameProtocol.HOL;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CoreBase;
using BrareVo.Home.ChargingBox;
using BrareVo.Pokemon;
using BrareVo.Home.View;
using Broadcast;
using Base.Utils;
using View.DialogEx;

namespace BrareVo.CaoThap
{
    /// <summary>
    /// View script for the game panel; CreateController wires it to a CaoThapController, and all
    /// server traffic goes through that controller's OnHandleUIEvent and the update events
    /// registered in Awake and Start.
    /// </summary>
    public class CaoThapScript : ViewScript
    {

        /// <summary>
        /// True only while the in-game panel is enabled; it keeps _UpdateJackpot looping and
        /// decides whether Push_HOL5 plays the win effect.
        /// </summary>
        private bool isShow = false;
        /// <summary>
        /// Set only by the first instance to run Awake, and cleared in DestroyGameScript.
        /// </summary>
        public static CaoThapScript Instance;

        [SerializeField] CaoThapInGame inGame;

        [Header("Button")]
        [SerializeField] Button btnClose;
        [SerializeField] Button btnHistory;
        [SerializeField] Button btnVinhDanh;
        [SerializeField] Button btnGuide;
        [SerializeField] Button btnPlay;
        [SerializeField] Button btnHight;
        [SerializeField] Button btnLow;
        [SerializeField] Button btnAnNon;
        [SerializeField] Transform tfButtonPayBets;

        [Header("Images")]
        [SerializeField] Image imgCurCard;
        [SerializeField] CaoThapCard card;
        [SerializeField] Transform tfCardAces;
        [SerializeField] Transform tfHistories;
        [SerializeField] Image imgWinEffect;

        [Header("Texts")]
        [SerializeField] Text textCurCash;
        [SerializeField] Text textHighCash;
        [SerializeField] Text textLowCash;
        [SerializeField] Text textTimeLeft;
        [SerializeField] Text textJackpot;
        [SerializeField] Text textWinEffect;

        [Header("Popups")]
        [SerializeField] CaoThapPopupGuideScript popupGuide;
        [SerializeField] CaoThapPopupHistoryScript popupHistory;
        [SerializeField] CaoThapPopupVinhDanhScript popupVinhDanh;
        [SerializeField] PokemonBigWin jackpotEffect;
        [SerializeField] TrenDuoiToast toast;

        [Header("Sprites")]
        [SerializeField] Sprite[] sprCards;
        [SerializeField] Sprite sprCardBack;
        [SerializeField] Sprite sprBtnBetNormal;
        [SerializeField] Sprite sprBtnBetSelected;
        [SerializeField] Sprite sprCardSuitCo;
        [SerializeField] Sprite sprCardSuitRo;
        [SerializeField] Sprite sprCardSuitTep;
        [SerializeField] Sprite sprCardSuitBich;

        /// <summary>
        /// Handle of the running round timer, so each new timer can stop the previous one first.
        /// </summary>
        Coroutine coroutineTimeLeft;
        bool betInited = false;
        /// <summary>
        /// Index into bets of the selected stake; it is chosen from the player's cash when the
        /// panel opens and changed by the stake buttons.
        /// </summary>
        int betIdx = 0;
        /// <summary>
        /// Stake values from the game config, or a single 100 if the config has no "CAO_THAP"
        /// entry.
        /// </summary>
        long[] bets = new long[] { };
        /// <summary>
        /// Holds the latest HOL1 or HOL2 reply so ProcessData can branch on its runtime type.
        /// </summary>
        object curResponse;
        Coroutine coroutineUpdateJackpot;

        /// <summary>
        /// First child of tfHistories. It is kept inactive and cloned for each history row, so
        /// UpdateHistory can tell rows from the template by their active state.
        /// </summary>
        GameObject hisTemplate;

        protected override Interface.IController CreateController()
        {
            return new CaoThapController(this);
        }

        /// <summary>
        /// Sets up the enable and disable hooks of the in-game panel and the controller-started and
        /// close-popup listeners. This runs before Start, so these hooks are in place before the
        /// response handlers are registered.
        /// </summary>
        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();

            if (Instance == null)
            {
                Instance = this;
            }

            // Assumes tfHistories has at least one child in the scene to serve as the row
            // template.
            hisTemplate = tfHistories.GetChild(0).gameObject;
            hisTemplate.SetActive(false);

            // Runs each time the panel is activated. It plays the open animation from scale 1.5
            // and alpha 0 to scale 1.2 and alpha 1 over 0.3 s, locks the board, asks the server
            // for the saved state, picks a default stake and starts jackpot polling.
            inGame.onEnableListener = () =>
            {
                this.isShow = true;
                // DIALOG EFFECT
                inGame.transform.localScale = new Vector3(1.5f, 1.5f, 0);
                inGame.GetComponent<CanvasGroup>().alpha = 0f;
                inGame.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
                inGame.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f);

                toast.gameObject.SetActive(false);
                card.ResetUI();
                btnClose.interactable = true;

                // The board stays locked until Response_HOL0 says whether a round is already in
                // progress.
                if (Controller != null)
                {
                    DisableAllButton();
                    Controller.OnHandleUIEvent("Request_HOL0");
                }

                if (Home.ButtonMiniGameScript.DicGameConfig != null && Home.ButtonMiniGameScript.DicGameConfig.ContainsKey("CAO_THAP"))
                {
                    this.bets = Home.ButtonMiniGameScript.DicGameConfig["CAO_THAP"].Blinds;
                }
                else
                {
                    this.bets = new long[] { 100 }; //dummy data
                }


                // Picks the default stake from cash. For example, 800,000 gives index 2 and 50,000
                // gives index 0; the step after this keeps the index inside the stake list.
                if (AppConfig.ClientConfig.UserInfo.CASH > 2000000)
                {
                    this.betIdx = 3;
                }
                else if (AppConfig.ClientConfig.UserInfo.CASH > 500000)
                {
                    this.betIdx = 2;
                }
                else if (AppConfig.ClientConfig.UserInfo.CASH > 100000)
                {
                    this.betIdx = 1;
                }
                else
                {
                    this.betIdx = 0;
                }

                // Clamps to the last stake. With only two stakes, index 3 becomes 1. With an empty
                // list the result is -1, which InitBtnBets then resets to 0.
                if (this.betIdx >= this.bets.Length)
                {
                    this.betIdx = this.bets.Length - 1;
                }

                InitBtnBets();

                // Stops any previous poller before starting a new one, so reopening the panel
                // never leaves two loops sending jackpot requests.
                if (coroutineUpdateJackpot != null)
                {
                    StopCoroutine(coroutineUpdateJackpot);
                }
                coroutineUpdateJackpot = StartCoroutine(_UpdateJackpot());
            };

            // Runs when the panel is deactivated, including after the close animation of
            // Show(false). Clearing isShow ends the jackpot loop on its next check.
            inGame.onDisableListener = () =>
            {
                this.isShow = false;
                toast.gameObject.SetActive(false);
                ResetGame();
            };

            // When the controller reports it has started, polling is restarted. If the panel is
            // hidden at that moment, isShow is false and the new coroutine ends at once.
            RegisterUpdateEvent(Response_ControllerStarted);
            EventManager.Instance.SubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, OtherUserLogined);
        }

        /// <summary>
        /// Hooks up the buttons and registers the handlers for the state, start, guess and jackpot
        /// replies and for the HOL5 push.
        /// </summary>
        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            Init();

            RegisterUpdateEvent(Response_HOL0);
            RegisterUpdateEvent(Response_HOL1);
            RegisterUpdateEvent(Response_HOL2);
            RegisterUpdateEvent(Response_UpdateJackpotSLT0);
            RegisterUpdateEvent(Push_HOL5);
        }

        /// <summary>
        /// Clears the static instance and removes the close-popup subscription added in Awake.
        /// </summary>
        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
            Instance = null;
            EventManager.Instance.UnSubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, OtherUserLogined);
        }

        #region FUNCTION
        void Init()
        {
            AddButtonListener();
        }
        /// <summary>
        /// Sets up one stake button per entry in bets. Children beyond the list are hidden, and
        /// entries beyond the child count get no button.
        /// </summary>
        void InitBtnBets()
        {
            betInited = true;

            // Falls back to the first stake when the index is outside the list. Only this reset
            // protects later bets[betIdx] reads when the index would be -1.
            if (betIdx >= bets.Length || betIdx < 0)
            {
                betIdx = 0;
            }

            for (int i = 0; i < tfButtonPayBets.childCount; i++)
            {
                var tf = tfButtonPayBets.GetChild(i);
                if (i < bets.Length)
                {
                    tf.gameObject.SetActive(true);
                    if (i == betIdx)
                    {
                        tf.GetComponent<Image>().sprite = sprBtnBetSelected;
                    }
                    else
                    {
                        tf.GetComponent<Image>().sprite = sprBtnBetNormal;
                    }
                    tf.Find("Text").GetComponent<Text>().text = Utils.abbreviateNumber(bets[i], 2);
                    // Copies the loop variable so each button's listener keeps its own index.
                    int _i = i;
                    // This method runs on every panel open, so old listeners are removed to keep
                    // one click from firing several times.
                    tf.GetComponent<Button>().onClick.RemoveAllListeners();
                    tf.GetComponent<Button>().onClick.AddListener(() => { BtnPayBetClicked(_i); });
                }
                else
                {
                    tf.gameObject.SetActive(false);
                }
            }
        }
        private void AddButtonListener()
        {
            if (btnClose)
            {
                btnClose.onClick.AddListener(BtnCloseClicked);
            }
            if (btnVinhDanh)
            {
                btnVinhDanh.onClick.AddListener(BtnVinhDanhClicked);
            }
            if (btnGuide)
            {
                btnGuide.onClick.AddListener(BtnGuideClicked);
            }
            if (btnHistory)
            {
                btnHistory.onClick.AddListener(BtnHistoryClicked);
            }
            if (btnPlay)
            {
                btnPlay.onClick.AddListener(BtnPlayClicked);
            }
            if (btnHight)
            {
                btnHight.onClick.AddListener(BtnHighClicked);
            }
            if (btnLow)
            {
                btnLow.onClick.AddListener(BtnLowClicked);
            }
            if (btnAnNon)
            {
                btnAnNon.onClick.AddListener(BtnAnNonClicked);
            }
        }

        /// <summary>
        /// Selects a stake by index. It highlights only the active stake buttons, shows the stake
        /// amount, and requests the jackpot for that stake.
        /// </summary>
        private void BtnPayBetClicked(int idx)
        {
            this.betIdx = idx;
            for (int i = 0; i < tfButtonPayBets.childCount; i++)
            {
                var tf = tfButtonPayBets.GetChild(i);
                if (tf.gameObject.activeSelf)
                {
                    if (i == idx)
                    {
                        tf.GetComponent<Image>().sprite = sprBtnBetSelected;
                        // Set only when the button at idx is active, so an index without a visible
                        // button changes betIdx but not the label.
                        textCurCash.text = Utils.formatNumber(this.bets[this.betIdx]);
                    }
                    else
                    {
                        tf.GetComponent<Image>().sprite = sprBtnBetNormal;
                    }
                }
            }
            if (Controller != null)
            {
                // The jackpot is requested per stake amount, so switching stakes immediately
                // refreshes the jackpot figure.
                Controller.OnHandleUIEvent("Request_UpdateJackpotSLT0", bets[this.betIdx]);
            }
        }
        private void BtnCloseClicked()
        {
            Show(false);
        }
        private void BtnHistoryClicked()
        {
            popupHistory.Show(true);
        }
        private void BtnVinhDanhClicked()
        {
            popupVinhDanh.Show(true);
        }
        private void BtnGuideClicked()
        {
            popupGuide.Show(true);
        }
        /// <summary>
        /// Starts a round at the selected stake. It refuses when no stakes are loaded, and it
        /// offers the top-up popup when cash is below the stake.
        /// </summary>
        private void BtnPlayClicked()
        {
            if (bets.Length == 0)
            {
                toast.Show("Mức cược không hợp lệ, vui lòng thử lại.");
                return;
            }

            // Checks cash as stored on the client. The reply to Request_HOL1 later replaces that
            // value with the server's CurrentCash.
            if (AppConfig.ClientConfig.UserInfo.CASH < bets[this.betIdx])
            {
                DialogExViewScript.Instance.ShowDialog("Số dư không đủ, vui lòng nạp thêm.", () =>
                {
                    if (ChargingBoxInitializer.Instance)
                    {
                        ChargingBoxInitializer.Instance.ShowPopup(true);
                    }
                });
                return;
            }

            // Locks stake selection, Play and Close until the reply arrives. An error reply
            // unlocks them through ResetGame.
            for (int i = 0; i < this.tfButtonPayBets.childCount; i++)
            {
                this.tfButtonPayBets.GetChild(i).GetComponent<Button>().interactable = false;
            }

            btnPlay.gameObject.SetActive(false);
            btnClose.interactable = false;

            this.Controller.OnHandleUIEvent("Request_HOL1", bets[this.betIdx]);
        }
        /// <summary>
        /// The three guess buttons lock themselves and Close, then send Request_HOL2 with a choice
        /// byte: 2 for higher, 1 for lower, 0 for AnNon. ProcessDataHOL2 unlocks them again.
        /// </summary>
        private void BtnHighClicked()
        {
            btnHight.interactable = false;
            btnLow.interactable = false;
            btnAnNon.interactable = false;
            btnClose.interactable = false;

            Controller.OnHandleUIEvent("Request_HOL2", (byte)2);


        }
        private void BtnLowClicked()
        {
            btnHight.interactable = false;
            btnLow.interactable = false;
            btnAnNon.interactable = false;
            btnClose.interactable = false;

            Controller.OnHandleUIEvent("Request_HOL2", (byte)1);
        }
        private void BtnAnNonClicked()
        {
            btnHight.interactable = false;
            btnLow.interactable = false;
            btnAnNon.interactable = false;
            btnClose.interactable = false;

            Controller.OnHandleUIEvent("Request_HOL2", (byte)0);
        }

        /// <summary>
        /// Opening only activates the panel, and the enable hook plays the entry animation. Closing
        /// fades to alpha 0 and scales to 1.5 over 0.3 s, then deactivates, which triggers the
        /// disable hook and ResetGame.
        /// </summary>
        public void Show(bool show)
        {
            if (show)
            {
                inGame.gameObject.SetActive(true);
            }
            else
            {
                inGame.GetComponent<CanvasGroup>().DOFade(0, 0.3f);
                inGame.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.3f).OnComplete(() =>
                {
                    inGame.gameObject.SetActive(false);
                });
            }
        }
        #endregion

        #region EVENTS
        /// <summary>
        /// Closes the panel when the CLOSE_FEATURE_POPUP topic fires.
        /// </summary>
        private void OtherUserLogined()
        {
            Show(false);
        }
        #endregion

        #region UPDATE UI
        /// <summary>
        /// Restores the board from the server's saved state. An error resets the board; a current
        /// card of 0 means no round is running; otherwise the round resumes with its card, stake,
        /// payouts, history and timer.
        /// </summary>
        void Response_HOL0(params object[] param)
        {
            var response = (HOL0_Response)param[0];

            if (response.ErrorCode != 0)
            {
                toast.Show(response.ErrorMsg);
                ResetGame();
                return;
            }

            // Selects the stake the server reports. If that blind is not in the local list,
            // IndexOf gives -1 and the current selection stays.
            int idx = Array.IndexOf(bets, response.Blind);
            if (idx > -1)
            {
                BtnPayBetClicked(idx);
            }

            if (response.CurrentCard == 0)
            {
                ResetGame();
            }
            else
            {
                imgCurCard.sprite = sprCards[CardToPos(response.CurrentCard)];
                btnPlay.gameObject.SetActive(false);

                for (int i = 0; i < this.tfButtonPayBets.childCount; i++)
                {
                    this.tfButtonPayBets.GetChild(i).GetComponent<Button>().interactable = false;
                }



                // The rank is every digit except the last one, which is the suit. For example, 140
                // gives rank 14, so Higher is disabled, and 21 gives rank 2, so Lower is disabled.
                string sCurrentCard = response.CurrentCard.ToString();
                int point = int.Parse(sCurrentCard.Substring(0, sCurrentCard.Length - 1));
                btnHight.interactable = point < 14;
                btnLow.interactable = point > 2;
                textHighCash.gameObject.SetActive(btnHight.interactable);
                textLowCash.gameObject.SetActive(btnLow.interactable);

                // AnNon is offered only once the history holds more than one card.
                btnAnNon.interactable = response.CardHistories.Length > 1;

                textCurCash.text = Utils.formatNumber(response.CurrentBlind);
            }

            // These run in both branches, so after a reset the payout labels show the server's
            // numbers even though they are hidden.
            textHighCash.text = Utils.formatNumber(response.HighCash);
            textLowCash.text = Utils.formatNumber(response.LowCash);

            textTimeLeft.text = Utils.GetFormattedTime(response.RemainTime, hasHour: false);

            UpdateHistory(response.CardHistories);

            UpdateCardAces(response.JackpotCards);

            // Replaces any running timer. With RemainTime of 0 or less, no timer starts and the
            // label keeps the value set just above.
            if (coroutineTimeLeft != null)
            {
                StopCoroutine(coroutineTimeLeft);
            }
            if (response.RemainTime > 0)
            {
                coroutineTimeLeft = StartCoroutine(_CountDown(new Text[] { textTimeLeft }, response.RemainTime));
            }

        }
        /// <summary>
        /// Reply to starting a round. An error shows the message and resets the board; otherwise
        /// the reply is stored and handled by ProcessDataHOL1.
        /// </summary>
        void Response_HOL1(params object[] param)
        {
            var response = (HOL1_Response)param[0];

            if (response.ErrorCode != 0)
            {
                toast.Show(response.ErrorMsg);
                ResetGame();
                return;
            }

            this.curResponse = response;
            ProcessData();
        }
        /// <summary>
        /// Reply to a guess or AnNon, handled the same way as HOL1 but processed by
        /// ProcessDataHOL2.
        /// </summary>
        void Response_HOL2(params object[] param)
        {
            var response = (HOL2_Response)param[0];

            if (response.ErrorCode != 0)
            {
                toast.Show(response.ErrorMsg);
                ResetGame();
                return;
            }

            this.curResponse = response;
            ProcessData();
        }
        /// <summary>
        /// Server push that ends the round and pays out. It updates cash, the home view and cash
        /// listeners, and shows the win effect only while the panel is visible.
        /// </summary>
        void Push_HOL5(params object[] param)
        {
            var response = (HOL5_Push)param[0];

            // ResetGame hides imgWinEffect, so it has to run before the effect is switched on
            // below.
            ResetGame();

            AppConfig.ClientConfig.UserInfo.CASH = response.CurrentCash;
            if (HomeScript.Instance != null)
            {
                HomeScript.Instance.UpdateUserMoney();
            }
            BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);

            if (isShow)
            {
                imgWinEffect.GetComponent<TrenDuoiAnimateListener>().onEnded = () => { imgWinEffect.gameObject.SetActive(false); };
                imgWinEffect.gameObject.SetActive(true);
                textWinEffect.text = "+" + Utils.formatNumber(response.CurrentBlind);
            }
        }
        /// <summary>
        /// Counts the jackpot label from its current shown value up or down to the new value over
        /// 0.3 s, then writes the exact target so the last tween step cannot leave a rounded value.
        /// </summary>
        void Response_UpdateJackpotSLT0(params object[] param)
        {
            long toCash = (long)(param[0]);
            long fromCash = Utils.StringToLong(textJackpot.text);
            DOTween.To(() => fromCash, x => fromCash = x, toCash, 0.3f)
                .OnUpdate(() =>
                {
                    textJackpot.text = Utils.formatNumber(fromCash);
                })
                .OnComplete(() =>
                {
                    textJackpot.text = Utils.formatNumber(toCash);
                });
        }
        /// <summary>
        /// Restarts jackpot polling after the controller starts; the loop only runs while isShow is
        /// true.
        /// </summary>
        void Response_ControllerStarted(params object[] param)
        {
            if (coroutineUpdateJackpot != null)
            {
                StopCoroutine(coroutineUpdateJackpot);
            }
            coroutineUpdateJackpot = StartCoroutine(_UpdateJackpot());
        }
        /// <summary>
        /// Rebuilds the history strip from card codes, keeping at most the last ten cards. Each row
        /// shows the rank text and a suit sprite.
        /// </summary>
        void UpdateHistory(byte[] history)
        {
            for (int i = 0; i < this.tfHistories.childCount; i++)
            {
                // Only active rows are destroyed, so the inactive template survives. Destroy takes
                // effect at the end of the frame, so child indices do not shift during this loop.
                if (this.tfHistories.GetChild(i).gameObject.activeSelf)
                {
                    Destroy(this.tfHistories.GetChild(i).gameObject);
                }
            }

            // With 13 cards, first is 3, so cards 3 to 12 are shown. With 10 or fewer, all are
            // shown.
            int first = 0;
            if (history.Length > 10)
            {
                first = history.Length - 10;
            }

            for (int i = first; i < history.Length; i++)
            {
                GameObject row = Instantiate(hisTemplate, tfHistories);
                string[] sCards = new[] { string.Empty, "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

                string sHistory = history[i].ToString();
                // The last digit selects the suit sprite: 0 to 3 map to Co, Ro, Tep and Bich. Any
                // other digit leaves the sprite null.
                ushort suit = Convert.ToUInt16(sHistory.Substring(sHistory.Length - 1, 1));
                Sprite sprCardSuit = null;
                switch (suit)
                {
                    case 0: sprCardSuit = sprCardSuitCo; break;
                    case 1: sprCardSuit = sprCardSuitRo; break;
                    case 2: sprCardSuit = sprCardSuitTep; break;
                    case 3: sprCardSuit = sprCardSuitBich; break;
                }

                ushort number = Convert.ToUInt16(sHistory.Substring(0, sHistory.Length - 1));
                // Rank 14 is shown as the ace, at index 1 of sCards; for example, code 140 shows
                // "A".
                if (number == 14) number = 1;

                row.transform.GetChild(0).GetComponent<Text>().text = sCards[number];
                row.transform.GetChild(1).GetComponent<Image>().sprite = sprCardSuit;
                row.SetActive(true);
            }
        }
        /// <summary>
        /// Child i stays visible only when i is at least cardAces. For example, with 3 children and
        /// cardAces 1, child 0 is hidden and children 1 and 2 are shown.
        /// </summary>
        void UpdateCardAces(byte cardAces)
        {
            for (int i = 0; i < this.tfCardAces.childCount; i++)
            {
                this.tfCardAces.GetChild(i).gameObject.SetActive(i >= cardAces);
            }
        }
        #endregion

        #region PROCESS
        /// <summary>
        /// Dispatches on the stored reply's type. Any other type, including null, does nothing.
        /// </summary>
        void ProcessData()
        {

            if (this.curResponse is HOL1_Response)
            {
                ProcessDataHOL1();
            }
            else if (this.curResponse is HOL2_Response)
            {
                ProcessDataHOL2();
            }
        }
        /// <summary>
        /// Handles a started round. It updates cash everywhere first, then, if the reply has a
        /// valid card, spins to it and only afterwards sets the stake, payouts, allowed guesses,
        /// timer, history and aces.
        /// </summary>
        void ProcessDataHOL1()
        {
            var curHOL1Response = (HOL1_Response)this.curResponse;

            AppConfig.ClientConfig.UserInfo.CASH = curHOL1Response.CurrentCash;
            if (HomeScript.Instance != null)
            {
                HomeScript.Instance.UpdateUserMoney();
            }
            BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);

            // CardToPos returns -1 for codes below 20, which covers a reply with no card.
            if (CardToPos(curHOL1Response.CurrentCard) < 0)
            {
                ResetGame();
                // No valid card in the reply: no spin, the board returns to idle with Play, the
                // stakes and close usable, and only the history and aces are refreshed.
                UpdateHistory(curHOL1Response.CardHistories);
                UpdateCardAces(curHOL1Response.JackpotCards);
            } else {
                // Everything inside the callback waits until the card reveal ends, so the guess
                // buttons cannot be pressed while the card is still spinning.
                StartCoroutine(_StartSpin(curHOL1Response.CurrentCard, () =>
                {
                    textCurCash.text = Utils.formatNumber(curHOL1Response.CurrentBlind);

                    this.textHighCash.text = Utils.formatNumber(curHOL1Response.HighCash);
                    this.textLowCash.text = Utils.formatNumber(curHOL1Response.LowCash);

                    string sCurrentCard = curHOL1Response.CurrentCard.ToString();
                    int point = int.Parse(sCurrentCard.Substring(0, sCurrentCard.Length - 1));
                    btnHight.interactable = point < 14;
                    btnLow.interactable = point > 2;
                    textHighCash.gameObject.SetActive(btnHight.interactable);
                    textLowCash.gameObject.SetActive(btnLow.interactable);

                    if (coroutineTimeLeft != null)
                    {
                        StopCoroutine(coroutineTimeLeft);
                    }
                    if (curHOL1Response.RemainTime > 0)
                    {
                        // The timer starts two seconds below the server's RemainTime; for example,
                        // 60 shows 58.
                        coroutineTimeLeft = StartCoroutine(_CountDown(new Text[] { textTimeLeft }, curHOL1Response.RemainTime - 2));
                    }


                    UpdateHistory(curHOL1Response.CardHistories);

                    UpdateCardAces(curHOL1Response.JackpotCards);

                }));
            }
        }
        /// <summary>
        /// Handles a guess reply. A current card of 0 ends the round immediately with a payout.
        /// Otherwise it spins to the new card, then either re-enables guessing when IsContinue is
        /// set or settles the round and resets after one second.
        /// </summary>
        void ProcessDataHOL2()
        {
            var curHOL2Response = (HOL2_Response)this.curResponse;

            // This branch has no spin. The board resets, the win effect shows CurrentBlind, and
            // cash is updated from the reply.
            if (curHOL2Response.CurrentCard == 0)
            {
                // Must precede the win effect, because ResetGame hides imgWinEffect.
                ResetGame();

                imgWinEffect.GetComponent<TrenDuoiAnimateListener>().onEnded = () => { imgWinEffect.gameObject.SetActive(false); };
                imgWinEffect.gameObject.SetActive(true);
                textWinEffect.text = "+" + Utils.formatNumber(curHOL2Response.CurrentBlind);

                AppConfig.ClientConfig.UserInfo.CASH = curHOL2Response.CurrentCash;
                if (HomeScript.Instance != null)
                {
                    HomeScript.Instance.UpdateUserMoney();
                }
                BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);

                btnClose.interactable = true;
            }
            else
            {
                StartCoroutine(_StartSpin(curHOL2Response.CurrentCard, () =>
                {
                    textCurCash.text = Utils.formatNumber(curHOL2Response.CurrentBlind);

                    this.textHighCash.text = Utils.formatNumber(curHOL2Response.HighCash);
                    this.textLowCash.text = Utils.formatNumber(curHOL2Response.LowCash);

                    string sCurrentCard = curHOL2Response.CurrentCard.ToString();
                    int point = int.Parse(sCurrentCard.Substring(0, sCurrentCard.Length - 1));
                    textHighCash.gameObject.SetActive(btnHight.interactable);
                    textLowCash.gameObject.SetActive(btnLow.interactable);

                    // Same rank rule as in HOL0: Higher needs rank below 14 and Lower needs rank
                    // above 2. AnNon is always allowed once a guess has continued.
                    if (curHOL2Response.IsContinue)
                    {
                        btnHight.interactable = point < 14;
                        btnLow.interactable = point > 2;
                        textHighCash.gameObject.SetActive(btnHight.interactable);
                        textLowCash.gameObject.SetActive(btnLow.interactable);
                        btnAnNon.interactable = true;

                        if (coroutineTimeLeft != null)
                        {
                            StopCoroutine(coroutineTimeLeft);
                        }
                        if (curHOL2Response.RemainTime > 0)
                        {
                            coroutineTimeLeft = StartCoroutine(_CountDown(new Text[] { textTimeLeft }, curHOL2Response.RemainTime - 2));
                        }
                    }
                    else
                    {
                        // Round over. Three or more collected aces play the jackpot effect with
                        // the current blind, which the server has paid into the balance.
                        AppConfig.ClientConfig.UserInfo.CASH = curHOL2Response.CurrentCash;
                        if (HomeScript.Instance != null)
                        {
                            HomeScript.Instance.UpdateUserMoney();
                        }
                        BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);
                        if (curHOL2Response.JackpotCards >= 3)
                        {
                            jackpotEffect.Show(curHOL2Response.CurrentBlind);
                        }
                        btnHight.interactable = false;
                        btnLow.interactable = false;
                        btnAnNon.interactable = false;
                        if (coroutineTimeLeft != null)
                        {
                            StopCoroutine(coroutineTimeLeft);
                        }

                        // Waits one second so the final card and the results stay visible before
                        // the board clears.
                        Utils.delayTime(this, 1f, () =>
                        {
                            ResetGame();
                        });
                    }

                    // Runs in both branches, so the finished round's history is shown until the
                    // delayed ResetGame clears it.
                    UpdateHistory(curHOL2Response.CardHistories);

                    UpdateCardAces(curHOL2Response.JackpotCards);

                }));
            }
        }
        /// <summary>
        /// Returns the board to idle. It shows the card back, enables Play, the stakes and Close,
        /// locks the guess buttons, hides and zeroes the payouts, stops the timer, clears the
        /// history and aces, and hides the win effect.
        /// </summary>
        void ResetGame()
        {
            imgCurCard.sprite = sprCardBack;

            btnPlay.gameObject.SetActive(true);
            btnPlay.interactable = true;
            for (int i = 0; i < this.tfButtonPayBets.childCount; i++)
            {
                this.tfButtonPayBets.GetChild(i).GetComponent<Button>().interactable = true;
            }
            btnClose.interactable = true;

            btnAnNon.interactable = false;
            btnHight.interactable = false;
            btnLow.interactable = false;

            textHighCash.gameObject.SetActive(false);
            textLowCash.gameObject.SetActive(false);

            if (coroutineTimeLeft != null)
            {
                StopCoroutine(coroutineTimeLeft);
            }
            textTimeLeft.text = "00:00";

            // Skips the stake label when the list is empty, to avoid indexing an empty array.
            if (this.bets.Length > 0)
            {
                this.textCurCash.text = Utils.formatNumber(this.bets[this.betIdx]);
            }

            this.textHighCash.text = "0";
            this.textLowCash.text = "0";

            // An empty array destroys all history rows and creates none.
            UpdateHistory(new byte[] { });
            UpdateCardAces(0);

            imgWinEffect.gameObject.SetActive(false);
        }
        /// <summary>
        /// Same clearing as ResetGame, except that Play and the stakes are locked and Close is left
        /// alone. This keeps the board inert while waiting for Response_HOL0.
        /// </summary>
        void DisableAllButton()
        {
            imgCurCard.sprite = sprCardBack;

            btnPlay.gameObject.SetActive(true);
            btnPlay.interactable = false;
            for (int i = 0; i < this.tfButtonPayBets.childCount; i++)
            {
                this.tfButtonPayBets.GetChild(i).GetComponent<Button>().interactable = false;
            }

            btnAnNon.interactable = false;
            btnHight.interactable = false;
            btnLow.interactable = false;

            textHighCash.gameObject.SetActive(false);
            textLowCash.gameObject.SetActive(false);

            if (coroutineTimeLeft != null)
            {
                StopCoroutine(coroutineTimeLeft);
            }
            textTimeLeft.text = "00:00";

            if (this.bets.Length > 0)
            {
                this.textCurCash.text = Utils.formatNumber(this.bets[this.betIdx]);
            }

            this.textHighCash.text = "0";
            this.textLowCash.text = "0";

            UpdateHistory(new byte[] { });
            UpdateCardAces(0);

            imgWinEffect.gameObject.SetActive(false);
        }

        #endregion

        #region UTILS
        /// <summary>
        /// Turns a card code into an index in sprCards, which is laid out as 13 ranks per suit
        /// block. The last digit gives the block and the other digits give the rank, with 14
        /// treated as 1.
        /// </summary>
        public int CardToPos(int card)
        {
            // Codes below 20 have no card and return -1; callers must check before indexing
            // sprCards.
            if (card < 20)
            {
                return -1;
            }

            string sCard = card.ToString();
            int type = int.Parse(sCard.Substring(sCard.Length - 1, 1));
            // Reorders suit digits into sprite blocks: 3 becomes block 1, 1 becomes 2, 2 becomes 3
            // and 0 becomes 4. Other digits pass through unchanged.
            switch (type)
            {
                case 0:
                    type = 4;
                    break;
                case 1:
                    type = 2;
                    break;
                case 2:
                    type = 3;
                    break;
                case 3:
                    type = 1;
                    break;
            }

            ushort number = Convert.ToUInt16(sCard.Substring(0, sCard.Length - 1));
            if (number == 14) number = 1;

            // For example, 140 gives block 4 and rank 1, so (4-1)*13+0 = 39; 21 gives block 2 and
            // rank 2, so 13+1 = 14.
            return (type - 1) * 13 + (number - 1);
        }

        /// <summary>
        /// Uses the same decoding as CardToPos to build rank text plus a suit symbol. Codes below
        /// 20 give an empty string.
        /// </summary>
        public string CardToString(int card)
        {
            string[] sType = new[] { string.Empty, "♠", "♦", "♣", "♥" };
            string[] sCards = new[] { string.Empty, "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

            if (card < 20)
            {
                return string.Empty;
            }

            string sCard = card.ToString();
            int type = int.Parse(sCard.Substring(sCard.Length - 1, 1));
            switch (type)
            {
                case 0:
                    type = 4;
                    break;
                case 1:
                    type = 2;
                    break;
                case 2:
                    type = 3;
                    break;
                case 3:
                    type = 1;
                    break;
            }

            ushort number = Convert.ToUInt16(sCard.Substring(0, sCard.Length - 1));
            if (number == 14) number = 1;

            // For example, 140 gives "A♥", 113 gives "J♠" and 21 gives "2♦".
            return sCards[number] + sType[type];
        }

        /// <summary>
        /// Counts down on unscaled real time, writing the formatted seconds to every label, then
        /// runs the optional done callback.
        /// </summary>
        IEnumerator _CountDown(Text[] texts, long time, Action done = null)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].text = Utils.GetFormattedTime(time, hasHour: false);
            }

            // Inclusive of 0, so a time of 3 shows 3, 2, 1 and 0 over about four seconds. If time
            // is negative, the loop never runs.
            for (long i = time; i >= 0; i--)
            {
                for (int j = 0; j < texts.Length; j++)
                {
                    texts[j].text = Utils.GetFormattedTime(i, hasHour: false);
                }

                yield return new WaitForSecondsRealtime(1f);
            }

            if (done != null)
            {
                done();
            }
            yield return null;
        }
        /// <summary>
        /// Close stays locked from the start of the spin until ShowResult completes. The result
        /// sprite is set before the one-second wait, and cbFinished runs only after the reveal.
        /// </summary>
        IEnumerator _StartSpin(byte curCard, Action cbFinished)
        {
            btnClose.interactable = false;

            card.Spin();
            card.SetResult(sprCards[CardToPos(curCard)]);
            yield return new WaitForSecondsRealtime(1f);
            card.ShowResult(() =>
            {
                this.btnClose.interactable = true;
                cbFinished();
            });
        }
        /// <summary>
        /// Requests the jackpot for the selected stake every three real seconds until isShow turns
        /// false. A request already in flight may still arrive after the panel closes.
        /// </summary>
        IEnumerator _UpdateJackpot()
        {
            while (isShow)
            {
                // Skips the request while the controller is missing or no stakes are loaded, but
                // keeps looping.
                if (Controller != null && bets != null && bets.Length > 0)
                {
                    Controller.OnHandleUIEvent("Request_UpdateJackpotSLT0", bets[betIdx]);
                }
                yield return new WaitForSecondsRealtime(3);
            }
            yield return null;
        }
        #endregion
    }
}
