/*
 * Drives the CaoThap high-low card game through the simulated client and server. Open installs a
 * Deal as the server's Random before logging in, then opens the game from the lobby, so the server
 * deals exactly the scripted cards in order. Every card a round draws must be listed, or Deal
 * throws. Tests click the stake, play, high/low and take buttons, advance simulated time, and
 * check labels, the server account and the client's cached cash. Cards are written as rank × 10 +
 * suit, with ranks 2 to 14.
 */
using System.Collections.Generic;
using System.Linq;
using AppConfig;
using BrareVo.CaoThap;
using GameServer;
using UnityEngine;
using Xunit;

public class CaoThapTests
{
    /// <summary>
    /// The server's random numbers, dealing the given cards (rank * 10 + suit) in order from the
    /// server's deck, which a round starts sorted by rank and suit.
    /// </summary>
    private class Deal : System.Random
    {
        /// <summary>
        /// These are the cards still to deal, in the order the server draws them; what one round
        /// leaves is dealt in the next.
        /// </summary>
        private readonly Queue<byte> cards;
        /// <summary>
        /// The deck as Deal tracks it. It is null until the first Next(52), so a draw before any
        /// round starts throws NullReferenceException.
        /// </summary>
        private List<byte> deck;

        public Deal(byte[] cards)
        {
            this.cards = new Queue<byte>(cards);
        }

        /// <summary>
        /// A request over 52 cards starts a round, so the deck is rebuilt sorted: 20, 21, 22, 23,
        /// 30, … 143. The scripted card's index among the remaining cards is returned and removed,
        /// so later indexes count only cards not yet dealt. For example, 91 (rank 9, suit 1) is
        /// index (9 - 2) × 4 + 1 = 29 in a full deck. A card not in the deck gives -1, and RemoveAt
        /// throws.
        /// </summary>
        public override int Next(int maxValue)
        {
            if (maxValue == 52)
            {
                deck = Enumerable.Range(2, 13).SelectMany(rank => Enumerable.Range(0, 4).Select(suit => (byte)(rank * 10 + suit))).ToList();
            }
            int index = deck.IndexOf(cards.Dequeue());
            deck.RemoveAt(index);
            return index;
        }
    }

    /// <summary>
    /// Logs a player with this cash in from the login form and opens CaoThap from the lobby's
    /// floating panel; the server deals the given cards.
    /// </summary>
    private static GameRun Open(long cash, params byte[] cards)
    {
        // Uses a GameRun with default server settings.
        return Open(new GameRun(), cash, cards);
    }

    private static GameRun Open(GameRun game, long cash, params byte[] cards)
    {
        // Set before LogIn and the first click, so the very first deal already comes from the
        // script.
        typeof(Server).GetField("Random").SetValue(game.Server, new Deal(cards));
        game.LogIn(account => account.Cash = cash);
        game.Click("btnCaoThap");
        return game;
    }

    private static bool Shows(GameRun game, string name, string text)
    {
        // Matches a label whose path ends in /name and whose text is exactly the value. For
        // example, Shows(game, "textCard", "9") looks for "/textCard: \"9\"".
        return game.Shows("/" + name + ": \"" + text + "\"");
    }

    [Fact]
    public void OpeningShowsTheStakesAndTheJackpotAndRestoresARunningRound()
    {
        // With 3,000,000 cash, the game opens on the 50K stake and its 250,000,000 pot. CaoThap's
        // own labels use comma grouping, while txtCash uses dots.
        GameRun game = Open(3000000, 91);
        Assert.True(Shows(game, "btnBet0/Text", "1K") && Shows(game, "btnBet1/Text", "10K") && Shows(game, "btnBet2/Text", "50K"));
        Assert.True(Shows(game, "textCurCash", "50,000"));
        Assert.True(Shows(game, "textJackpot", "250,000,000"));

        // Picking the 1K stake switches the pot shown, and a server-side addition of 700 reaches
        // the label within 3 s.
        game.Click("btnBet0");
        Assert.True(Shows(game, "textCurCash", "1,000"));
        Assert.True(Shows(game, "textJackpot", "5,000,000"));
        game.Server.AddToJackpot("CAO_THAP", 1000, 700);
        game.Run(3f);
        Assert.True(Shows(game, "textJackpot", "5,000,700"));

        // Closing mid-round hides the game, and reopening restores the dealt 9 with its prizes.
        // The pot is now 10 higher, from the 1,000 stake. Stake and play buttons stay hidden while
        // the round runs.
        game.Click("btnPlay");
        game.Run(1f);
        game.Click("CaoThap/inGame/btnClose");
        Assert.False(game.Shows("CaoThap/inGame/btnHight"));
        game.Click("btnCaoThap");
        Assert.True(Shows(game, "textCard", "9"));
        Assert.True(Shows(game, "textHighCash", "2,519") && Shows(game, "textLowCash", "1,805"));
        Assert.True(Shows(game, "textJackpot", "5,000,710"));
        Assert.True(game.Shows("btnHight: [button]") && game.Shows("btnLow: [button]"));
        Assert.False(game.Shows("btnPlay") || game.Shows("btnAnNon") || game.Shows("btnBet0: [button]"));
    }

    [Fact]
    public void StartingARoundDealsTheFirstCardWithThePrizesAndTheCountdown()
    {
        GameRun game = Open(50000, 91);

        // Play takes the stake on both server and client: 50,000 - 1,000 = 49,000. The first card,
        // its prizes and the countdown appear within 1 s, and AnNon stays hidden until a guess has
        // won.
        game.Click("btnPlay");
        game.Run(1f);

        Assert.Equal(49000, game.Server.Accounts.Single().Cash);
        Assert.Equal(49000, ClientConfig.UserInfo.CASH);
        Assert.True(Shows(game, "txtCash", "49.000"));
        Assert.True(Shows(game, "textCard", "9"));
        Assert.True(Shows(game, "textHighCash", "2,519") && Shows(game, "textLowCash", "1,805"));
        Assert.True(Shows(game, "textTimeLeft", "01:58"));
        Assert.True(game.Shows("btnHight: [button]") && game.Shows("btnLow: [button]"));
        Assert.False(game.Shows("btnPlay") || game.Shows("btnAnNon"));
    }

    [Fact]
    public void PlayNeedsAStakeAndEnoughCash()
    {
        // No cards are scripted because neither play reaches a deal. With 500 the play is refused,
        // top-up is offered, and nothing is taken.
        GameRun game = Open(500);
        game.Click("btnPlay");
        Assert.True(game.Shows("Số dư không đủ, vui lòng nạp thêm."));
        game.Click("btnOk");
        Assert.True(game.Shows("ChargingBoxPopup/container/BtnClose"));
        Assert.Equal(500, game.Server.Accounts.Single().Cash);

        // With no stakes configured, the server refuses the play as an invalid stake.
        game = Open(new GameRun(settings => settings.Games.Find(g => g.GameId == "CAO_THAP").Blinds = new long[0]), 50000);
        game.Click("btnPlay");
        Assert.True(game.Shows("Mức cược không hợp lệ, vui lòng thử lại."));
        Assert.Equal(50000, game.Server.Accounts.Single().Cash);
    }

    [Fact]
    public void AWrongGuessEndsTheRoundAndTakingPaysThePrize()
    {
        GameRun game = Open(50000, 91, 121, 51, 52);
        game.Click("btnPlay");
        game.Run(1f);
        Assert.False(game.Shows("btnAnNon"));

        // A 12 after the 9 wins high, so the prize becomes the high prize of 2,519. Taking it
        // gives 49,000 + 2,519 = 51,519.
        game.Click("btnHight");
        game.Run(1f);
        Assert.True(Shows(game, "textCurCash", "2,519"));
        Assert.True(game.Shows("btnAnNon: [button]"));
        game.Click("btnAnNon");
        Assert.Equal(51519, game.Server.Accounts.Single().Cash);
        Assert.True(Shows(game, "txtCash", "51.519"));
        Assert.True(game.Shows("btnPlay: [button]"));

        // A card of the same rank loses the guess.
        game.Click("btnPlay");
        game.Run(1f);
        // The second round draws 51 then 52: 51,519 - 1,000 = 50,519, and the card label goes away
        // with the round.
        game.Click("btnLow");
        game.Run(2f);
        Assert.True(game.Shows("btnPlay: [button]"));
        Assert.False(game.Shows("textCard"));
        Assert.Equal(50519, game.Server.Accounts.Single().Cash);
        Assert.Equal(50519, ClientConfig.UserInfo.CASH);
    }

    [Fact]
    public void ThreeAcesWonPayTheJackpot()
    {
        // Deals ace, two, ace, two, ace, so every guess wins and the button that cannot win is
        // hidden each time.
        GameRun game = Open(50000, 140, 20, 141, 21, 142);
        game.Click("btnPlay");
        game.Run(1f);
        // Nothing ranks above the ace or below the two.
        Assert.False(game.Shows("btnHight"));
        game.Click("btnLow");
        game.Run(1f);
        Assert.False(game.Shows("btnLow"));
        game.Click("btnHight");
        game.Run(1f);
        game.Click("btnLow");
        game.Run(1f);
        game.Click("btnHight");
        game.Run(0.6f);

        // Within 0.6 s of the third winning ace the jackpot effect is active and both sides show
        // 5,050,232. The 1K pot restarts at 5,000,000.
        Assert.True(CaoThapScript.Instance.transform.Find("inGame/jackpotEffect").gameObject.activeInHierarchy);
        Assert.Equal(5050232, game.Server.Accounts.Single().Cash);
        Assert.Equal(5050232, ClientConfig.UserInfo.CASH);
        Assert.True(Shows(game, "txtCash", "5.050.232"));
        Assert.Equal(5000000, game.Server.Jackpot("CAO_THAP", 1000));
        game.Run(1f);
        Assert.True(game.Shows("btnPlay: [button]"));
    }

    [Fact]
    public void ARoundLeftAloneIsSettledWhenItsTimeRunsOut()
    {
        // Wins one guess (9 then 12) and then leaves the round alone.
        GameRun game = Open(50000, 91, 121);
        game.Click("btnPlay");
        game.Run(1f);
        game.Click("btnHight");
        game.Run(1f);

        // At 118 s the client still shows 49,000. Within 2 s more the round times out and the
        // server pays the 2,519 prize: 49,000 + 2,519 = 51,519.
        game.Run(118f);
        Assert.Equal(49000, ClientConfig.UserInfo.CASH);
        game.Run(2f);

        Assert.Equal(51519, game.Server.Accounts.Single().Cash);
        Assert.Equal(51519, ClientConfig.UserInfo.CASH);
        Assert.True(Shows(game, "txtCash", "51.519"));
        Assert.True(Shows(game, "textTimeLeft", "00:00"));
        Assert.True(game.Shows("btnPlay: [button]"));
    }

    [Fact]
    public void HistoryGuideHonourBoardAndClose()
    {
        // The cards 91 then 92 share a rank, so the high guess loses and history records one lost
        // round.
        GameRun game = Open(50000, 91, 92);
        game.Server.AddTopGame("CAO_THAP", game.Server.CreateAccount("player02", "secret2"), 10000, 80000, "Ăn non");
        game.Click("btnPlay");
        game.Run(1f);
        game.Click("btnHight");
        game.Run(1f);

        game.Click("btnHistory");
        // Suit 1 shows as ♦ and suit 2 as ♣, and the round is listed with its 1,000 bet and a win
        // of 0.
        Assert.True(Shows(game, "textCards", "9♦ 9♣"));
        Assert.True(Shows(game, "textBet", "1,000") && Shows(game, "textWin", "0"));
        game.Click("popupHistory/container/btnClose");
        Assert.False(game.Shows("textCards"));

        game.Click("btnGuide");
        Assert.True(game.Shows("popupGuide/container/btnClose"));
        game.Click("popupGuide/container/btnClose");

        game.Click("btnVinhDanh");
        // The honour board lists the win entered on the server for the other account, with its
        // description.
        Assert.True(Shows(game, "textAccount", "player02") && Shows(game, "textWin", "80,000") && Shows(game, "textDesc", "Ăn non"));
        game.Click("popupVinhDanh/container/btnClose");

        // Closing from inside the game hides the whole in-game panel.
        game.Click("CaoThap/inGame/btnClose");
        Assert.False(game.Shows("CaoThap/inGame"));
    }
}
