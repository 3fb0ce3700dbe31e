// The start's scene table: what the game's scenes and prefabs hold, since engine scenes are not
// written. Each scene names its root behaviours; the rest says how many entries the serialized
// lists hold, which objects start hidden, which fields sit inside which container, and which
// animator states loop, as the scenes and prefabs would have them.
using System;
using BrareVo;
using BrareVo.CaoThap;
using BrareVo.Home;
using BrareVo.Home.AccountBox;
using BrareVo.Home.ChargingBox;
using BrareVo.Home.ChatBox;
using BrareVo.Home.EventBox;
using BrareVo.Home.IAP;
using BrareVo.Home.Inbox;
using BrareVo.Home.View;
using BrareVo.Home.Wheel;
using BrareVo.Lobby.Policy;
using BrareVo.Lobby.View;
using BrareVo.LoginScene.View;
using BrareVo.MiniPoker;
using BrareVo.Pokemon;
using BrareVo.TrenDuoi;
using BravaTia.Splash.View;
using Co;
using UnityEngine;
using UnityEngine.UI;
using View.DialogEx;
using View.GamePlay.DuaCho;
using View.GamePlay.Slot;
using View.GamePlay.TaiXiu;

/// <summary>
/// These methods register counts, nestings and setup callbacks with Engine. Program calls Add once,
/// before it loads the splash scene.
/// </summary>
public static class Scenes
{
    public const string SPLASH_SCENE = "SPLASH_SCENE";

    public static void Add()
    {
        // The splash scene's four root behaviours; Program loads this scene first through
        // SPLASH_SCENE. The other six scene names are written as literals and match the members of
        // TagAssetBundle.SceneName one for one.
        Engine.AddScene(SPLASH_SCENE, typeof(MonoInstance), typeof(LoadAssetBundle), typeof(DialogExViewScript), typeof(SplashScript));
        Engine.AddScene("LOGIN_SCENE", typeof(LoginSceneViewScript));
        Engine.AddScene("DOG_RACING_SCENE", typeof(ObjectPool), typeof(AccountBoxInitializer), typeof(ChargingBoxInitializer), typeof(RacingDogView));
        Engine.AddScene("HOME_SCENE", typeof(ObjectPool), typeof(HomeScript), typeof(LobbyButtonManager), typeof(ButtonMiniGameScript),
            typeof(SettingController), typeof(EventViewScript), typeof(AccountBoxInitializer), typeof(ChargingBoxInitializer),
            typeof(ChatInitializer), typeof(InboxInitializer), typeof(SpinWheelInitializer), typeof(WelvaToInitializer),
            typeof(IAPManager), typeof(Msg0PushScript), typeof(Moregame));
        Engine.AddScene("POKEMON_SCENE", typeof(ObjectPool), typeof(PokemonScript), typeof(AccountBoxInitializer), typeof(ChargingBoxInitializer));
        Engine.AddScene("ANGRYBIRD_SCENE", typeof(ObjectPool), typeof(SlotAngryBirdViewScript), typeof(AccountBoxInitializer), typeof(ChargingBoxInitializer));
        // Besides the login scene, TAIXIU_SCENE is the only scene here that lists no
        // AccountBoxInitializer or ChargingBoxInitializer.
        Engine.AddScene("TAIXIU_SCENE", typeof(ObjectPool), typeof(TaiXiuViewScript));
        // Set once for the ObjectPool type, so every scene above that lists ObjectPool gets a pool
        // list of 12 entries. Lobby sets up entry 8 by index, so this count must stay above 8.
        Engine.SetCount(typeof(ObjectPool), "startupPools", 12);
        Login();
        Lobby();
        AccountBox();
        ChargingBox();
        MiniPoker();
        CaoThap();
        TrenDuoi();
        Pokemon();
        AngryBird();
        TaiXiu();
    }

    /// <summary>
    /// For each named field of owner, registers a callback that calls SetActive(false) on the
    /// GameObject Engine hands it. With no field names, nothing is registered.
    /// </summary>
    private static void Hidden(Type owner, params string[] fields)
    {
        foreach (string field in fields)
        {
            Engine.SetUp(owner, field, go => go.SetActive(false));
        }
    }

    /// <summary>
    /// Registers one callback for the field that adds an empty child GameObject per name, in the
    /// order given. For example, the aces call in CaoThap gives tfCardAces three children, imgAce0
    /// to imgAce2. The children carry no components, so places that need a Text use SetUp directly,
    /// as the lobby's pool prefab does.
    /// </summary>
    private static void Children(Type owner, string field, params string[] names)
    {
        Engine.SetUp(owner, field, go =>
        {
            foreach (string name in names)
            {
                new GameObject(name).transform.SetParent(go.transform);
            }
        });
    }

    /// <summary>
    /// An icon's picture, as the text it reads.
    /// </summary>
    private static void Label(GameObject go, string text)
    {
        // The child is always named "Text" and holds only a Text component, so each call adds one
        // more child even if the object already has one.
        GameObject label = new GameObject("Text");
        label.AddComponent<Text>().text = text;
        label.transform.SetParent(go.transform);
    }

    /// <summary>
    /// Builds the names Engine uses for list entries: Entries("columns", 5) gives "columns[0]"
    /// through "columns[4]". A count of zero gives an empty array, and a negative count makes the
    /// array allocation throw.
    /// </summary>
    private static string[] Entries(string field, int count)
    {
        string[] entries = new string[count];
        for (int i = 0; i < count; i++)
        {
            entries[i] = field + "[" + i + "]";
        }
        return entries;
    }

    /// <summary>
    /// A popup whose parts sit in its container, closed (scaled to zero) behind a hidden blocker.
    /// </summary>
    private static void ClosedPopup(Type owner)
    {
        // Three registrations on the same owner: bgHide starts inactive, the container starts at
        // scale zero, and the container is passed to Engine.Nest with "*". A type that also nests
        // something under bgHide, as SettingController does, registers that separately.
        Hidden(owner, "bgHide");
        Engine.SetUp(owner, "container", go => go.transform.localScale = Vector3.zero);
        Engine.Nest(owner, "container", "*");
    }

    private static void Login()
    {
        // The login and register forms start inactive. Each form then gets its own forget-password
        // button nested inside it, separate from the main one in widgetMainButtons.
        Hidden(typeof(LoginSceneViewScript), "_loginScript", "_registerScript");
        Engine.Nest(typeof(LoginSceneViewScript), "widgetMainButtons", "btnPlayNow", "btnOpenLogin", "btnOpenRegister", "btnMainLoginFB", "btnMainForgetPass");
        Engine.Nest(typeof(LoginSceneViewScript), "_loginScript", "btnLoginForgetPass");
        Engine.Nest(typeof(LoginSceneViewScript), "_registerScript", "btnRegisterForgetPass");
        // The forms' Facebook buttons are their own; the scene's two fields stay unset.
        Engine.LeaveEmpty(typeof(LoginSceneViewScript), "btnLoginFB");
        Engine.LeaveEmpty(typeof(LoginSceneViewScript), "btnRegisterFB");
        // RacingDogView is a root of DOG_RACING_SCENE. Its _changeNickname object and the nickname
        // popup's blocker both start inactive.
        Hidden(typeof(RacingDogView), "_changeNickname");
        Hidden(typeof(ChangeNickNameScript), "bgHide");
    }

    private static void Lobby()
    {
        // Registered before ClosedPopup hides bgHide, so the settings blocker carries a btnBgHide
        // child while it starts inactive.
        Engine.Nest(typeof(SettingController), "bgHide", "btnBgHide");
        ClosedPopup(typeof(SettingController));
        // The on and off icons, labelled as they read.
        Engine.SetUp(typeof(SettingController), "soundOnObj", go => Label(go, "Âm thanh: bật"));
        Engine.SetUp(typeof(SettingController), "soundOffObj", go => Label(go, "Âm thanh: tắt"));
        Engine.SetUp(typeof(SettingController), "musicOnObj", go => Label(go, "Nhạc: bật"));
        Engine.SetUp(typeof(SettingController), "musicOffObj", go => Label(go, "Nhạc: tắt"));
        // The policy popup gets only the nesting part of ClosedPopup; its container is not scaled
        // to zero and no blocker is hidden here.
        Engine.Nest(typeof(PopupPolicy), "container", "*");
        ClosedPopup(typeof(WelvaToScript));
        // The more-games feed that ships with the start.
        Engine.SetUp(typeof(Moregame), "icon", go => go.transform.parent.GetComponent<Moregame>().ANDROID_URL =
            new Uri(System.IO.Path.Combine(AppContext.BaseDirectory, "moregames.xml")).AbsoluteUri);
        Engine.LeaveEmpty(typeof(ButtonMiniGameScript), "caoThapScript");
        Engine.LeaveEmpty(typeof(ButtonMiniGameScript), "miniPokerScript");
        // Twelve wheel slots, each nested by its entry name under wheel. The count here and the
        // count given to Entries go together.
        Engine.SetCount(typeof(SpinWheel), "lstSlotItems", 12);
        Engine.Nest(typeof(SpinWheel), "wheel", Entries("lstSlotItems", 12));
        ClosedPopup(typeof(SpinWheel));
        ClosedPopup(typeof(ChatViewScript));
        ClosedPopup(typeof(InboxScript));
        // Pool entry 8 is picked by index, and its prefab gets two Text children named txtTime and
        // txtTitle. Which prefab this is depends on the order of startupPools, which Add sizes to
        // 12.
        Engine.SetUp(typeof(ObjectPool), "startupPools[8].prefab", go =>
        {
            new GameObject("txtTime").AddComponent<Text>().transform.SetParent(go.transform);
            new GameObject("txtTitle").AddComponent<Text>().transform.SetParent(go.transform);
        });
    }

    private static void AccountBox()
    {
        // Both VIP lists hold 5 entries and both history lists hold 3. The three goCategories
        // entries are each given a holder below.
        Engine.SetCount(typeof(VipViewScript), "listVip", 5);
        Engine.SetCount(typeof(VipViewScript), "IconVipSprites", 5);
        Engine.SetCount(typeof(HistoryViewScript), "BtnCategories", 3);
        Engine.SetCount(typeof(HistoryViewScript), "goCategories", 3);
        Engine.SetCount(typeof(SafeboxViewScript), "listMoneyValues", 4);
        Engine.SetCount(typeof(ChangeAvatarScript), "listAvatars", 6);
        // Each account tab gets its view object nested inside it; the safebox callback below
        // relies on _safebox being findable by name.
        Engine.Nest(typeof(AccountBoxViewScript), "goTabProfile", "_profile");
        Engine.Nest(typeof(AccountBoxViewScript), "goTabVIP", "_vip");
        Engine.Nest(typeof(AccountBoxViewScript), "goTabSecure", "_secure");
        Engine.Nest(typeof(AccountBoxViewScript), "goTabSafebox", "_safebox");
        Engine.Nest(typeof(AccountBoxViewScript), "goTabHistory", "_history");
        ClosedPopup(typeof(AccountBoxViewScript));
        // The deposit and withdraw parts sit in their own tab objects. The withdraw tab starts
        // inactive (registered below), so the deposit tab is the one left active.
        Engine.Nest(typeof(SafeboxViewScript), "goTabDeposit", "inputDepositCash", "btnDepositAll", "btnDepositSubmit", "btnDepositCancel");
        Engine.Nest(typeof(SafeboxViewScript), "goTabWithdraw", "inputWithdrawCash", "inputWithdrawOTP", "btnWithdrawAll", "btnWithdrawGetOTP", "btnWithdrawSubmit", "btnWithdrawCancel");
        // One holder per history category, indexes 0 to 2, which fit the three entries of
        // goCategories set above.
        Engine.Nest(typeof(HistoryViewScript), "goCategories[0]", "holderExchanger");
        Engine.Nest(typeof(HistoryViewScript), "goCategories[1]", "holderCharging");
        Engine.Nest(typeof(HistoryViewScript), "goCategories[2]", "holderTransfer");
        Engine.Nest(typeof(SecureViewScript), "goOTP", "inputOTP");
        Hidden(typeof(SafeboxViewScript), "goTabWithdraw");
        // The amounts and labels of the safebox's preset buttons (the safebox is made before its tab).
        Engine.SetUp(typeof(AccountBoxViewScript), "goTabSafebox", go =>
        {
            // Index i of both arrays goes with listMoneyValues[i]; for example, entry 3 gets cash
            // 1000000 and the label "+1M". listMoneyValues holds 4 entries (set above), and a
            // larger count would run past these arrays.
            long[] amounts = { 10000, 50000, 100000, 1000000 };
            string[] labels = { "+10K", "+50K", "+100K", "+1M" };
            // The safebox view is found by the name _safebox among the children of the tab's
            // parent, and its list is read from there.
            System.Collections.Generic.List<SafeboxItemScript> items = go.transform.parent.Find("_safebox").GetComponent<SafeboxViewScript>().listMoneyValues;
            for (int i = 0; i < items.Count; i++)
            {
                items[i].cash = amounts[i];
                Text label = new GameObject("txtValue").AddComponent<Text>();
                label.text = labels[i];
                label.transform.SetParent(items[i].transform);
            }
        });
        // The empty-history notice gets its text first and is then made inactive.
        Engine.SetUp(typeof(HistoryViewScript), "goNoData", go =>
        {
            Text label = new GameObject("txtNoData").AddComponent<Text>();
            label.text = "Không có dữ liệu";
            label.transform.SetParent(go.transform);
            go.SetActive(false);
        });
        ClosedPopup(typeof(ChangeAvatarScript));
        ClosedPopup(typeof(ChangePasswordScript));
    }

    private static void ChargingBox()
    {
        // Three telcos, six charging kinds and six cashout kinds; the Nest calls below name each
        // of the six entries of both lists.
        Engine.SetCount(typeof(SmsSelectTelcoScript), "listTelco", 3);
        Engine.SetCount(typeof(PaymentViewScript), "listKindOfCharging", 6);
        Engine.SetCount(typeof(ExchangeViewScript), "listKidOfCashout", 6);
        Engine.Nest(typeof(ChargingBoxViewScript), "goTabPayment", "_payment");
        ClosedPopup(typeof(ChargingBoxViewScript));
        // All six charging kinds sit in the telecom card tab together with the card inputs and
        // submit button.
        Engine.Nest(typeof(PaymentViewScript), "goPaymentTelcom", "listKindOfCharging[0]", "listKindOfCharging[1]", "listKindOfCharging[2]", "listKindOfCharging[3]", "listKindOfCharging[4]", "listKindOfCharging[5]", "dropdownTelcom", "inputCardNum", "inputCardSerial", "btnSubmitTelcom");
        Engine.Nest(typeof(PaymentViewScript), "goGiftCode", "inputGiftcode", "inputCaptcha", "imgCaptcha", "btnGetCaptcha", "btnSubmitGiftcode");
        Engine.Nest(typeof(PaymentViewScript), "goSMS", "smsPackageHolder");
        Engine.Nest(typeof(PaymentViewScript), "goIAPGoogle", "iapGoogleHolder");
        Engine.Nest(typeof(PaymentViewScript), "goIAPApple", "iapAppleHolder");
        Engine.Nest(typeof(ExchangeViewScript), "goExchangeTelcom", "listKidOfCashout[0]", "listKidOfCashout[1]", "listKidOfCashout[2]", "listKidOfCashout[3]", "listKidOfCashout[4]", "listKidOfCashout[5]", "exchangeTelcomHolder");
        Engine.Nest(typeof(ExchangeViewScript), "goExchangeItem", "exchangeItemHolder");
        ClosedPopup(typeof(SmsSelectTelcoScript));
        // These four tabs get their view scripts added by the setup callback rather than listed as
        // root behaviours. Each one is made inactive right after its script is added.
        Engine.SetUp(typeof(ChargingBoxViewScript), "goTabExchange", go => { go.AddComponent<ExchangeViewScript>(); go.SetActive(false); });
        Engine.SetUp(typeof(ChargingBoxViewScript), "goTabAgency", go => { go.AddComponent<AgencyViewScript>(); go.SetActive(false); });
        Engine.SetUp(typeof(ChargingBoxViewScript), "goTabAgencyTransfer", go => { go.AddComponent<AgencyTransferViewScript>(); go.SetActive(false); });
        Engine.SetUp(typeof(ChargingBoxViewScript), "goTabTransfer", go => { go.AddComponent<TransferViewScript>(); go.SetActive(false); });
    }

    private static void MiniPoker()
    {
        // The popups of the mini-games: their parts sit in the container that opens and closes.
        Engine.Nest(typeof(BrareVo.MiniPoker.PopupScript), "container", "*");
        // Five reel columns and a 52-card deck of sprites; the 5 matches the Entries call below.
        Engine.SetCount(typeof(MiniPokerScript), "columns", 5);
        Engine.SetCount(typeof(MiniPokerScript), "sprCards", 52);
        Engine.SetCount(typeof(MiniPokerWinEffect), "sprEffects", 10);
        // Everything of the game sits in inGame. The columns container is then addressed by the
        // path inGame/columns to receive its five entries.
        Engine.Nest(typeof(MiniPokerScript), "inGame", "toast", "btnClose", "btnSpin", "btnHistory", "btnVinhDanh", "btnGuide", "textJackpot", "imgEventX4",
            "winEffect", "spinTextEffect", "popupGuide", "popupHistory", "popupVinhDanh", "effectJackpot", "btnPays", "btnAutoSpin");
        Engine.Nest(typeof(MiniPokerScript), "inGame/columns", Entries("columns", 5));
        Children(typeof(MiniPokerScript), "btnPays", "btnPay");
        Children(typeof(MiniPokerScript), "btnAutoSpin", "Image");
        // The jackpot event image of MiniPoker and the slots reads "x4".
        Engine.SetUp(typeof(MiniPokerScript), "imgEventX4", go => Label(go, "x4"));
        // Five card slots per history row.
        Children(typeof(MiniPokerItemHistoryScript), "tfCards", "card0", "card1", "card2", "card3", "card4");
        // SetLooping takes no owner type, so these two state names loop wherever they are used.
        Engine.SetLooping("Idle", "AminColumnSpin");
        // Both effects start in their Show state.
        Engine.SetDefaultState(typeof(MiniPokerWinEffect), "Show");
        Engine.SetDefaultState(typeof(MiniPokerSpinTextEffect), "Show");
    }

    private static void CaoThap()
    {
        Engine.SetCount(typeof(CaoThapScript), "sprCards", 52);
        Engine.Nest(typeof(CaoThapScript), "inGame", "btnClose", "btnHistory", "btnVinhDanh", "btnGuide", "btnPlay", "btnHight", "btnLow", "btnAnNon",
            "tfButtonPayBets", "imgCurCard", "card", "tfCardAces", "tfHistories", "imgWinEffect", "textCurCash", "textHighCash",
            "textLowCash", "textTimeLeft", "textJackpot", "jackpotEffect", "toast");
        // textWinEffect sits inside the win effect image, addressed by its path under inGame.
        Engine.Nest(typeof(CaoThapScript), "inGame/imgWinEffect", "textWinEffect");
        Children(typeof(CaoThapScript), "tfButtonPayBets", "btnBet0", "btnBet1", "btnBet2", "btnBet3");
        Children(typeof(CaoThapScript), "tfCardAces", "imgAce0", "imgAce1", "imgAce2");
        // A single history template holding a card text and a suit image.
        Engine.SetUp(typeof(CaoThapScript), "tfHistories", go =>
        {
            GameObject item = new GameObject("item");
            item.transform.SetParent(go.transform);
            new GameObject("textCard").transform.SetParent(item.transform);
            new GameObject("imgSuit").transform.SetParent(item.transform);
        });
    }

    private static void TrenDuoi()
    {
        // The game area and two of its parts start inactive. tfLayoutBet and imgWinCashEffect are
        // also nested inside inGame below, so they stay off even when inGame is shown.
        Hidden(typeof(TrenDuoiScript), "inGame", "imgWinCashEffect", "tfLayoutBet");
        Engine.Nest(typeof(TrenDuoiScript), "inGame", "btnClose", "btnGuide", "btnVinhDanh", "btnHistory", "btnChat", "btnBetUp", "btnBetDown", "btnNan",
            "btnSoiCau", "textSession", "textTotalCoinUp", "textTotalCoinDown", "textUserCoinUp", "textUserCoinDown", "textUserCoinBetedUp",
            "textUserCoinBetedDown", "textUserNumberUp", "textUserNumberDown", "imgUp", "imgDown", "tfLayoutBet", "btnCancel", "btnAgree",
            "btnAllIn", "place", "bowl", "toast", "tfLayoutHistories", "popupChat", "popupHistory", "popupGuide", "popupVinhDanh", "popupSoiCau",
            "imgWinCashEffect");
        Engine.Nest(typeof(TrenDuoiScript), "inGame/tfLayoutBet", "tfLayoutButtonBet");
        Engine.Nest(typeof(TrenDuoiScript), "inGame/imgWinCashEffect", "textWinCashEffect");
        Hidden(typeof(TrenDuoiScript), "popupChat");
        Children(typeof(TrenDuoiScript), "tfLayoutButtonBet", "chip");
        // The result row's templates, labelled as their icons read.
        Engine.SetUp(typeof(TrenDuoiScript), "tfLayoutHistories", go =>
        {
            // Names beginning with "up" read Tài and the rest read Xỉu. So upBlue and upRed both
            // read Tài, and downBlue and downRed read Xỉu.
            foreach (string name in new[] { "upBlue", "downBlue", "upRed", "downRed" })
            {
                GameObject item = new GameObject(name);
                item.transform.SetParent(go.transform);
                Label(item, name.StartsWith("up") ? "Tài" : "Xỉu");
            }
        });
        // The place's bowl and toast are the game's own.
        Engine.Share(typeof(TrenDuoiScript), "bowl", "toast");
        // Three result dice, d1 to d3, each with its own six face sprites in sprDice1 to sprDice3.
        Children(typeof(TrenDuoiPlace), "tfResultDices", "d1", "d2", "d3");
        Engine.SetCount(typeof(TrenDuoiPlace), "sprDice1", 6);
        Engine.SetCount(typeof(TrenDuoiPlace), "sprDice2", 6);
        Engine.SetCount(typeof(TrenDuoiPlace), "sprDice3", 6);
        // The number and countdown texts sit inside their images, and the animated image starts
        // inactive.
        Engine.Nest(typeof(TrenDuoiPlace), "imgNumber", "textNumber");
        Engine.Nest(typeof(TrenDuoiPlace), "imgTextTime", "textTimeLeftNewTurn");
        Hidden(typeof(TrenDuoiPlace), "imgAnimate");
        // The result clip and the win effect play when they are shown; their ends call _AnimEnded.
        Engine.SetDefaultState(typeof(TrenDuoiAnimateListener), "Show");
        // The mini indicator: its countdown sits in the clock icon; the winner icons are labelled.
        Engine.Nest(typeof(TrenDuoiInMiniButton), "imgTime", "textTime");
        Engine.SetUp(typeof(TrenDuoiInMiniButton), "imgWinUp", go => Label(go, "Tài"));
        Engine.SetUp(typeof(TrenDuoiInMiniButton), "imgWinDown", go => Label(go, "Xỉu"));
        // One row template for the chat list.
        Children(typeof(TrenDuoiChatScript), "tfLayoutListChat", "row");
    }

    private static void Pokemon()
    {
        // Five reel columns and seven result sprites; the history detail's own sprResults also
        // holds 7, beside its 15 result images.
        Engine.SetCount(typeof(PokemonScript), "columns", 5);
        Engine.SetCount(typeof(PokemonScript), "sprResults", 7);
        // Twenty line buttons in the line selector.
        Engine.SetCount(typeof(PopupSelectLinesViewScript), "btnLines", 20);
        Engine.SetCount(typeof(PopupHistoryDetailScript), "imgResults", 15);
        Engine.SetCount(typeof(PopupHistoryDetailScript), "sprResults", 7);
        // Like the MiniPoker call, these three state names loop for every type that uses them.
        Engine.SetLooping("AminColumnRoll", "AnimItemWinEffect", "AnimItemWinIdle");
        Engine.SetDefaultState(typeof(PokemonBigWin), "Show");
        Engine.SetDefaultState(typeof(PokemonFreeSpin), "Show");
        // All five effects start inactive. tfFreeSpin also gets its text nested below, so that
        // text is hidden along with it.
        Hidden(typeof(PokemonScript), "freeSpinEffect", "bigWinEffect", "megaWinEffect", "jackpotEffect", "tfFreeSpin");
        Engine.Nest(typeof(PokemonScript), "tfFreeSpin", "textFreeSpin");
        Engine.SetUp(typeof(PokemonScript), "imgEventX4", go => Label(go, "x4"));
        Engine.Nest(typeof(PokemonScript), "tfImageWinCash", "textWinCash");
        // The bonus game's background, container and effect start inactive. Its buttons and texts
        // sit in that container, and btnBalls gets ten children, Ball1 to Ball10.
        Hidden(typeof(PokemonBonusScript), "backgroundColor", "container", "imgEffect");
        Engine.Nest(typeof(PokemonBonusScript), "container", "btnBack", "btnBalls", "textTimeLeft", "textBallNumberLeft", "textTotalCash");
        Children(typeof(PokemonBonusScript), "btnBalls", "Ball1", "Ball2", "Ball3", "Ball4", "Ball5", "Ball6", "Ball7", "Ball8", "Ball9", "Ball10");
        Engine.Nest(typeof(PokemonHistoryViewScript), "container", "btnClose", "scrollRect", "listContent");
        // The history list gets one Item child carrying PokemonItemHistoryScript. It is created by
        // the callback rather than nested by name.
        Engine.SetUp(typeof(PokemonHistoryViewScript), "listContent", go => new GameObject("Item").AddComponent<PokemonItemHistoryScript>().transform.SetParent(go.transform));
    }

    private static void AngryBird()
    {
        // Spin and result column counts come in pairs: three each for the 3x3 layout and two each
        // for the 2x3 one.
        Engine.SetCount(typeof(SlotAngryBirdViewScript), "_columnSpin3x3", 3);
        Engine.SetCount(typeof(SlotAngryBirdViewScript), "_columnResult3x3", 3);
        Engine.SetCount(typeof(SlotAngryBirdViewScript), "_columnSpin2x3", 2);
        Engine.SetCount(typeof(SlotAngryBirdViewScript), "_columnResult2x3", 2);
        Engine.SetCount(typeof(SlotAngryBirdViewScript), "Blinds", 4);
        // One callback per entry name, Blinds[0] to Blinds[3], so each of the four blinds starts
        // at scale zero.
        foreach (string blind in Entries("Blinds", 4))
        {
            Engine.SetUp(typeof(SlotAngryBirdViewScript), blind, go => go.transform.localScale = Vector3.zero);
        }
        // Four tiles per spinning column and three items per result column; the atlas holds six
        // sprites for the 3x3 items and four for the 2x3 ones.
        Engine.SetCount(typeof(SlotAngryBirdColumnSpinView), "tiles", 4);
        Engine.SetCount(typeof(SlotAngryBirdColumnResultView), "items", 3);
        Engine.SetCount(typeof(AtlasSlotAngryBird), "sprItems", 6);
        Engine.SetCount(typeof(AtlasSlotAngryBird), "sprItems2x3", 4);
        Engine.SetCount(typeof(HighLightResultView), "lines", 27);
        // The x4 label goes on an object found by the path bgContentGamePlay/x4Jackpot from
        // txtJackpot's parent, not on txtJackpot itself. That path must exist under the same
        // parent.
        Engine.SetUp(typeof(SlotAngryBirdViewScript), "txtJackpot", go => Label(go.transform.parent.Find("bgContentGamePlay/x4Jackpot").gameObject, "x4"));
        // These three popups get only their containers nested, without the hidden blocker and zero
        // scale of ClosedPopup.
        Engine.Nest(typeof(HelpSlotAngryBirdView), "container", "*");
        Engine.Nest(typeof(HistorySlotAngrybirdView), "container", "*");
        Engine.Nest(typeof(RichestManViewScript), "container", "*");
    }

    private static void TaiXiu()
    {
        // 29 betting doors. The per-bet history lists txtDoor and txtMoneyBet hold 29 too, and the
        // loop below sets up one entry per door.
        Engine.SetCount(typeof(DoorBettingManager), "DoorBettings", 29);
        Engine.SetCount(typeof(TaiXiuPlayerManager), "Players", 7);
        // Seven dice sprites and 13 chip sprites in the atlas, set against six chip buttons and
        // three dice images in the view.
        Engine.SetCount(typeof(AtlasTaiXiu), "sprDices", 7);
        Engine.SetCount(typeof(AtlasTaiXiu), "sprChips", 13);
        Engine.SetCount(typeof(TaiXiuViewScript), "imgDices", 3);
        Engine.SetCount(typeof(TaiXiuViewScript), "btnChips", 6);
        Engine.SetCount(typeof(ItemHistoryResult), "sprDices", 3);
        Engine.SetCount(typeof(ItemTaiXiuHistory), "txtDoorWin", 5);
        Engine.SetCount(typeof(ItemTaiXiuHistory), "imgResult", 3);
        Engine.SetCount(typeof(ItemTaiXiuHistoryMyBet), "txtDoor", 29);
        Engine.SetCount(typeof(ItemTaiXiuHistoryMyBet), "txtMoneyBet", 29);
        Engine.SetCount(typeof(ItemTaiXiuHistoryMyBet), "imgDices", 3);
        // The history view starts inactive.
        Hidden(typeof(TaiXiuViewScript), "historyView");
        // A door's highlight is off until its door wins.
        foreach (string door in Entries("DoorBettings", 29))
        {
            Engine.SetUp(typeof(DoorBettingManager), door, go =>
            {
                GameObject effect = new GameObject("Effect");
                effect.SetActive(false);
                effect.transform.SetParent(go.transform);
            });
        }
    }
}
