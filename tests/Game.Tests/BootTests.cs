using System.IO;
using System.Linq;
using com.Lorvoro.PuzzleBattle;
using UnityEngine;
using Xunit;

// The start, as the example runs it: a new player through logo, patch, download, tables, terms and
// registration to the main menu; then the same player again, with no download and the saved account.
public class BootTests
{
    [Fact]
    public void ANewPlayerDownloadsRegistersAndReachesTheMainMenuAndComesBackWithTheSavedAccount()
    {
        using (GameHarness game = new GameHarness())
        {
            game.Start();
            Assert.True(game.InScene("LogoScene"));
            ViewLogoHUD logo = GameHarness.Live<ViewLogoHUD>();
            Assert.False(logo.skPanel.activeSelf);
            Host.Run(Registrations.NextLogoTime);
            Assert.True(logo.skPanel.activeSelf);

            // Nothing in the patch log yet: every bundle the server lists is fetched, with its progress.
            Assert.True(game.InScene("PatchScene"));
            string[] bundles = Directory.GetDirectories(Path.Combine(Registrations.DataFolder(), "bundles")).SelectMany(Directory.GetDirectories).ToArray();
            Assert.Contains("Total need to download:" + bundles.Length + "\n", game.Log.ToString());
            Assert.True(game.InScene("LoginScene"));
            string log = game.Log.ToString();
            for (int i = 0; i <= bundles.Length; i++)
            {
                Assert.Contains("DownloadList Progress:" + i + "/" + bundles.Length + "\n", log);
            }
            foreach (string bundle in bundles)
            {
                string dir = Path.GetFileName(Path.GetDirectoryName(bundle));
                Assert.True(File.Exists(Path.Combine(game.Folder, "android", dir, ("android_" + dir + "_" + Path.GetFileName(bundle)).ToLowerInvariant() + ".unity3d")), bundle);
            }

            // Localization from GUI_C, then the tables, then the terms in the web view.
            Assert.NotEqual("Common_3", Localization.Get("Common_3"));
            Assert.True(game.RunUntil(() => GameHarness.Live<ViewWebViewHUD>() != null));
            Assert.NotEmpty(DataTableManager.Instance._petDatas);
            Assert.NotEmpty(DataTableManager.Instance._lvDatas);
            Assert.NotEmpty(GameHarness.Live<ViewWebViewHUD>().Context.WebviewName);
            ContextLoginHUD login = GameHarness.Live<ViewLoginHUD>().Context;
            Assert.Equal(-1, login.HUDFlag);
            game.Tap("DefineClick");
            Assert.Equal(1, login.HUDFlag);

            // An empty name is refused before anything is sent.
            game.Set("UserName", "");
            game.Tap("RegisterClick");
            Assert.Equal(DataTableManager.GetString(5078), GameHarness.Live<ViewMessageBoxHUD>().Context.MessageText);
            Assert.DoesNotContain("Request: register", game.Log.ToString());
            game.Tap("DefineClick");

            game.Set("UserName", "Momo");
            game.Tap("RegisterClick");
            JSONObject user = LastReply(game).GetField("user_info");
            Assert.Equal("Momo", user.GetField("user_name").str);
            AssertMainMenu(game, user);

            // The second start: the patch log matches, and the saved account logs in.
            game.Start();
            Assert.True(game.InScene("LoginScene"));
            Assert.Contains("Total need to download:0\n", game.Log.ToString());
            Assert.DoesNotContain("FirstPatchFile", game.Log.ToString());
            login = GameHarness.Live<ViewLoginHUD>().Context;
            Assert.True(game.RunUntil(() => login.HUDFlag == 0));
            game.Tap("LoginClick");
            user = LastReply(game).GetField("user_info");
            Assert.Equal("Momo", user.GetField("user_name").str);
            AssertMainMenu(game, user);
            Assert.Empty(Host.Exceptions);
        }
    }

    // A registered player's account and password, taken over on a new player's folder; an empty account is refused.
    [Fact]
    public void TheAccountTransferTakesARegisteredPlayerToANewFolder()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered("Momo");
            string account = PlayerPrefs.GetString(PlayerPrefsMethod.USER_ACCOUNT), password = PlayerPrefs.GetString(PlayerPrefsMethod.USER_PASSWORD);
            Directory.Delete(game.Folder, true);
            game.Start();
            Assert.True(game.InScene("LoginScene"));
            Assert.True(game.RunUntil(() => GameHarness.Live<ViewWebViewHUD>() != null));
            game.Tap("DefineClick");
            game.Tap("OnGoInheritClick");
            game.Tap("InheritClick");
            Assert.Equal(DataTableManager.GetString(5048), GameHarness.Live<ViewMessageBoxHUD>().Context.MessageText);
            Assert.DoesNotContain("Request: login", game.Log.ToString());
            game.Tap("DefineClick");

            game.Set("UserAccount", account);
            game.Set("UserPassword", password);
            game.Tap("InheritClick");
            game.Tap("DefineClick");
            JSONObject user = LastReply(game).GetField("user_info");
            Assert.Equal(DataTableManager.GetString(5052), GameHarness.Live<ViewMessageBoxHUD>().Context.MessageText);
            game.Tap("DefineClick");
            Assert.Equal("Momo", user.GetField("user_name").str);
            AssertMainMenu(game, user);
            Assert.Equal(account, PlayerPrefs.GetString(PlayerPrefsMethod.USER_ACCOUNT));
            Assert.Empty(Host.Exceptions);
        }
    }

    // A patch whose tips bundle holds no tips table still downloads the bundles and goes on to the login.
    [Fact]
    public void APatchWithoutItsTipsStillDownloadsTheBundles()
    {
        string source = Registrations.DataFolder(), data = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories).Where(f => !f.Contains("PatchTips_C")))
        {
            string copy = Path.Combine(data, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        using (GameHarness game = new GameHarness(data))
        {
            game.Start();
            Assert.True(game.InScene("LoginScene"));
            Assert.Empty(Host.Exceptions);
        }
        Directory.Delete(data, true);
    }

    // The last reply that holds the player (the main screen's list refreshes follow it).
    static JSONObject LastReply(GameHarness game)
    {
        string line = game.Log.ToString().Split('\n').Last(l => l.StartsWith("APIManager Response: ") && l.Contains("\"user_info\""));
        return new JSONObject(line.Substring("APIManager Response: ".Length), false);
    }

    // The main screen and the cash panel show the player of the server's reply.
    static void AssertMainMenu(GameHarness game, JSONObject user)
    {
        Assert.True(game.RunUntil(() => GameHarness.Live<ViewPrimaryHUD>() != null));
        ContextPrimaryHUD main = GameHarness.Live<ViewPrimaryHUD>().Context;
        ContextCashPanelHUD cash = GameHarness.Live<ViewCashPanelHUD>().Context;
        Assert.Equal(user.GetField("user_name").str, main.UserInfo.name);
        Assert.Equal((int)user.GetField("user_level").n, main.UserInfo.level);
        Assert.Equal((int)user.GetField("user_coin").n, cash.UserCash.coin);
        Assert.Equal((int)user.GetField("user_energy").n, cash.UserCash.energy);
        Assert.True(cash.ViewCoin && cash.ViewEnergy);
    }
}
