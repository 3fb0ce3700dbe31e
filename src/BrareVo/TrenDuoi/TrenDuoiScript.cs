/*
 * Drives the screen of a three-dice betting round. It requests round state through the controller
 * every three seconds and animates the totals, the result area and the history strip from each
 * reply. It also lets the user stage a stake on one of two sides and send it. Replies reach three
 * registered handlers: Response_MBS1 for round state, Response_MBS2 for a placed bet, and
 * Push_MBS0 for the cash after a round. Shared fields tie these together: curState and firstUpdate
 * detect state changes, bettingButton records the chosen side, and lastPush holds a win until the
 * result animation or the bowl opening shows it. Staged amounts live only in the side texts, which
 * every bet step parses back into numbers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;
using BrareVo.Home.ChargingBox;
using BrareVo.TrenDuoi;
using BrareVo.Home.View;
using BrareVo.Home;
using AppConfig;
using GameProtocol.MBS;
using CoreBase;
using Broadcast;
using View.DialogEx;
using Interface;

namespace BrareVo.TrenDuoi
{
    public class TrenDuoiScript : ViewScript
    {
        /// <summary>
        /// Round states compared by name. Response_MBS1 also compares the raw GameState against 0
        /// and 1 directly.
        /// </summary>
        public enum EGameState
        {
            BETTING = 0,
            REFUND = 2
        }

        [SerializeField]
        private TrenDuoiInGame inGame;
        [Header("Button")]
        [SerializeField]
        private Button btnClose;
        [SerializeField]
        private Button btnGuide;
        [SerializeField]
        private Button btnVinhDanh;
        [SerializeField]
        private Button btnHistory;
        [SerializeField]
        private Button btnChat;
        [SerializeField]
        private Button btnBetUp;
        [SerializeField]
        private Button btnBetDown;
        [SerializeField]
        private Button btnNan;
        [SerializeField]
        private Button btnSoiCau;
        [Header("Text")]
        [SerializeField]
        private Text textSession;
        [SerializeField]
        private Text textTotalCoinUp;
        [SerializeField]
        private Text textTotalCoinDown;
        [SerializeField]
        private Text textUserCoinUp;
        [SerializeField]
        private Text textUserCoinDown;
        [SerializeField]
        private Text textUserCoinBetedUp;
        [SerializeField]
        private Text textUserCoinBetedDown;
        [SerializeField]
        private Text textUserNumberUp;
        [SerializeField]
        private Text textUserNumberDown;
        [SerializeField]
        private Text textWinCashEffect;
        [Header("Image")]
        [SerializeField]
        private Image imgUp;
        [SerializeField]
        private Image imgDown;
        [SerializeField]
        private Image imgWinCashEffect;
        [Header("Layout bet")]
        [SerializeField]
        private Transform tfLayoutBet;
        [SerializeField]
        private Transform tfLayoutButtonBet;
        [SerializeField]
        private Button btnCancel;
        [SerializeField]
        private Button btnAgree;
        [SerializeField]
        private Button btnAllIn;
        [Header("")]
        [SerializeField]
        private TrenDuoiPlace place;
        [SerializeField]
        private TrenDuoiBowl bowl;
        [SerializeField]
        private TrenDuoiToast toast;
        [SerializeField]
        private Transform tfLayoutHistories;
        [Header("Popups")]
        [SerializeField]
        private TrenDuoiChatScript popupChat;
        [SerializeField]
        private TrenDuoiPopupHistoryViewScript popupHistory;
        [SerializeField]
        private TrenDuoiPopupGuideViewScript popupGuide;
        [SerializeField]
        private TrenDuoiPopupVinhDanhViewScript popupVinhDanh;
        [SerializeField]
        private TrenDuoiPopupSoiCauViewScript popupSoiCau;
        [Header("Sprites")]
        [SerializeField]
        private Sprite sprBtnNanNormal;
        [SerializeField]
        private Sprite sprBtnNanActived;
        [Header("ButtonMiniGame")]
        [SerializeField]
        private TrenDuoiInMiniButton inMiniButton;

        /// <summary>
        /// Histories from the latest MBS1 reply that changed the state. The place and bowl
        /// callbacks redraw the history strip from it once a result has been revealed.
        /// </summary>
        private byte[] curHistories;

        /// <summary>
        /// Chip values. Init builds one chip button per entry, and a click adds that value to the
        /// chosen side's staged text.
        /// </summary>
        private List<int> bets = new List<int> { 100, 500, 1000, 5000, 10000, 100000, 500000, 1000000, 2000000 };
        /// <summary>
        /// Chosen side: -1 none, 0 the Up side, 1 the Down side. The side buttons set it and only
        /// Cancel clears it, so it survives a sent bet and later polls.
        /// </summary>
        private int bettingButton = -1;
        /// <summary>
        /// Most recent cash push. While the view is shown it is kept until a result animation or
        /// the bowl opening displays its win and clears it.
        /// </summary>
        private MBS0_Push lastPush;

        protected override IController CreateController()
        {
            return new TrenDuoiController(this);
        }

        public static TrenDuoiScript Instance;
        /// <summary>
        /// Runs at Awake. It claims the static Instance if none is set and wires the place and bowl
        /// callbacks, each of which requests fresh round state or redraws histories.
        /// </summary>
        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            if (Instance == null)
            {
                Instance = this;
            }

            // When the result countdown ends, round state is requested at once instead of waiting
            // up to three seconds for the next poll.
            place.onTimeLeftShowResultEnded = delegate ()
            {
                if (Controller != null)
                {
                    Controller.OnHandleUIEvent("Request_MBS1");
                }
            };
            place.onAnimShowResultEnded = delegate ()
            {
                if (Controller != null)
                {
                    Controller.OnHandleUIEvent("Request_MBS1");
                }
                // With Nan on, this callback skips the history redraw and the win effect; the
                // bowl-opening listener below does both instead.
                if (!IsNanEnable())
                {
                    UpdateHistories(curHistories);
                }

                // A push with positive WinCash shows "+amount" on the effect image, which hides
                // itself when its animation listener reports the end, and the shown money is
                // refreshed. A zero win only clears the push.
                if (!IsNanEnable() && lastPush != null)
                {
                    if (lastPush.WinCash > 0)
                    {
                        textWinCashEffect.text = "+" + Utils.formatNumber(lastPush.WinCash);
                        imgWinCashEffect.gameObject.SetActive(true);
                        imgWinCashEffect.GetComponent<TrenDuoiAnimateListener>().onEnded = delegate ()
                        {
                            imgWinCashEffect.gameObject.SetActive(false);
                        };
                        if (HomeScript.Instance)
                        {
                            HomeScript.Instance.UpdateUserMoney();
                        }
                        BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);
                    }
                    // Cleared so the same win is not shown again by the bowl listener or a later
                    // animation.
                    lastPush = null;
                }
            };
            // When the new-turn countdown ends, state is requested and the stored histories are
            // redrawn.
            place.onTimeLeftNewTurnEnded = delegate ()
            {
                if (Controller != null)
                {
                    Controller.OnHandleUIEvent("Request_MBS1");
                }
                UpdateHistories(curHistories);
            };
            // Runs when the bowl is opened. It redraws histories and shows any pending win with
            // the same steps the result-animation callback uses when Nan is off.
            bowl.AddOpenBowlListener(this, delegate ()
            {
                UpdateHistories(curHistories);
                if (lastPush != null)
                {
                    if (lastPush.WinCash > 0)
                    {
                        textWinCashEffect.text = "+" + Utils.formatNumber(lastPush.WinCash);
                        imgWinCashEffect.gameObject.SetActive(true);
                        imgWinCashEffect.GetComponent<TrenDuoiAnimateListener>().onEnded = delegate ()
                        {
                            imgWinCashEffect.gameObject.SetActive(false);
                        };
                        if (HomeScript.Instance)
                        {
                            HomeScript.Instance.UpdateUserMoney();
                        }
                        BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);
                    }
                    lastPush = null;
                }
            });
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            // Stops the device screen from sleeping from this point on.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Init();
            AddButtonListener();
            // Each handler receives its reply object as the first element of the param array.
            RegisterUpdateEvent(Response_MBS1);
            RegisterUpdateEvent(Response_MBS2);
            RegisterUpdateEvent(Push_MBS0);
            if (Base.Utils.EventManager.Instance != null)
            {
                // Closes the view when the CLOSE_FEATURE_POPUP topic is raised; DestroyGameScript
                // removes the same subscription.
                Base.Utils.EventManager.Instance.SubscribeTopic(Base.Utils.EventManager.CLOSE_FEATURE_POPUP, OtherUserLogined);
            }
        }

        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
            if (Base.Utils.EventManager.Instance != null)
            {
                Base.Utils.EventManager.Instance.UnSubscribeTopic(Base.Utils.EventManager.CLOSE_FEATURE_POPUP, OtherUserLogined);
            }
            // Cleared unconditionally, so a later instance can claim Instance in its Awake.
            Instance = null;
        }

        private void Init()
        {
            // The first child is a hidden template. InteractableAllButtonBets also walks it, so it
            // needs a Button like its clones.
            GameObject chipTemplate = tfLayoutButtonBet.GetChild(0).gameObject;
            chipTemplate.SetActive(false);

            for (int i = 0; i < bets.Count; i++)
            {
                // Copies the loop variable so that each chip's click handler captures its own
                // index rather than the final value of i.
                int index = i;
                GameObject chip = Instantiate(chipTemplate, tfLayoutButtonBet);
                chip.SetActive(true);
                chip.transform.localScale = Vector3.one;
                chip.transform.Find("Text").GetComponent<Text>().text = Utils.abbreviateNumber(bets[i]);
                chip.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    BtnBetClicked(bets[index]);
                });
            }
            // Polling starts once here and runs whether or not the game view is shown, as long as
            // this component's object stays active.
            coroutineRefresh = StartCoroutine(Refresh_Request_MBS1());

            // Enable callback for the game view. It pops the view in from 1.5x scale and zero
            // alpha over 0.3 s. It then resets firstUpdate and curState, so the next MBS1 reply
            // takes the first-update path: that path redraws the place with status 3, draws
            // histories and re-enables the bet buttons, which ResetView below has just disabled.
            inGame.onEnableListener = delegate ()
            {
                isShow = true;
                inGame.transform.localScale = new Vector3(1.5f, 1.5f, 0);
                inGame.GetComponent<CanvasGroup>().alpha = 0;
                inGame.GetComponent<CanvasGroup>().DOFade(1.0f, 0.3f);
                inGame.transform.DOScale(Vector3.one, 0.3f);

                firstUpdate = true;
                curState = -1;
                // Any stale push is dropped so that its win is not shown on the next result.
                lastPush = null;
                imgWinCashEffect.gameObject.SetActive(false);
                bowl.Hidden();
                if (Controller != null)
                {
                    Controller.OnHandleUIEvent("Request_MBS1");
                }
                ResetView();
                inMiniButton.gameObject.SetActive(false);
            };
            // Disable callback. It refreshes the shown money and marks the view hidden, so later
            // pushes are applied at once and place updates stop. It also brings back the mini
            // button.
            inGame.onDisableListener = delegate ()
            {
                if (HomeScript.Instance)
                {
                    HomeScript.Instance.UpdateUserMoney();
                }
                BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);
                isShow = false;
                inMiniButton.gameObject.SetActive(true);
            };
        }

        /// <summary>
        /// Showing only activates the view and leaves the entry animation to the enable callback.
        /// Hiding reverses that animation over 0.3 s and deactivates the view only when the scale
        /// tween completes.
        /// </summary>
        public void Show(bool show)
        {
            if (show)
            {
                inGame.gameObject.SetActive(true);
            }
            else
            {
                inGame.transform.GetComponent<CanvasGroup>().DOFade(0, 0.3f);
                inGame.transform.DOScale(new Vector3(1.5f, 1.5f, 1), 0.3f).OnComplete(delegate ()
                {
                    inGame.gameObject.SetActive(false);
                });
            }
        }

        private void OtherUserLogined()
        {
            Show(false);
        }

        private bool isShow;
        private Coroutine coroutineRefresh;
        /// <summary>
        /// Requests round state every 3 real-time seconds, so polling is not slowed or paused by
        /// Time.timeScale.
        /// </summary>
        IEnumerator Refresh_Request_MBS1()
        {
            while (true)
            {
                if (Controller != null)
                {
                    Controller.OnHandleUIEvent("Request_MBS1");
                }
                yield return new WaitForSecondsRealtime(3);
            }
        }

        /// <summary>
        /// firstUpdate marks that no state change has been handled since the view was opened.
        /// curState is the last GameState seen; its -1 start means the first reply always counts as
        /// a change.
        /// </summary>
        private bool firstUpdate = true;
        private int curState = -1;
        /// <summary>
        /// Handles each round-state reply. The bet texts, totals, player counts and session always
        /// update. The place and histories update only when GameState differs from curState. The
        /// side buttons and chip panel follow the current state and chosen side.
        /// </summary>
        private void Response_MBS1(object[] param)
        {
            MBS1_Response data = (MBS1_Response)param[0];

            UpdateCashText(textUserCoinBetedUp, data.BigBet, 0.3f);
            UpdateCashText(textUserCoinBetedDown, data.SmallBet, 0.3f);
            // Totals tween in 0.3 s when the state changed or is 1, and otherwise over 3 s, the
            // length of the poll interval, so the numbers keep rolling until the next reply.
            // Example: state 0 on both replies and a total going from 40,000 to 52,000 climbs over
            // 3 s.
            UpdateCashText(textTotalCoinUp, data.BigMoney, data.GameState == 1 || data.GameState != curState ? 0.3f : 3f);
            UpdateCashText(textTotalCoinDown, data.SmallMoney, data.GameState == 1 || data.GameState != curState ? 0.3f : 3f);
            textUserNumberUp.text = Utils.formatNumber(data.BigCount);
            textUserNumberDown.text = Utils.formatNumber(data.SmallCount);
            textSession.text = "#" + data.GameSession;

            if (data.GameState != curState)
            {
                curState = data.GameState;
                // Later changes draw the place with status 1 for GameState 0 and 2 otherwise. win
                // is 0 when the three dice sum to 11 or more, so 4, 5, 2 gives 0 and 1, 2, 3 gives
                // 1. Histories are not drawn here; the place and bowl callbacks draw them after
                // the result.
                if (!firstUpdate)
                {
                    if (isShow)
                    {
                        place.UpdatePlace(new TrenDuoiPlace.Data
                        {
                            status = data.GameState == 0 ? 1 : 2,
                            dices = data.Dices,
                            time = data.RemainTime,
                            win = data.Dices[0] + data.Dices[1] + data.Dices[2] >= 11 ? 0 : 1
                        });
                    }
                }
                else
                {
                    // On the first change after opening, a non-zero state uses status 3 instead of
                    // 2, and the histories are drawn and the bet buttons re-enabled at once.
                    if (isShow)
                    {
                        place.UpdatePlace(new TrenDuoiPlace.Data
                        {
                            status = data.GameState == 0 ? 1 : 3,
                            dices = data.Dices,
                            time = data.RemainTime,
                            win = data.Dices[0] + data.Dices[1] + data.Dices[2] >= 11 ? 0 : 1
                        });
                    }
                    UpdateHistories(data.Histories);
                    InteractableAllButtonBets(true);
                }
                // Stored on every change so that the delayed callbacks draw the histories that
                // came with this state.
                curHistories = data.Histories;
                firstUpdate = false;
            }

            curState = data.GameState;
            // In the refund state the sides are locked and the staged amounts blanked; the next
            // non-refund reply restores them.
            if (curState == (int)EGameState.REFUND)
            {
                btnBetUp.interactable = false;
                btnBetDown.interactable = false;
                btnBetUp.transform.Find("Light").gameObject.SetActive(false);
                btnBetDown.transform.Find("Light").gameObject.SetActive(false);

                textUserCoinUp.text = string.Empty;
                textUserCoinDown.text = string.Empty;

                tfLayoutBet.gameObject.SetActive(false);
            }
            else
            {
                // If a side was already chosen, its highlight and the chip panel come back. Empty
                // texts are reset to "0" because BtnBetClicked and BtnAgreeClicked parse these
                // texts as numbers. The sides stay locked, as Agree is, while a bet waits for its
                // reply, so the reply is shown on the side it was placed on.
                if (bettingButton >= 0)
                {
                    btnBetUp.interactable = btnAgree.interactable;
                    btnBetDown.interactable = btnAgree.interactable;
                    btnBetUp.transform.Find("Light").gameObject.SetActive(bettingButton == 0);
                    btnBetDown.transform.Find("Light").gameObject.SetActive(bettingButton == 1);
                    if (textUserCoinUp.text == string.Empty)
                    {
                        textUserCoinUp.text = "0";
                    }
                    if (textUserCoinDown.text == string.Empty)
                    {
                        textUserCoinDown.text = "0";
                    }

                    tfLayoutBet.gameObject.SetActive(true);
                }
                else
                {
                    // With no side chosen, both sides are open and both staged texts are zeroed on
                    // every poll.
                    btnBetUp.interactable = true;
                    btnBetDown.interactable = true;
                    textUserCoinUp.text = "0";
                    textUserCoinDown.text = "0";
                }
            }

            // Like the place updates above, this reads Dices[0] to Dices[2], so every reply needs
            // at least three dice.
            inMiniButton.UpdateState(
                this,
                isShow,
                data.GameState,
                data.RemainTime,
                data.Dices[0] + data.Dices[1] + data.Dices[2] >= 11
            );
        }

        /// <summary>
        /// Redraws the history strip from scratch. A null array leaves the current strip untouched.
        /// </summary>
        private void UpdateHistories(byte[] histories)
        {
            if (histories == null)
            {
                return;
            }

            // Children 0 to 3 are the blue and red Up and Down templates. Hiding them first means
            // the loop below keeps them and removes only the active clones from the previous draw.
            GameObject goUpBlue = tfLayoutHistories.GetChild(0).gameObject;
            goUpBlue.SetActive(false);
            GameObject goDownBlue = tfLayoutHistories.GetChild(1).gameObject;
            goDownBlue.SetActive(false);
            GameObject goUpRed = tfLayoutHistories.GetChild(2).gameObject;
            goUpRed.SetActive(false);
            GameObject goDownRed = tfLayoutHistories.GetChild(3).gameObject;
            goDownRed.SetActive(false);
            // Destroy takes effect at the end of the frame, so childCount and the child indices
            // stay stable during this loop.
            for (int i = 0; i < tfLayoutHistories.childCount; i++)
            {
                GameObject go = tfLayoutHistories.GetChild(i).gameObject;
                if (go.activeSelf)
                {
                    Destroy(go);
                }
            }

            // At most 15 entries are drawn, taken from the start of the array.
            int length = histories.Length;
            if (length > 15)
            {
                length = 15;
            }
            // Built from the last entry to the first, so entry 0 becomes the last child and is the
            // only one drawn from a red template. Example: [1, 0, 0] adds blue Down, blue Down,
            // then red Up. Any value other than 1 draws Down.
            for (int i = length - 1; i >= 0; i--)
            {
                GameObject go;
                if (i == 0)
                {
                    go = Instantiate(histories[i] == 1 ? goUpRed : goDownRed, tfLayoutHistories);
                }
                else
                {
                    go = Instantiate(histories[i] == 1 ? goUpBlue : goDownBlue, tfLayoutHistories);
                }
                go.SetActive(true);
            }
        }

        /// <summary>
        /// Stores the push and applies its CurrentCash at once. While the view is shown, the win
        /// effect waits for the result animation or the bowl opening. When the view is hidden, the
        /// money is refreshed now and the push is dropped.
        /// </summary>
        private void Push_MBS0(object[] param)
        {
            lastPush = (MBS0_Push)param[0];
            ClientConfig.UserInfo.CASH = lastPush.CurrentCash;
            if (!isShow)
            {
                if (HomeScript.Instance)
                {
                    HomeScript.Instance.UpdateUserMoney();
                }

                BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);
                lastPush = null;
            }
        }

        private void AddButtonListener()
        {
            if (btnClose)
            {
                btnClose.onClick.AddListener(BtnCloseClicked);
            }
            if (btnGuide)
            {
                btnGuide.onClick.AddListener(BtnGuideClicked);
            }
            if (btnVinhDanh)
            {
                btnVinhDanh.onClick.AddListener(BtnVinhDanhClicked);
            }
            if (btnHistory)
            {
                btnHistory.onClick.AddListener(BtnHistoryClicked);
            }
            if (btnChat)
            {
                btnChat.onClick.AddListener(BtnChatClicked);
            }
            if (btnBetUp)
            {
                btnBetUp.onClick.AddListener(BtnBetUpClicked);
            }
            if (btnBetDown)
            {
                btnBetDown.onClick.AddListener(BtnBetDownClicked);
            }
            if (btnCancel)
            {
                btnCancel.onClick.AddListener(BtnCancelClicked);
            }
            if (btnAgree)
            {
                btnAgree.onClick.AddListener(BtnAgreeClicked);
            }
            if (btnAllIn)
            {
                btnAllIn.onClick.AddListener(BtnAllInClicked);
            }
            if (btnNan)
            {
                btnNan.onClick.AddListener(BtnNanClicked);
            }
            if (btnSoiCau)
            {
                btnSoiCau.onClick.AddListener(BtnSoiCauClicked);
            }
        }

        private void ResetView()
        {
            toast.gameObject.SetActive(false);
            InteractableAllButtonBets(false);
        }

        /// <summary>
        /// Locks or unlocks every bet control, including each chip and the hidden chip template.
        /// </summary>
        private void InteractableAllButtonBets(bool interactable)
        {
            btnAllIn.interactable = interactable;
            btnAgree.interactable = interactable;
            btnCancel.interactable = interactable;
            btnBetUp.interactable = interactable;
            btnBetDown.interactable = interactable;
            foreach (Transform t in tfLayoutButtonBet)
            {
                t.GetComponent<Button>().interactable = interactable;
            }
        }

        private void BtnCloseClicked()
        {
            Show(false);
        }

        private void BtnGuideClicked()
        {
            popupGuide.Show(true);
        }

        private void BtnVinhDanhClicked()
        {
            popupVinhDanh.Show(true);
        }

        private void BtnHistoryClicked()
        {
            popupHistory.Show(true);
        }

        private void BtnChatClicked()
        {
            popupChat.Show(!popupChat.gameObject.activeSelf);
        }

        /// <summary>
        /// Selecting a side highlights it, zeroes the other side's staged text so that only one
        /// side holds an amount, and opens the chip panel. The staged amount on this side is kept.
        /// </summary>
        private void BtnBetUpClicked()
        {
            btnBetUp.transform.Find("Light").gameObject.SetActive(true);
            btnBetDown.transform.Find("Light").gameObject.SetActive(false);
            bettingButton = 0;
            textUserCoinDown.text = "0";
            tfLayoutBet.gameObject.SetActive(true);
        }

        private void BtnBetDownClicked()
        {
            btnBetUp.transform.Find("Light").gameObject.SetActive(false);
            btnBetDown.transform.Find("Light").gameObject.SetActive(true);
            bettingButton = 1;
            textUserCoinUp.text = "0";
            tfLayoutBet.gameObject.SetActive(true);
        }

        /// <summary>
        /// Adds the chip value to the chosen side's staged text, the only place the running amount
        /// is kept. Commas are stripped before parsing, so "1,500" plus a 500 chip gives 2000,
        /// shown formatted. With no side chosen the click does nothing.
        /// </summary>
        private void BtnBetClicked(long coin)
        {

            if (bettingButton == 0)
            {
                long current = (long)System.Convert.ToDouble(textUserCoinUp.text.Replace(",", string.Empty).Trim());
                current += coin;
                textUserCoinUp.text = Utils.formatNumber(current);
            }
            else if (bettingButton == 1)
            {
                long current = (long)System.Convert.ToDouble(textUserCoinDown.text.Replace(",", string.Empty).Trim());
                current += coin;
                textUserCoinDown.text = Utils.formatNumber(current);
            }
        }

        /// <summary>
        /// Validates and sends the staged bet. A side must be chosen, and the amount must be
        /// positive and within ClientConfig.UserInfo.CASH. Each failure shows a toast or a dialog
        /// and returns.
        /// </summary>
        private void BtnAgreeClicked()
        {
            if (bettingButton < 0)
            {
                toast.Show("Vui lòng chọn một cửa.");
                return;
            }

            long cash = 0;
            byte gate = 0;
            // In the request, side 0 maps to gate 1 and side 1 maps to gate 0.
            if (bettingButton == 0)
            {
                cash = (long)System.Convert.ToDouble(textUserCoinUp.text.Replace(",", string.Empty).Trim());
                gate = 1;
            }
            else if (bettingButton == 1)
            {
                cash = (long)System.Convert.ToDouble(textUserCoinDown.text.Replace(",", string.Empty).Trim());
                gate = 0;
            }

            if (cash <= 0)
            {
                toast.Show("Bạn cần chọn mức cược.");
                return;
            }

            if (ClientConfig.UserInfo.CASH < cash)
            {
                // The dialog's confirm action opens the charging popup when its initializer
                // exists.
                DialogExViewScript.Instance.ShowDialog("Số dư không đủ, vui lòng nạp thêm.", delegate ()
                {
                    if (ChargingBoxInitializer.Instance)
                    {
                        ChargingBoxInitializer.Instance.ShowPopup(true);
                    }
                }, "popup_tittle_thongbao", "popup_ok_dongy", true, DialogExViewScript.depth.nomarl, -1f);
                return;
            }
            // All bet controls stay locked until Response_MBS2 re-enables them, so the stake
            // cannot be changed or sent again while the request is pending.
            InteractableAllButtonBets(false);
            Controller.OnHandleUIEvent("Request_MBS2", gate, cash);
        }

        /// <summary>
        /// Toggled by the Nan button. The result-animation callback reads it to decide whether the
        /// histories and win are shown there or left to the bowl opening.
        /// </summary>
        private bool isNan;
        public bool IsNanEnable()
        {
            return isNan;
        }
        private void BtnNanClicked()
        {
            isNan = !isNan;
            btnNan.GetComponent<Image>().sprite = isNan ? sprBtnNanActived : sprBtnNanNormal;
        }

        private void BtnSoiCauClicked()
        {
            popupSoiCau.Show(true);
        }

        /// <summary>
        /// Handles the reply to a placed bet. On success, the staged amount is added locally to the
        /// user-bet and total texts of the still-chosen side, ahead of the next MBS1 poll, and the
        /// cash is updated. On failure the response's error message is toasted. In both cases the
        /// staged texts are zeroed and the controls unlocked.
        /// </summary>
        private void Response_MBS2(object[] param)
        {
            MBS2_Response response = (MBS2_Response)param[0];
            if (response.ErrorCode == 0)
            {
                if (bettingButton == 0)
                {
                    long totalMoney = Utils.StringToLong(textTotalCoinUp.text);
                    long userBetNumber = Utils.StringToLong(textUserCoinBetedUp.text);
                    // The K check multiplies the parsed number by 1000 to match UpdateCashText,
                    // which shows values of 1,000,000 and up in thousands with a K suffix.
                    if (textUserCoinBetedUp.text.Contains("K"))
                    {
                        userBetNumber = userBetNumber * 1000;
                    }
                    long cash = Utils.StringToLong(textUserCoinUp.text);
                    UpdateCashText(textUserCoinBetedUp, userBetNumber + cash, 0.3f);
                    if (textTotalCoinUp.text.Contains("K"))
                    {
                        totalMoney = totalMoney * 1000;
                    }
                    UpdateCashText(textTotalCoinUp, totalMoney + cash, 0.3f);
                }
                else if (bettingButton == 1)
                {
                    long totalMoney = Utils.StringToLong(textTotalCoinDown.text);
                    long userBetNumber = Utils.StringToLong(textUserCoinBetedDown.text);
                    if (textUserCoinBetedDown.text.Contains("K"))
                    {
                        userBetNumber = userBetNumber * 1000;
                    }
                    long cash = Utils.StringToLong(textUserCoinDown.text);
                    UpdateCashText(textUserCoinBetedDown, userBetNumber + cash, 0.3f);
                    if (textTotalCoinDown.text.Contains("K"))
                    {
                        totalMoney = totalMoney * 1000;
                    }
                    UpdateCashText(textTotalCoinDown, totalMoney + cash, 0.3f);
                }
                // Cash comes from the response rather than being reduced locally by the stake.
                ClientConfig.UserInfo.CASH = response.CurrentCash;
            }
            else
            {
                toast.Show(response.ErrorMsg);
            }
            textUserCoinUp.text = "0";
            textUserCoinDown.text = "0";
            InteractableAllButtonBets(true);
            if (HomeScript.Instance)
            {
                HomeScript.Instance.UpdateUserMoney();
            }
            BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);
        }

        /// <summary>
        /// Clears the chosen side, so later polls take the no-side path. Nothing is sent.
        /// </summary>
        private void BtnCancelClicked()
        {
            bettingButton = -1;
            textUserCoinUp.text = "0";
            textUserCoinDown.text = "0";
            btnBetUp.transform.Find("Light").gameObject.SetActive(false);
            btnBetDown.transform.Find("Light").gameObject.SetActive(false);
            tfLayoutBet.gameObject.SetActive(false);
        }

        /// <summary>
        /// Replaces the staged amount with the whole current cash rather than adding to it. With no
        /// side chosen it does nothing.
        /// </summary>
        private void BtnAllInClicked()
        {
            if (bettingButton == 0)
            {
                textUserCoinUp.text = Utils.formatNumber(ClientConfig.UserInfo.CASH);
            }
            else if (bettingButton == 1)
            {
                textUserCoinDown.text = Utils.formatNumber(ClientConfig.UserInfo.CASH);
            }
        }

        /// <summary>
        /// Holds one running tween per Text, so that a new update can stop the previous one for the
        /// same label.
        /// </summary>
        private Dictionary<Text, Tweener> cashTweens = new Dictionary<Text, Tweener>();
        /// <summary>
        /// Tweens a label from the number it shows to newCash. Values of 1,000,000 or more are
        /// shown divided by 1000 with a K suffix, so 2,500,000 tweens to 2500 and ends as 2500
        /// formatted plus K.
        /// </summary>
        void UpdateCashText(Text text, long newCash, float duration = 0.3f)
        {
            if (cashTweens.ContainsKey(text))
            {
                // Killed without completing, so its OnComplete does not write its final value over
                // the new tween.
                cashTweens[text].Kill(false);
            }
            long shownCash = newCash;
            string unit = string.Empty;
            if (shownCash >= 1000000)
            {
                shownCash = shownCash / 1000;
                unit = "K";
            }
            // The tween starts from whatever number the text currently shows, in the new value's
            // unit: a plain number that turns to thousands is divided by 1000 first, and thousands
            // that turn plain are multiplied by 1000.
            long startValue = Utils.StringToLong(text.text);
            if (unit == "K" && !text.text.Contains("K"))
            {
                startValue = startValue / 1000;
            }
            else if (unit == string.Empty && text.text.Contains("K"))
            {
                startValue = startValue * 1000;
            }
            // startValue is the tweened variable itself. Each update formats it with the unit, and
            // completion writes shownCash exactly so that the label ends on the target.
            Tweener tweener = DOTween.To(() => startValue, x => startValue = x, shownCash, duration).OnUpdate(delegate ()
            {
                text.text = string.Format("{0}{1}", Utils.formatNumber(startValue), unit);
            }).OnComplete(delegate ()
            {
                text.text = string.Format("{0}{1}", Utils.formatNumber(shownCash), unit);
            });
            if (cashTweens.ContainsKey(text))
            {
                cashTweens[text] = tweener;
            }
            else
            {
                cashTweens.Add(text, tweener);
            }
        }
    }
}
