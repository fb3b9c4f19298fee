using System.Linq;
using com.Lorvoro;
using com.Lorvoro.PuzzleBattle;
using UnityEngine;
using Xunit;
using static GameHarness;

// The main menu's jobs, each from a new player's start as the example runs it: menu and options, Ponta roulette
// and card, reward box, notices, and the stage map as far as the battle's scene.
public class MenuTests
{
    [Fact]
    public void TheMenuOpensTermsPrivacyAndFaqAndTheOptionsSwitchSoundAndRename()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered("Momo");
            game.Tap("MenuClick");
            Page(game, "OnTermsofServiceClick", "Terms of Service");
            Page(game, "OnPrivacyPolicyClick", "Privacy Policy");

            game.Tap("OnUserInfoClick");
            game.Tap("MusicOffClick");
            game.Tap("SoundOffClick");
            game.Tap("SoundOnClick");
            Assert.Equal(0f, AudioController.GetCategory("Music").Volume);
            Assert.Equal(1f, AudioController.GetCategory("Sound").Volume);

            // The same name again only closes the input; a new one is confirmed, then sent.
            ContextOptionHUD option = Live<ViewOptionHUD>().Context;
            game.Tap("ModifyClick");
            game.Tap("ModifyClick");
            Assert.False(option.ViewInputName);
            Assert.DoesNotContain("Request: set_user_name", game.Log.ToString());
            game.Tap("ModifyClick");
            game.Set("InputName", "Nana");
            game.Tap("ModifyClick");
            Assert.Equal(DataTableManager.GetString(5079), Box().MessageText);
            game.Tap("DefineClick");
            Assert.Equal(DataTableManager.GetString(5056), Box().MessageText);
            game.Tap("DefineClick");
            Assert.Equal("Nana", option.UserName);
            Assert.Equal("Nana", Live<ViewPrimaryHUD>().Context.UserInfo.name);

            // Reopened, the switches read the saved settings; the FAQ page opens with the player's account and name.
            game.Tap("CloseClick");
            game.Tap("OnFAQClick");
            option = Live<ViewOptionHUD>().Context;
            Assert.Equal(2, option.HUDFlag);
            Assert.False(option.MusicOnOff);
            Assert.True(option.SoundOnOff);
            game.Tap("OnOpenFAQURLClick");
            Assert.Contains("[Application.OpenURL] http://faq.example/category/show/681?biz_user_no=" + PlayerPrefs.GetString("user_account") + "&biz_user_name=Nana&", game.Log.ToString());
            Assert.Empty(Host.Exceptions);
        }
    }

    // A page of Webview_C in the web view, over the native view; closing it closes both.
    static void Page(GameHarness game, string button, string name)
    {
        game.Tap(button);
        Assert.Equal(name, Live<ViewWebViewHUD>().Context.WebviewName);
        Assert.NotNull(Live<MGR_Webview>());
        game.Tap("CloseClick");
        Assert.Null(Live<ViewWebViewHUD>());
        Assert.Null(Live<MGR_Webview>());
    }

    [Fact]
    public void RouletteSpinsPayTheServersPrizeAndTheLinkedPontaCardShowsThePoints()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered("Momo");
            game.Tap("PontaRouletteClick");
            game.Tap("NormalChallengeClick");
            ViewPontaRouletteHUD wheel = Live<ViewPontaRouletteHUD>();
            int points = Spin(game, wheel, 0);

            // Fewer than 5 tickets: the hint, and nothing is sent.
            game.Tap("BacktoRoulette");
            int spins = Count(game, "Request: ponta_roulette");
            game.Tap("StartRoulette");
            Assert.True(wheel._pontaRouletteHintBox.gameObject.activeSelf);
            Assert.Equal(spins, Count(game, "Request: ponta_roulette"));
            game.Tap("CloseMessageBox");

            // The first special spin is on the first-time wheel (type 4).
            game.Tap("BackRouletteSelectUIClick");
            game.Tap("SpecailChallengeClick");
            points += Spin(game, Live<ViewPontaRouletteHUD>(), 4);
            Assert.Equal(string.Format("{0:N0}P", points), Live<ViewCashPanelHUD>().Context.UserCash.ponta);

            // A card number whose last digit is not the rest mod 7 is refused unsent.
            game.Tap("ShowPontaClick");
            game.Set("PontaInput", "100000000000004");
            game.Tap("OnPontaLoginClick");
            Assert.True(Live<ViewPontaLoginHUD>().Context.error);
            Assert.DoesNotContain("Request: set_user_ponta_id", game.Log.ToString());
            game.Set("PontaInput", "100000000000003");
            game.Tap("OnPontaLoginClick");
            ContextPontaInfoHUD info = Live<ViewPontaInfoHUD>().Context;
            Assert.Equal("100000000000003", info.PontaId);
            Assert.Equal(string.Format("{0:N0}P", points), info.PontaPoint);

            // Removed after the confirm; then another card.
            game.Tap("RemovePontaClick");
            game.Tap("DefineClick");
            Assert.False(PlayerPrefs.HasKey("user_ponta_id"));
            game.Set("PontaInput", "200000000000006");
            game.Tap("OnPontaLoginClick");
            Assert.Equal("200000000000006", Live<ViewPontaInfoHUD>().Context.PontaId);
            Assert.Empty(Host.Exceptions);
        }
    }

    // One spin of 5 tickets (all there are): the wheel stops on the row of its table that the server drew, shows it,
    // and a points prize is added when its popup is closed. Returns the points won.
    static int Spin(GameHarness game, ViewPontaRouletteHUD wheel, int table)
    {
        Assert.Equal(5, wheel.Context.TotalTickets);
        game.Tap("StartRoulette");
        PontaRouletteData prize = DataTableManager.GetPontaRouletteDataFromID((ushort)LastReply(game).GetField("ponta_reward").n);
        Assert.Equal(table, prize.RouletteType);
        Host.Run(8f);
        Assert.Equal(0, wheel.Context.TotalTickets);
        int n = int.Parse(prize.RewardDetial.Split(',').Last());
        bool points = table > 0 || prize.RewardType == 5;
        Assert.Equal(points ? string.Format("{0:N0}P", n) : "x" + n, (points ? wheel.ResultRoot._specailPontaResultLabel : wheel.ResultRoot._normalItemResultLabel).text);
        if (prize.RewardType != 5)
        {
            return 0;
        }
        Assert.Equal(string.Format("{0:N0}P", n), Live<ViewPontaMessageHUD>().Context.PontaPoint);
        game.Tap("DefineClick");
        return n;
    }

    [Fact]
    public void TheRewardBoxPaysOneRewardThenAllThatAreLeft()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered("Momo");
            game.Tap("MailClick");
            ContextRewardHUD box = Live<ViewRewardHUD>().Context;
            PlayerData player = DatabaseManager.playerData;
            // The login bonus (coins) and a friend's gift (an item).
            Assert.Equal(2, box.RewardNumber);
            int coins = player.user_coin + box.RewardBackpack.GetItem(0).RewardNumber;
            int items = player.ItemList.Sum(i => i.user_item_num) + box.RewardBackpack.GetItem(1).RewardNumber;

            game.Tap("RewardBackpack.0.OnClick");
            Assert.Equal(DataTableManager.GetString(5017), Box().MessageText);
            game.Tap("DefineClick");
            Assert.Equal(1, box.RewardNumber);
            Assert.Equal(coins, Live<ViewCashPanelHUD>().Context.UserCash.coin);

            game.Tap("AllReceiveClick");
            game.Tap("DefineClick");
            Assert.Equal(0, box.RewardNumber);
            Assert.Equal(0, Live<ViewPrimaryHUD>().Context.UserInfo.RewardNumber);
            Assert.Equal(items, player.ItemList.Sum(i => i.user_item_num));

            // An empty box sends nothing.
            int claims = Count(game, "Request: get_user_reward\n");
            game.Tap("AllReceiveClick");
            Assert.Equal(claims, Count(game, "Request: get_user_reward\n"));
            Assert.Null(Live<ViewMessageBoxHUD>());
            Assert.Empty(Host.Exceptions);
        }
    }

    [Fact]
    public void TheNoticesListAndReadTheServersPosts()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered("Momo");
            game.Tap("PostClick");
            ContextPostHUD post = Live<ViewPostHUD>().Context;
            Assert.Equal(new[] { "Welcome", "Ponta roulette" }, Enumerable.Range(0, post.Backpack.Count).Select(i => post.Backpack.GetItem(i).PostTitle));

            // With a notice open, close goes back to the list; then it closes the screen.
            game.Tap("Backpack.1.OnClick");
            Assert.Equal(1, post.HUDFlag);
            Assert.Equal("Ponta roulette", post.PostTitle);
            Assert.Equal(DatabaseManager.playerData.GetPost(2).post_content, post.PostContent);
            game.Tap("CloseClick");
            Assert.Equal(0, post.HUDFlag);
            game.Tap("Backpack.0.OnClick");
            Assert.Equal("Welcome", post.PostTitle);
            game.Tap("CloseClick");
            game.Tap("CloseClick");
            Assert.Null(Live<ViewPostHUD>());
            Assert.Empty(Host.Exceptions);
        }
    }

    [Fact]
    public void TheStageMapOpensTheStageAfterTheLastWonAndAStagePointStartsItsBattle()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered("Momo");
            int user = int.Parse(PlayerPrefs.GetString("user_id"));
            // A new player: stage 1 alone, opened on this first visit, with the player on it.
            game.Tap("QuestClick");
            ContextStageMapHUD map = Live<ViewStageMapHUD>().Context;
            Assert.Equal(new[] { 1 }, Stages(map));
            Assert.Equal(1, map.OpenStageNumber);
            Assert.Equal(user, map.NewStageMapItem.MemberList.GetItem(0).ID);
            Assert.Equal(0, PlayerPrefs.GetInt("now_complete_mission_id"));
            game.Tap("ReturnClick");

            // Stage 1 won, as the battle reports it: stage 2 opens on the next visit, after the special roulette's banner;
            // stage 3 still waits for stage 2.
            Send(game, APIMethod.MISSION_CHECK_REWARD, "1", "1", "100", "1");
            game.Tap("QuestClick");
            map = Live<ViewStageMapHUD>().Context;
            Assert.True(game.RunUntil(() => Live<ViewRouletteOpenHUD>().Context.AnimFinish));
            game.Tap("OnClick");
            Assert.Equal(new[] { 1, 2 }, Stages(map));
            Assert.Equal(2, map.OpenStageNumber);
            Assert.Equal(user, map.NewStageMapItem.MemberList.GetItem(0).ID);
            Assert.Equal(1, PlayerPrefs.GetInt("now_complete_mission_id"));

            // Energy for stage 1 only (other battles have been started): stage 2 is refused, with the store offered.
            PlayerData player = DatabaseManager.playerData;
            while (player.user_energy >= DataTableManager.GetStageData(2).EnergyCost)
            {
                Send(game, APIMethod.MISSION_CHECK_ENERGY, "1");
            }
            Assert.True(player.user_energy >= DataTableManager.GetStageData(1).EnergyCost);
            game.Tap("Backpack.1.OnClick");
            Assert.Equal(DataTableManager.GetString(5003), Box().MessageText);
            game.Tap("CancelClick");
            Assert.Null(Live<ViewStoreHUD>());
            Assert.Empty(Host.Exceptions);

            // Stage 1 starts: the battle's scene, with the stage, the party and a helper.
            game.Tap("Backpack.0.OnClick");
            Assert.True(game.InScene("ClickBattle"));
            Assert.Equal(1, PlayerPrefs.GetInt("last_mission_id"));
            BattleInfo battle = DatabaseManager.playerData.CurrentBattleInfo;
            Assert.Equal(1, battle.Stage.ID);
            Assert.NotNull(battle.GetBattleFriend());
        }
    }

    static int[] Stages(ContextStageMapHUD map)
    {
        return Enumerable.Range(0, map.Backpack.Count).Select(i => map.Backpack.GetItem(i).ID).ToArray();
    }

    // A call that another part of the game sends (the battle's), with the player's id and key; its reply is synced.
    static void Send(GameHarness game, string method, params object[] values)
    {
        APIManager.Instance.Call(method, data => { }, new object[] { PlayerPrefs.GetString("user_id"), PlayerPrefs.GetString("user_authkey") }.Concat(values).ToArray());
        game.RunUntil(() => false, 0.1f);
    }

    static ContextMessageBoxHUD Box()
    {
        return Live<ViewMessageBoxHUD>().Context;
    }

    static int Count(GameHarness game, string text)
    {
        return game.Log.ToString().Split(text).Length - 1;
    }

    static JSONObject LastReply(GameHarness game)
    {
        string line = game.Log.ToString().Split('\n').Last(l => l.StartsWith("APIManager Response: "));
        return new JSONObject(line.Substring("APIManager Response: ".Length), false);
    }
}
