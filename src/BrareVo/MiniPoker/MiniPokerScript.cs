/*
 * Drives the mini poker panel. Opening the in-game view picks a bet from the game config and the
 * player's cash, builds the bet buttons and starts a jackpot poll every 3 seconds. A spin click
 * locks the buttons and sends the bet to MiniPokerController. Response_Spin then rolls the columns
 * through _StartAnimateSpin, and SpinEnded stores the server balance, shows the win or jackpot
 * effect and either unlocks the buttons or, under auto-spin, spins again. isSpinning, isAutoSpin,
 * betIdx and bets are the state these paths share, and a 15 second timeout frees the buttons if no
 * spin response arrives.
 */
using Base.Utils;
using CoreBase;
using CoreBase.Controller;
using DG.Tweening;
using Facebook.Unity;
using BrareVo.Home;
using BrareVo.Home.ChargingBox;
using BrareVo.Home.View;
using BrareVo.Pokemon;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static BrareVo.Home.View.HomeScript;

namespace BrareVo.MiniPoker
{
    public class MiniPokerScript : ViewScript
    {
        /// <summary>
        /// Root of the visible panel; its enable and disable listeners set isShow and reset the
        /// round state each time it opens.
        /// </summary>
        [SerializeField] private MiniPokerInGame inGame;
        [SerializeField] private TrenDuoiToast toast;

        [Header("Button")]
        [SerializeField] private Button btnClose;
        [SerializeField] private Button btnSpin;
        [SerializeField] private Button btnAutoSpin;
        [SerializeField] private Button btnHistory;
        [SerializeField] private Button btnVinhDanh;
        [SerializeField] private Button btnGuide;

        [Header("Texts")]
        [SerializeField] private Text textJackpot;

        [Header("Images")]
        [SerializeField] private Image imgEventX4;

        [Header("")]
        [SerializeField] private Transform btnPays;
        [SerializeField] private MiniPokerWinEffect winEffect;
        [SerializeField] private MiniPokerSpinTextEffect spinTextEffect;
        [SerializeField] private MiniPokerPopupGuideViewScript popupGuide;
        [SerializeField] private MiniPokerPopupHistoryViewScript popupHistory;
        [SerializeField] private MiniPokerPopupVinhDanhViewScript popupVinhDanh;
        [SerializeField] private PokemonBigWin effectJackpot;

        /// <summary>
        /// One column per card shown; _StartAnimateSpin reads response.Cards by the same index, so
        /// a response needs at least as many cards as there are columns.
        /// </summary>
        [SerializeField]
        private List<MinipokerColumn> columns = new List<MinipokerColumn>();

        /// <summary>
        /// Set by the first instance to wake and cleared in DestroyGameScript.
        /// </summary>
        public static MiniPokerScript Instance;

        [Header("Sprite")]
        [SerializeField] private Sprite sprBtnPaySelected;
        [SerializeField] private Sprite sprBtnPayNormal;

        /// <summary>
        /// Card faces indexed by CardToPos, in blocks of 13 entries per suit.
        /// </summary>
        [SerializeField]
        public List<Sprite> sprCards = new List<Sprite>();

        private bool isAutoSpin;
        private int betIdx;
        /// <summary>
        /// Spin timing in real seconds: each column starts TIME_INTERVAL_ROLL after the previous
        /// one, the stop phase begins TIME_ROLL after the last start, and columns stop
        /// TIME_END_INTERVAL_ROLL apart.
        /// </summary>
        private float TIME_ROLL = 0.55f;
        private float TIME_INTERVAL_ROLL = 0.15f;
        private float TIME_END_INTERVAL_ROLL = 0.15f;
        /// <summary>
        /// Bet amounts, empty until the panel opens; betIdx selects the current one and is kept in
        /// range by the enable listener and InitBtnBets.
        /// </summary>
        private long[] bets = new long[0];

        private bool isSpinning;
        private bool isShow;
        /// <summary>
        /// coroutineTimeOut guards a pending spin request; coroutineUpdateJackpot is the jackpot
        /// poll, which is restarted rather than duplicated on each opening.
        /// </summary>
        private Coroutine coroutineTimeOut;
        private Coroutine coroutineUpdateJackpot;

        protected override Interface.IController CreateController()
        {
            return new MiniPokerController(this);
        }

        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();

            // A second instance leaves Instance pointing at the first.
            if (Instance == null)
            {
                Instance = this;
            }

            // Runs on each opening of the panel: it zooms in from 1.5× scale and zero alpha over
            // 0.3 s, then resets the bets, the round state and the jackpot poll.
            inGame.onEnableListener = () =>
            {
                isShow = true;

                inGame.transform.localScale = new Vector3(1.5f, 1.5f, 0f);
                inGame.GetComponent<CanvasGroup>().alpha = 0;

                inGame.GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
                inGame.transform.DOScale(Vector3.one, 0.3f);
                toast.gameObject.SetActive(false);

                // Bets come from the MINI_POKER entry of the shared game config; without that
                // entry a single bet of 100 is used.
                if (ButtonMiniGameScript.DicGameConfig != null && ButtonMiniGameScript.DicGameConfig.ContainsKey("MINI_POKER"))
                {
                    bets = ButtonMiniGameScript.DicGameConfig["MINI_POKER"].Blinds;
                }
                else
                {
                    bets = new long[] { 100 };
                }

                // The starting bet rises with cash: above 2,000,000 picks index 3, above 500,000
                // index 2, and above 100,000 index 1. With 600,000 cash and only two bets, index 2
                // is clamped to 1 below.
                if (AppConfig.ClientConfig.UserInfo.CASH > 2000000)
                {
                    betIdx = 3;
                }
                else if (AppConfig.ClientConfig.UserInfo.CASH > 500000)
                {
                    betIdx = 2;
                }
                else if (AppConfig.ClientConfig.UserInfo.CASH > 100000)
                {
                    betIdx = 1;
                }
                else
                {
                    betIdx = 0;
                }

                // An empty bets array leaves betIdx at -1 here; InitBtnBets then resets it to 0,
                // and BtnSpinClicked refuses to spin on an empty array.
                if (betIdx >= bets.Length)
                {
                    betIdx = bets.Length - 1;
                }

                InitBtnBets();

                // isShow is already true, so an old poll would keep looping; stopping it first
                // keeps a single poll running.
                if (coroutineUpdateJackpot != null)
                {
                    StopCoroutine(coroutineUpdateJackpot);
                }

                coroutineUpdateJackpot = StartCoroutine(_UpdateJackpot());

                for (int i = 0; i < columns.Count; i++)
                {
                    columns[i].ResetUI();
                }

                // A new opening always starts idle, with auto-spin off and every bet button
                // usable.
                isSpinning = false;
                isAutoSpin = false;

                btnAutoSpin.transform.GetChild(0).gameObject.SetActive(false);
                InteractableAllButtonBets(true);
            };

            // Clearing isShow ends the jackpot poll loop at its next check.
            inGame.onDisableListener = () =>
            {
                isShow = false;
                toast.gameObject.SetActive(false);
            };

            // Handlers are registered as delegates so the controller can call back into this view;
            // Response_ControllerStarted restarts the jackpot poll.
            RegisterUpdateEvent(new DlgUpdateView(Response_ControllerStarted));
            // Publishing CLOSE_FEATURE_POPUP runs OtherUserLogined, which stops auto-spin and
            // hides the panel.
            EventManager.Instance.SubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, OtherUserLogined);
        }

        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
            // Cleared unconditionally, even when this instance was not the one stored.
            Instance = null;
            EventManager.Instance.UnSubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, OtherUserLogined);
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();

            // Keeps the device screen from dimming while the game runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            AddButtonListener();

            // Response_Spin, Response_UpdateJackpotSLT0 and Response_ChangeBet receive controller
            // results; InitBtnBets and ShowToast can also be driven from the controller.
            RegisterUpdateEvent(new DlgUpdateView(Response_Spin));
            RegisterUpdateEvent(new DlgUpdateView(InitBtnBets));
            RegisterUpdateEvent(new DlgUpdateView(ShowToast));
            RegisterUpdateEvent(new DlgUpdateView(Response_UpdateJackpotSLT0));
            RegisterUpdateEvent(new DlgUpdateView(Response_ChangeBet));
        }

        #region Button Listener
        private void AddButtonListener()
        {
            if (btnSpin)
            {
                btnSpin.onClick.AddListener(BtnSpinClicked);
            }

            if (btnAutoSpin)
            {
                btnAutoSpin.onClick.AddListener(BtnAutoSpinClicked);
            }

            if (btnClose)
            {
                btnClose.onClick.AddListener(BtnCloseClicked);
            }

            if (btnHistory)
            {
                btnHistory.onClick.AddListener(BtnHistoryClicked);
            }

            if (btnVinhDanh)
            {
                btnVinhDanh.onClick.AddListener(BtnVinhDanhClicked);
            }

            if (btnGuide)
            {
                btnGuide.onClick.AddListener(BtnGuideClicked);
            }
        }

        /// <summary>
        /// Locks or unlocks the spin, close and every bet button together; the auto-spin button is
        /// not touched, so it stays usable during a spin.
        /// </summary>
        private void InteractableAllButtonBets(bool interactable)
        {
            btnSpin.interactable = interactable;
            btnClose.interactable = interactable;
            foreach (Transform btnPay in btnPays)
            {
                btnPay.GetComponent<Button>().interactable = interactable;
            }
        }

        #endregion

        /// <summary>
        /// Opening only activates inGame, and the entrance animation and resets live in its enable
        /// listener. Closing plays the reverse zoom over 0.3 s and deactivates inGame when the
        /// scale tween completes.
        /// </summary>
        public void Show(bool show)
        {
            if (show)
            {
                inGame.gameObject.SetActive(true);
            }
            else
            {
                inGame.GetComponent<CanvasGroup>().DOFade(0f, 0.3f);
                inGame.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.3f)
                      .OnComplete(() =>
                      {
                          inGame.gameObject.SetActive(false);
                      });
            }
        }

        private void OtherUserLogined()
        {
            // The round state is cleared before hiding, so a delayed auto-spin in SpinEnded finds
            // isAutoSpin false and does not spin.
            isSpinning = false;
            isAutoSpin = false;
            btnAutoSpin.transform.Find("Image").gameObject.SetActive(isAutoSpin);
            Show(false);
        }

        private void BtnCloseClicked()
        {
            Show(false);
        }

        /// <summary>
        /// Checks run in this order: no bets, then too little cash, then a spin already in flight.
        /// The first two refusals unlock the buttons, clear isSpinning and, if auto-spin is on,
        /// toggle it off through BtnAutoSpinClicked.
        /// </summary>
        private void BtnSpinClicked()
        {
            if (bets.Length == 0)
            {
                this.toast.Show("Mức cược không hợp lệ, vui lòng thử lại.");
                InteractableAllButtonBets(true);
                isSpinning = false;
                if (isAutoSpin)
                {
                    BtnAutoSpinClicked();
                }
                return;
            }

            // Cash is compared with the chosen bet. For example, 50,000 cash against a 100,000 bet
            // opens the notice dialog, whose confirm opens the charging box.
            if (AppConfig.ClientConfig.UserInfo.CASH < bets[betIdx])
            {
                View.DialogEx.DialogExViewScript.Instance.ShowDialog("Số dư không đủ, vui lòng nạp thêm.", () =>
                {
                    if (ChargingBoxInitializer.Instance)
                    {
                        ChargingBoxInitializer.Instance.ShowPopup(true);
                    }
                },
                "popup_tittle_thongbao",
                "popup_ok_dongy",
                true,
                View.DialogEx.DialogExViewScript.depth.nomarl);
                InteractableAllButtonBets(true);
                isSpinning = false;
                if (isAutoSpin)
                {
                    BtnAutoSpinClicked();
                }
                return;
            }
            // Ignores clicks while a request or animation is running, so only one spin is in
            // flight at a time.
            if (isSpinning)
            {
                return;
            }
            isSpinning = true;

            // The buttons stay locked until Response_Spin fails, SpinEnded's effect callback runs,
            // or the 15 s timeout fires.
            InteractableAllButtonBets(false);
            Controller.OnHandleUIEvent("Request_SpinMPK2", bets[betIdx]);
            StartTimeOut();
        }

        private void BtnAutoSpinClicked()
        {
            // Turning auto-spin on while idle starts a spin at once, so a refused spin turns it
            // off again. Turning it off spins no more.
            isAutoSpin = !isAutoSpin;
            if (isAutoSpin && !isSpinning)
            {
                BtnSpinClicked();
            }

            btnAutoSpin.transform.Find("Image").gameObject.SetActive(isAutoSpin);
        }

        private void BtnHistoryClicked()
        {
            popupHistory.Show(true);
        }

        private void BtnGuideClicked()
        {
            popupGuide.Show(true);
        }

        private void BtnVinhDanhClicked()
        {
            popupVinhDanh.Show(true);
        }

        /// <summary>
        /// Any spin response cancels the timeout first. A non-zero ErrorCode shows the server
        /// message and undoes the lock the same way a refused click does.
        /// </summary>
        private void Response_Spin(params object[] param)
        {
            StopTimeOut();
            GameProtocol.MPK.MPK2_Response response = (GameProtocol.MPK.MPK2_Response)param[0];
            if (response.ErrorCode != 0)
            {
                toast.Show(response.ErrorMsg);
                InteractableAllButtonBets(true);
                isSpinning = false;
                if (isAutoSpin)
                {
                    BtnAutoSpinClicked();
                }
                return;
            }
            // The bet text effect and the column animation start together; SpinEnded runs only
            // after the last column shows its result.
            spinTextEffect.Show(bets[betIdx]);
            StartCoroutine(_StartAnimateSpin(response));

            // Deducts the bet locally so the home balance display drops at once. With 300,000 cash
            // and a 100,000 bet, 200,000 is passed to UpdateUserMoney and CashChanged is
            // broadcast.
            if (AppConfig.ClientConfig.UserInfo.CASH >= bets[betIdx])
            {
                AppConfig.ClientConfig.UserInfo.CASH -= bets[betIdx];

                if (AppConfig.ClientConfig.UserInfo.CASH < 0)
                {
                    AppConfig.ClientConfig.UserInfo.CASH = 0;
                }

                if (HomeScript.Instance)
                {
                    HomeScript.Instance.UpdateUserMoney(AppConfig.ClientConfig.UserInfo.CASH);
                }
                Broadcast.BroadcastReceiver.Instance.BroadcastMessage(Broadcast.MessageCode.APP, Broadcast.MessageType.CashChanged, null);
            }
            // The stored balance is then replaced by the server's value, and SpinEnded applies it
            // again after the columns stop.
            AppConfig.ClientConfig.UserInfo.CASH = response.CurrentCash;
        }

        /// <summary>
        /// After a bet change, asks at once for the jackpot of the new bet instead of waiting for
        /// the next 3 s poll.
        /// </summary>
        private void Response_ChangeBet(params object[] param)
        {
            if (Controller != null)
            {
                Controller.OnHandleUIEvent("Request_UpdateJackpotSLT0", bets[betIdx]);
            }
        }

        private void Response_UpdateJackpotSLT0(params object[] param)
        {
            GameProtocol.SLT.SLT0_Response response = (GameProtocol.SLT.SLT0_Response)param[0];
            long jackpot = response.Jackpot;
            // The number currently shown is read back from the text and used as the start of a 0.3
            // s count to the new jackpot; the completion writes the exact formatted value.
            long startValue = Utils.StringToLong(textJackpot.text);
            DOTween.To(() =>
            {
                return startValue;
            }, x =>
            {
                startValue = x;
            }, jackpot, 0.3f).OnUpdate(() =>
            {
                textJackpot.text = Utils.formatNumber(startValue);
            }).OnComplete(() =>
            {
                textJackpot.text = Utils.formatNumber(jackpot);
            });

            // The event image is shown whenever the response carries a non-empty IconEvent.
            imgEventX4.gameObject.SetActive(!string.IsNullOrEmpty(response.IconEvent));
        }

        private void Response_ControllerStarted(params object[] param)
        {
            // If isShow is false when the poll restarts, the new loop exits at once.
            if (coroutineUpdateJackpot != null)
            {
                StopCoroutine(coroutineUpdateJackpot);
            }
            coroutineUpdateJackpot = StartCoroutine(_UpdateJackpot());
        }

        /// <summary>
        /// Rebuilds the bet buttons from bets: one clone of the template per bet, labelled with the
        /// abbreviated amount, and the clone at betIdx gets the selected sprite.
        /// </summary>
        private void InitBtnBets(params object[] param)
        {
            GameObject btnTemplate = btnPays.GetChild(0).gameObject;
            // Hiding the template first keeps it out of the destroy loop, which removes only
            // active children.
            btnTemplate.SetActive(false);
            for (int i = 0; i < btnPays.childCount; i++)
            {
                if (btnPays.GetChild(i).gameObject.activeSelf)
                {
                    Destroy(btnPays.GetChild(i).gameObject);
                }
            }

            // An out-of-range betIdx falls back to the first bet; for example, -1 from an empty
            // bets array becomes 0.
            if (betIdx >= bets.Length || betIdx < 0)
            {
                betIdx = 0;
            }

            for (int i = 0; i < bets.Length; i++)
            {
                // Copied so that each click handler keeps its own index rather than the shared
                // loop variable.
                var _i = i;
                var btn = Instantiate<GameObject>(btnTemplate, btnPays);
                btn.SetActive(true);
                btn.transform.Find("Text").GetComponent<Text>().text = Utils.abbreviateNumber(bets[i], 2);
                btn.GetComponent<Image>().sprite = (i == betIdx) ? sprBtnPaySelected : sprBtnPayNormal;
                btn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Clicking the current bet does nothing. Any other bet repaints all the
                    // buttons, stores the index and sends Request_ChangeBet to the controller.
                    if (_i != betIdx)
                    {
                        for (int m = 0; m < btnPays.childCount; m++)
                        {
                            // Child 0 is the template, so child m stands for bet m - 1; choosing
                            // bet 2 highlights child 3.
                            btnPays.GetChild(m).GetComponent<Image>().sprite = (m - 1 == _i) ? sprBtnPaySelected : sprBtnPayNormal;
                        }
                        betIdx = _i;

                        Controller.OnHandleUIEvent("Request_ChangeBet", _i);
                    }
                });
            }
        }

        private void ShowToast(params object[] param)
        {
            toast.Show((string)param[0]);
        }

        /// <summary>
        /// Polls the jackpot for the current bet every 3 real seconds for as long as the panel is
        /// shown; WaitForSecondsRealtime keeps the interval independent of time scale.
        /// </summary>
        private IEnumerator _UpdateJackpot()
        {
            while (isShow)
            {
                if (Controller != null && bets != null && bets.Length > 0)
                {
                    Controller.OnHandleUIEvent("Request_UpdateJackpotSLT0", bets[betIdx]);
                }
                yield return new WaitForSecondsRealtime(3);
            }
            yield return null;
        }

        #region MiniPoker
        private IEnumerator _StartAnimateSpin(GameProtocol.MPK.MPK2_Response response)
        {
            // Rung
            for (int i = 0; i < columns.Count; i++)
            {
                columns[i].Spin();
                yield return new WaitForSecondsRealtime(TIME_INTERVAL_ROLL);
                // The result sprite is set while the column is still spinning; CardToPos turns the
                // server card into an index into sprCards.
                columns[i].SetResult(this.sprCards[CardToPos(response.Cards[i])]);
            }

            yield return new WaitForSecondsRealtime(TIME_ROLL);
            for (int i = 0; i < columns.Count; i++)
            {
                // Every column gets the same callback, but only the report from the last index
                // ends the spin, so SpinEnded runs once per spin.
                columns[i].onColumnShowedResult = (idx) =>
                {
                    if (idx == (columns.Count - 1))
                    {
                        SpinEnded(response);
                    }
                };
                columns[i].ShowResult();
                yield return new WaitForSecondsRealtime(TIME_END_INTERVAL_ROLL);
            }
            yield return null;
        }

        /// <summary>
        /// Stores the server balance and clears isSpinning, then shows the result; the buttons stay
        /// locked until the effect's callback runs.
        /// </summary>
        private void SpinEnded(GameProtocol.MPK.MPK2_Response response)
        {
            AppConfig.ClientConfig.UserInfo.CASH = response.CurrentCash;
            isSpinning = false;

            // The server rank is converted by value. A value with no case in
            // MiniPokerWinEffect.Show leaves its index at -1, so the callback runs at once with no
            // effect shown.
            MiniPokerWinEffect.RankDefine rank = (MiniPokerWinEffect.RankDefine)Enum.ToObject(typeof(MiniPokerWinEffect.RankDefine), response.Rank);
            // The top rank uses the jackpot effect; its callback unlocks the buttons and does not
            // continue auto-spin.
            if (rank == MiniPokerWinEffect.RankDefine.HIGHT_ROYAL_FLUSH)
            {
                effectJackpot.Show(response.WinCash, () =>
                {
                    if (HomeScript.Instance)
                    {
                        HomeScript.Instance.UpdateUserMoney(-1);
                    }
                    Broadcast.BroadcastReceiver.Instance.BroadcastMessage(Broadcast.MessageCode.APP, Broadcast.MessageType.CashChanged, null);
                    InteractableAllButtonBets(true);
                });
            }
            else
            {
                // Both callbacks refresh the home balance display and broadcast CashChanged before
                // deciding whether to unlock or spin again.
                winEffect.Show(rank, response.WinCash, () =>
                {
                    if (HomeScript.Instance)
                    {
                        HomeScript.Instance.UpdateUserMoney(-1);
                    }
                    Broadcast.BroadcastReceiver.Instance.BroadcastMessage(Broadcast.MessageCode.APP, Broadcast.MessageType.CashChanged, null);
                    if (isAutoSpin)
                    {
                        // Auto-spin keeps the buttons locked and spins again after 1.5 s, unless
                        // it is turned off meanwhile: then the buttons are unlocked instead.
                        Utils.delayTime(this, 1.5f, () =>
                        {
                            if (isAutoSpin)
                            {
                                BtnSpinClicked();
                            }
                            else
                            {
                                InteractableAllButtonBets(true);
                            }
                        });
                    }
                    else
                    {
                        InteractableAllButtonBets(true);
                    }

                });
            }
        }

        /// <summary>
        /// Maps a server card code to a sprCards index. The last digit is a suit code remapped 3→1,
        /// 1→2, 2→3, 0→4; the leading digits are the number, with 14 counted as 1; the index is
        /// (suit - 1) × 13 + (number - 1). For example, 142 gives suit 3 and number 1, so index 26,
        /// and 103 gives suit 1 and number 10, so index 9.
        /// </summary>
        public int CardToPos(int card)
        {
            string digits = card.ToString();
            int suit = int.Parse(digits.Substring(digits.Length - 1, 1));
            // Suit digits other than 0 to 3 pass through unchanged.
            switch (suit)
            {
                case 0:
                    suit = 4;
                    break;
                case 1:
                    suit = 2;
                    break;
                case 2:
                    suit = 3;
                    break;
                case 3:
                    suit = 1;
                    break;
            }
            int number = int.Parse(digits.Substring(0, digits.Length - 1));
            if (number == 14)
            {
                number = 1;
            }
            return (suit - 1) * 13 + (number - 1);
        }
        #endregion

        /// <summary>
        /// Replaces any running timeout, so only one is pending per request.
        /// </summary>
        private void StartTimeOut()
        {
            if (coroutineTimeOut != null)
            {
                StopCoroutine(coroutineTimeOut);
            }

            coroutineTimeOut = StartCoroutine(_StartTimeOut());
        }

        private void StopTimeOut()
        {
            if (coroutineTimeOut != null)
            {
                StopCoroutine(coroutineTimeOut);
            }
        }

        /// <summary>
        /// If no spin response arrives within 15 real seconds, frees the buttons and allows another
        /// spin; auto-spin is not resumed from here.
        /// </summary>
        private IEnumerator _StartTimeOut()
        {
            yield return new WaitForSecondsRealtime(15);
            isSpinning = false;
            InteractableAllButtonBets(true);
        }
    }
}
