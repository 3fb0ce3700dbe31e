using System.Collections;
using AppConfig;
using AssetBundles;
using Co;
using CoUp.View;
using DG.Tweening;
using GameProtocol.BSF;
using UnityEngine;
using UnityEngine.UI;
using Utilites;
using View.DialogEx;

namespace View.GamePlay.TaiXiu
{
    /// <summary>
    /// The Tai Xiu table. A round takes bets on the 29 doors while the countdown runs, then the
    /// dealer shakes, the result opens the dice and lights the winning doors, the losing chips go
    /// to the dealer and the winning ones, with the dealer's payout, to their owners. The player
    /// sits in seat 0 and the others in the next seats, in the order the server lists them.
    /// </summary>
    public class TaiXiuViewScript : CoreBase.ScreenScript
    {
        /// <summary>
        /// Set in Awake and cleared when the screen is destroyed.
        /// </summary>
        public static TaiXiuViewScript Instance;

        // The table's states, as the server sends them.
        private const byte STATE_BETTING = 0;
        private const byte STATE_SHAKING = 1;
        private const byte STATE_RESULT = 2;

        private const int DOOR_COUNT = 29;

        // The chips come from this startup pool of the scene's ObjectPool; 2 and 9 hold the
        // history rows.
        private const int POOL_CHIP = 0;

        // The values of btnChips, in order; each has its sprite in AtlasTaiXiu.
        private static readonly long[] CHIP_VALUES = { 100, 1000, 5000, 10000, 50000, 100000 };

        [SerializeField] private DoorBettingManager doorBettingManager;
        [SerializeField] private TaiXiuPlayerManager playerManager;
        [SerializeField] private CountTime countTime;
        [SerializeField] private BackgroundAnimation backgroundAnimation;
        [SerializeField] private HistoryResultView historyResultView;
        [SerializeField] private TaiXiuHistoryViewScript historyView;
        [SerializeField] private Image[] imgDices;
        [SerializeField] private Text txtSession;
        [SerializeField] private Text txtResult;
        [SerializeField] private UIButton[] btnChips;
        [SerializeField] private UIButton btnBack;
        [SerializeField] private UIButton btnHistory;
        [SerializeField] private UIButton btnResultHistory;
        [SerializeField] private InputField inputChat;
        [SerializeField] private UIButton btnChat;

        private AtlasTaiXiu atlasTaiXiu;
        private Transform tranDealer;
        private byte gameState = STATE_RESULT;
        private long remainTime;
        private long chipValue;
        private Coroutine coroutineShake;

        #region OVERRIDE_METHOD

        protected override Interface.IController CreateController()
        {
            return new Controller.GamePlay.TaiXiu.TaiXiuController(this);
        }

        protected override void InitGameScriptInAwake()
        {
            Instance = this;
            base.InitGameScriptInAwake();
            atlasTaiXiu = GetComponent<AtlasTaiXiu>();
            tranDealer = backgroundAnimation.transform.Find("Background/Dealer");
            RegisterUpdateEvent(ShowErrorDialog);
            RegisterUpdateEvent(Response_JoinTableBSF0);
            RegisterUpdateEvent(Response_BettingBSF1);
            RegisterUpdateEvent(Push_BettingBSF2);
            RegisterUpdateEvent(Push_NewRoundBSF3);
            RegisterUpdateEvent(Push_ResultBSF4);
            RegisterUpdateEvent(Push_PlayersBSF5);
            RegisterUpdateEvent(Push_ChatBSF9);
            AddListeners();
            SelectChip(0);
        }

        protected override void InitGameScriptInStart()
        {
            playerManager.ClearAllPlayerInfo();
            // The controller joins the table as it starts.
            base.InitGameScriptInStart();
            ShowResultHistory();
        }

        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
            Instance = null;
        }

        #endregion

        #region ADD_LISTENER

        private void AddListeners()
        {
            // Each lambda keeps its own copy of the index. btnChips needs an entry per chip value.
            for (int i = 0; i < CHIP_VALUES.Length; i++)
            {
                int index = i;
                btnChips[i].GetComponentInChildren<Text>().text = MoneyHelper.FormatRelativelyWithoutUnit(CHIP_VALUES[i]);
                btnChips[i].onClick.AddListener(() => SelectChip(index));
            }
            btnBack.onClick.AddListener(BtnBackClick);
            btnHistory.onClick.AddListener(BtnHistoryClick);
            btnResultHistory.onClick.AddListener(ShowResultHistory);
            btnChat.onClick.AddListener(BtnChatClick);
        }

        #endregion

        #region ATLAS

        public Sprite GetAtlas(long money)
        {
            return atlasTaiXiu.GetSprChip(money);
        }

        public void GetAtlasDice(Image img, byte dice)
        {
            atlasTaiXiu.GetSpriteDices(img, dice);
        }

        #endregion

        #region EVENTS_BUTTON

        /// <summary>
        /// The chosen chip's button is the one that cannot be pressed.
        /// </summary>
        private void SelectChip(int index)
        {
            chipValue = CHIP_VALUES[index];
            for (int i = 0; i < CHIP_VALUES.Length; i++)
            {
                btnChips[i].interactable = i != index;
            }
        }

        /// <summary>
        /// Bets the chosen chip on the door. Nothing is sent outside the betting time or when the
        /// player's cash is below the chip.
        /// </summary>
        public void RequestBetting(int doorIndex)
        {
            if (gameState != STATE_BETTING)
            {
                DialogExViewScript.Instance.ShowNotification("Chưa đến thời gian đặt cược.");
                return;
            }
            if (ClientConfig.UserInfo.CASH < chipValue)
            {
                DialogExViewScript.Instance.ShowDialog("Số tiền không đủ để đặt cược. Vui lòng nạp thêm tiền!");
                return;
            }
            Controller.OnHandleUIEvent("Request_BettingBSF1", (byte)doorIndex, chipValue);
        }

        private void BtnBackClick()
        {
            Controller.OnHandleUIEvent("Request_LeaveTableBSF6");
            LoadAssetBundle.LoadScene(TagAssetBundle.Tag_Scene.TAG_SCENE_HOME, TagAssetBundle.SceneName.HOME_SCENE, null, 0.2f);
        }

        private void BtnHistoryClick()
        {
            historyView.gameObject.SetActive(true);
            historyView.OpenHistory();
        }

        /// <summary>
        /// Opens the results strip, or fills it again: the rows of the last opening go back to the
        /// pool first, as its close does.
        /// </summary>
        private void ShowResultHistory()
        {
            ObjectPool.RecycleAll(ObjectPool.instance.startupPools[9].prefab);
            historyResultView.gameObject.SetActive(true);
            historyResultView.OpenHistory();
        }

        private void BtnChatClick()
        {
            string message = inputChat.text.Trim();
            if (message.Length == 0)
            {
                return;
            }
            Controller.OnHandleUIEvent("Request_ChatBSF9", message);
            inputChat.text = string.Empty;
        }

        #endregion

        #region STATE

        /// <summary>
        /// 0: a new round takes bets for remainTime seconds; 1: the bets are closed and the dealer
        /// shakes (CountTime calls this at the end of the countdown).
        /// </summary>
        public void ShowState(byte state)
        {
            gameState = state;
            switch (state)
            {
                case STATE_BETTING:
                    ResetTable();
                    countTime.CountDownTime(remainTime, true);
                    DialogExViewScript.Instance.ShowNotification("Bắt đầu đặt cược");
                    break;
                case STATE_SHAKING:
                    countTime.StopCountTime();
                    DialogExViewScript.Instance.ShowNotification("Dừng đặt cược");
                    coroutineShake = StartCoroutine(backgroundAnimation.AnimationXocDia());
                    break;
            }
        }

        /// <summary>
        /// Hiding the doors' highlight also clears their stake labels.
        /// </summary>
        private void ResetTable()
        {
            doorBettingManager.HideEffectDoor();
            txtResult.text = string.Empty;
        }

        private void ShowDices(byte[] dices)
        {
            int sum = 0;
            for (int i = 0; i < 3; i++)
            {
                GetAtlasDice(imgDices[i], dices[i]);
                sum += dices[i];
            }
            string side = dices[0] == dices[1] && dices[1] == dices[2] ? "Tam " + dices[0] : sum >= 11 ? "Tài" : "Xỉu";
            txtResult.text = string.Format("{0} - {1} - {2} = {3} {4}", dices[0], dices[1], dices[2], sum, side);
        }

        #endregion

        #region PLAYERS

        /// <summary>
        /// The seat where the player's chips land, or null for a player without a seat.
        /// </summary>
        public Transform GetPlayer(string name)
        {
            TaiXiuPlayerView player = playerManager.GetPlayerByName(name);
            return player != null ? player.GetTranParent() : null;
        }

        private void ShowPlayers(string[] usernames, long[] cashes, string[] avatars)
        {
            playerManager.ClearAllPlayerInfo();
            int seat = 1;
            for (int i = 0; i < usernames.Length; i++)
            {
                // Players beyond the last seat stay at the table without one.
                TaiXiuPlayerView view = playerManager.GetPlayerByPos(usernames[i] == ClientConfig.UserInfo.UNAME ? 0 : seat++);
                if (view != null)
                {
                    view.FillBasicInfo(usernames[i], cashes[i], avatars[i]);
                }
            }
        }

        private void UpdatePlayerMoney(string username, long money)
        {
            TaiXiuPlayerView view = playerManager.GetPlayerByName(username);
            if (view != null)
            {
                view.UpdateMoney(money);
            }
        }

        /// <summary>
        /// A chip of that value flies from a point to a random spot on the door and stays there
        /// as the owner's.
        /// </summary>
        private void ThrowChip(Transform from, string owner, DoorBettingView door, long money)
        {
            GameObject chipObject = ObjectPool.Spawn(ObjectPool.instance.startupPools[POOL_CHIP].prefab, from, Vector3.zero, Quaternion.identity);
            ChipPlayerInfo chip = chipObject.GetComponent<ChipPlayerInfo>();
            chip.OWNER = owner;
            chip.Init(money);
            chipObject.transform.SetParent(door.transform);
            chipObject.transform.DOLocalMove(door.GetPos(), 0.5f).SetEase(Ease.Linear);
            door.listChipInDoor.Add(chip);
        }

        /// <summary>
        /// A player without a seat throws from the seats' side of the table.
        /// </summary>
        private Transform GetThrowPoint(string owner)
        {
            Transform seat = GetPlayer(owner);
            return seat != null ? seat : playerManager.transform;
        }

        #endregion

        #region HANDLE_EVENT

        private void ShowErrorDialog(params object[] param)
        {
            DialogExViewScript.Instance.ShowDialog((string)param[0]);
        }

        /// <summary>
        /// The table as it is when the player sits down: the round, its state, the doors' totals
        /// and own bets, and the players.
        /// </summary>
        private void Response_JoinTableBSF0(params object[] param)
        {
            BSF0_Response response = (BSF0_Response)param[0];
            ClientConfig.UserInfo.CASH = response.CurrentCash;
            ShowPlayers(response.Usernames, response.Cashes, response.Avatars);
            txtSession.text = string.Format("#{0}", response.GameSession);
            remainTime = response.RemainTime;
            if (response.GameState == STATE_RESULT)
            {
                gameState = STATE_RESULT;
                countTime.StopCountTime();
                ShowDices(response.Dices);
                return;
            }
            ResetTable();
            ShowState(response.GameState);
            for (int i = 0; i < DOOR_COUNT; i++)
            {
                DoorBettingView door = doorBettingManager.GetDoorBetByPos(i);
                door.UpdateTotalMoney(response.DoorTotals[i]);
                door.UpdateMyBet(response.MyBets[i]);
            }
        }

        private void Response_BettingBSF1(params object[] param)
        {
            BSF1_Response response = (BSF1_Response)param[0];
            ClientConfig.UserInfo.CASH = response.CurrentCash;
            UpdatePlayerMoney(ClientConfig.UserInfo.UNAME, response.CurrentCash);
            DoorBettingView door = doorBettingManager.GetDoorBetByPos(response.Slot);
            door.UpdateTotalMoney(response.DoorTotal);
            door.UpdateMyBet(response.CashBet);
            ThrowChip(GetThrowPoint(ClientConfig.UserInfo.UNAME), ClientConfig.UserInfo.UNAME, door, response.CashBet);
        }

        private void Push_BettingBSF2(params object[] param)
        {
            BSF2_Push push = (BSF2_Push)param[0];
            UpdatePlayerMoney(push.Username, push.CurrentCash);
            DoorBettingView door = doorBettingManager.GetDoorBetByPos(push.Slot);
            door.UpdateTotalMoney(push.DoorTotal);
            ThrowChip(GetThrowPoint(push.Username), push.Username, door, push.CashBet);
        }

        private void Push_NewRoundBSF3(params object[] param)
        {
            BSF3_Push push = (BSF3_Push)param[0];
            txtSession.text = string.Format("#{0}", push.GameSession);
            remainTime = push.RemainTime;
            ShowState(STATE_BETTING);
        }

        private void Push_ResultBSF4(params object[] param)
        {
            StartCoroutine(IEShowResult((BSF4_Push)param[0]));
        }

        private void Push_PlayersBSF5(params object[] param)
        {
            BSF5_Push push = (BSF5_Push)param[0];
            ShowPlayers(push.Usernames, push.Cashes, push.Avatars);
        }

        private void Push_ChatBSF9(params object[] param)
        {
            BSF9_Push push = (BSF9_Push)param[0];
            TaiXiuPlayerView view = playerManager.GetPlayerByName(push.Username);
            if (view != null)
            {
                view.PlayerChat(push.Message);
            }
        }

        #endregion

        #region COROUTINE

        /// <summary>
        /// Waits for the shaking to end, opens the dice (AnimOpenDice runs 5.5 s beside this),
        /// lights the winning doors, gathers the losing chips to the dealer, throws the payouts
        /// onto the winning doors and sends their chips to the owners, then shows the new cash.
        /// </summary>
        private IEnumerator IEShowResult(BSF4_Push result)
        {
            if (gameState == STATE_BETTING)
            {
                ShowState(STATE_SHAKING);
            }
            gameState = STATE_RESULT;
            if (coroutineShake != null)
            {
                yield return coroutineShake;
            }
            StartCoroutine(backgroundAnimation.AnimOpenDice());
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(.5f));
            ShowDices(result.Dices);

            // Slots 29-34 and 35-40 are a double and a triple on the single doors 0-5.
            bool[] doorWin = new bool[DOOR_COUNT];
            for (int i = 0; i < result.WinSlots.Length; i++)
            {
                int slot = result.WinSlots[i];
                doorWin[slot < 29 ? slot : slot < 35 ? slot - 29 : slot - 35] = true;
            }
            for (int i = 0; i < DOOR_COUNT; i++)
            {
                if (doorWin[i])
                {
                    doorBettingManager.GetDoorBetByPos(i).ShowEffect(true);
                }
            }
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1.5f));

            for (int i = 0; i < DOOR_COUNT; i++)
            {
                if (!doorWin[i])
                {
                    StartCoroutine(doorBettingManager.GetDoorBetByPos(i).GatherChipToDealer(tranDealer));
                }
            }
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1f));

            for (int i = 0; i < result.Pays.Length; i++)
            {
                ThrowChip(tranDealer, result.Pays[i].Username, doorBettingManager.GetDoorBetByPos(result.Pays[i].Slot), result.Pays[i].Cash);
            }
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(.5f));

            for (int i = 0; i < DOOR_COUNT; i++)
            {
                if (doorWin[i])
                {
                    StartCoroutine(doorBettingManager.GetDoorBetByPos(i).MoveChipToPlayerWin());
                }
            }
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(.5f));

            for (int i = 0; i < result.Players.Length; i++)
            {
                PlayerWinLose player = result.Players[i];
                UpdatePlayerMoney(player.Username, player.CurrentCash);
                if (player.Username == ClientConfig.UserInfo.UNAME)
                {
                    ClientConfig.UserInfo.CASH = player.CurrentCash;
                    if (player.WinCash > 0)
                    {
                        DialogExViewScript.Instance.ShowNotification("Thắng " + MoneyHelper.FormatNumberAbsolute(player.WinCash));
                    }
                }
            }
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1f));

            // The paid chips end at the seats and go back to the pool with the rest.
            ObjectPool.RecycleAll(ObjectPool.instance.startupPools[POOL_CHIP].prefab);
            if (historyResultView.gameObject.activeSelf)
            {
                ShowResultHistory();
            }
        }

        #endregion

        #region NETWORK

        protected override void OpenReconnecting(params object[] parameters)
        {
            base.OpenReconnecting(parameters);
            DialogExViewScript.Instance.ShowLoading(true);
        }

        protected override void HideReconnecting(params object[] parameters)
        {
            base.HideReconnecting(parameters);
            DialogExViewScript.Instance.ShowLoading(false);
        }

        protected override void OpenRetryPopup(params object[] parameters)
        {
            base.OpenRetryPopup(parameters);
            DialogExViewScript.Instance.ShowLoading(false);
            Network.Network.StartNetwork();
        }

        #endregion
    }
}
