using System.Collections.Generic;
using System.Linq;
using com.Lorvoro.PuzzleBattle;
using UnityEngine;
using Xunit;

// A new player's battles as the example plays them: from the stage map, stage 1 won with the auto-play button, then
// lost through the leave menu, each to the settle screen and back to the stage map; stage 2 won through a fever. Each
// won stage changes the special roulette, which the map announces.
public class BattleTests
{
    [Fact]
    public void AStageIsWonThenLostFromTheStageMapToTheSettleScreenAndBack()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered("Rin");
            game.Tap("QuestClick");
            Assert.Equal(1, GameHarness.Live<ViewStageMapHUD>().Context.Backpack.Count);

            // The stage from the tables: the party's pets and the helper on the field, the waves' enemies to come.
            game.Tap("Backpack.0.OnClick");
            Assert.True(game.InScene("ClickBattle"));
            BattleInfo battle = DatabaseManager.playerData.CurrentBattleInfo;
            ClickBattleManager manager = GameHarness.Live<ClickBattleManager>();
            Commands.Run(4f);
            foreach (Pet pet in battle.teamPet.Take(4))
            {
                Assert.NotNull(GameObject.Find(pet.PetTextureName));
            }
            Assert.NotNull(GameObject.Find(battle.GetBattleFriendPetName()));
            Assert.Equal(DataTableManager.GetStageWaves(1).Sum(wave => wave.EnemyAmountTotal), manager.RestEnemyAmount);
            Assert.Equal(manager.WallMaxDurability.ToString(), Text("WallValue"));

            // Won by auto-play: each pet's shot carries the formula's damage for the cubes of the match it answers (a
            // second earlier) and the combo at the shot.
            game.Tap("Item0");
            Assert.Contains("Request: use_user_item", game.Log.ToString());
            Assert.Equal(2, GameObject.Find("Item0").GetComponent<BattleItem>().ItemCount);
            CubeController board = GameHarness.Live<CubeController>();
            List<KeyValuePair<float, AttackInfo>> matches = new List<KeyValuePair<float, AttackInfo>>();
            board.ComboCountUpdate += attack => matches.Add(new KeyValuePair<float, AttackInfo>(Time.time, attack));
            HashSet<ProjectileAttack> flying = new HashSet<ProjectileAttack>();
            List<int> combos = new List<int>();
            game.Tap("Auto");
            Assert.True(game.RunUntil(() =>
            {
                foreach (ProjectileAttack shot in Object.FindObjectsOfType(typeof(ProjectileAttack)).Cast<ProjectileAttack>().Where(p => p.enabled && p.gameObject.activeInHierarchy && flying.Add(p)))
                {
                    List<AttackInfo> answered = matches.Where(m => Mathf.Abs(Time.time - 1f - m.Key) < 0.03f).Select(m => m.Value).ToList();
                    if (answered.Count == 1 && !matches.Any(m => m.Key == Time.time))
                    {
                        int combo, cubes;
                        eElementCubeType type;
                        answered[0].Get(out combo, out type, out cubes);
                        Pet pet = battle.teamPet[(int)type];
                        Assert.StartsWith(pet.ProjectilePrefab, shot.name);
                        int power = Mathf.RoundToInt(pet.GetAttackPower() * GameHarness.Live<LeaderSkill>().CheckAttackUp_RemoveCubeXNumberAddYRate(cubes));
                        Assert.Equal(BattleSetting.AttackPowerFormula_WithBrickCount(power, cubes, board.ComboCount), shot.DMGInfo.value);
                        combos.Add(board.ComboCount);
                    }
                }
                flying.RemoveWhere(p => p == null || !p.enabled);
                return GameHarness.Live<UI_Settle_Function>() != null;
            }, 120f));
            Assert.Contains(combos, combo => combo >= BattleConst.ComboActivateLevel[0]);
            Assert.Equal((int)GameLayer.UIBattle, GameHarness.Live<UI_Settle_Function>().gameObject.layer);

            // The settle screen: the stage's coins, its exp reaching level 2 (the popup with LV_C's diamond), the pets'
            // exp, then the treasure of the server's reply and the invite of the helper, who is not a friend yet.
            StagePoint stage = DataTableManager.GetStageData(1);
            Assert.Equal(eBattleState.Win, battle.CurrentState);
            Assert.Equal(stage.AwardGold.ToString(), Text("RewardCoin"));
            Assert.True(game.RunUntil(() => GameObject.Find("LevelUp") != null));
            Assert.Equal("2", Text("Level"));
            Assert.Equal("+" + DataTableManager.GetLVData(2).Value, Text("Diamond"));
            Assert.All(Object.FindObjectsOfType(typeof(ExpIncreasLabel)), exp => Assert.Equal("+ " + (stage.AwardPetEXP + stage.ExtraExp), ((ExpIncreasLabel)exp).GetComponent<UILabel>().text));
            JSONObject award = LastReply(game, "mission_check_reward").GetField("user_award");
            HUDManager hud = GameHarness.Live<HUDManager>();
            Assert.Equal((int)award.GetField("Type").n, hud.AwardType);
            Assert.Equal((int)award.GetField("Award_Value").n, hud.AwardValue);
            game.Tap("LevelUp");
            Assert.True(game.RunUntil(() => GameObject.Find("Treasurebox/Gain") != null));
            game.Tap("Treasurebox");
            Assert.True(game.RunUntil(() => GameObject.Find("AskFriend") != null));
            Assert.Equal(battle.GetBattleFriend().FriendName, Text("FriendName"));
            Assert.False(DatabaseManager.Instance.IsFriend(battle.GetBattleFriendID()));
            game.Tap("Accept");
            Assert.Contains("Request: add_user_friend_list", game.Log.ToString());
            game.Tap("DefineClick");
            Assert.True(game.RunUntil(() => GameObject.Find("Finger") != null));
            game.Tap("SettleUI(Clone)");
            Assert.True(game.InScene("MainScene"));
            Assert.True(game.RunUntil(() => GameHarness.Live<ViewStageMapHUD>() != null && GameHarness.Live<ViewStageMapHUD>().Context.Backpack.Count == 2));

            // The first won stage opens the special roulette; the map's roulette button opens the roulette.
            Banner(game, "map_word_open");
            game.Tap("RouletteClick");
            Assert.NotNull(GameHarness.Live<ViewPontaSelectUIHUD>());
            game.Tap("CloseClick");

            // Lost through the leave menu: no coins, a tenth of the pets' exp, no treasure, and no mission recorded.
            game.Tap("Backpack.0.OnClick");
            Assert.True(game.InScene("ClickBattle"));
            Commands.Run(5f);
            game.Tap("Pause");
            Assert.NotNull(GameObject.Find("LeaveBattle"));
            game.Tap("Exit");
            Assert.True(game.RunUntil(() => GameHarness.Live<UI_Settle_Function>() != null));
            Assert.Equal(eBattleState.Lose, DatabaseManager.playerData.CurrentBattleInfo.CurrentState);
            Assert.Null(GameObject.Find("RewardCoin"));
            Assert.True(game.RunUntil(() => GameObject.Find("Finger") != null));
            Assert.All(Object.FindObjectsOfType(typeof(ExpIncreasLabel)), exp => Assert.Equal("+ " + Mathf.RoundToInt(stage.AwardPetEXP * 0.1f), ((ExpIncreasLabel)exp).GetComponent<UILabel>().text));
            Assert.Null(LastReply(game, "mission_check_reward").GetField("user_award"));
            Assert.Null(GameObject.Find("Treasurebox"));
            Assert.Contains("AudioController: play music Lose ", game.Log.ToString());
            game.Tap("SettleUI(Clone)");
            Assert.True(game.InScene("MainScene"));
            Assert.True(game.RunUntil(() => GameHarness.Live<ViewStageMapHUD>() != null && GameHarness.Live<ViewStageMapHUD>().Context.Backpack.Count == 2));
            Assert.Null(GameHarness.Live<ViewRouletteOpenHUD>());
            Assert.Empty(Host.Exceptions);
        }
    }

    // Stage 2 outlasts 50 combos of auto-play: fever comes with its music, runs its time and gives the battle's music
    // back, and the stage is still won. Each sound the battle plays is loaded: music from the bundle, effects from Resources.
    [Fact]
    public void StageTwoReachesFeverUnderAutoPlayIsStillWonWithItsSoundsAndRaisesTheSpecialRoulette()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered("Rin");
            game.Tap("QuestClick");
            game.Tap("Backpack.0.OnClick");
            Assert.True(game.InScene("ClickBattle"));
            Commands.Run(5f);
            game.Tap("Auto");
            Assert.True(game.RunUntil(() => GameObject.Find("LevelUp") != null, 120f));
            game.Tap("LevelUp");
            BackToTheMap(game, 2);
            Banner(game, "map_word_open");

            int from = game.Log.GetStringBuilder().Length;
            game.Tap("Backpack.1.OnClick");
            Assert.True(game.InScene("ClickBattle"));
            ClickBattleManager manager = GameHarness.Live<ClickBattleManager>();
            Commands.Run(5f);
            game.Tap("Auto");
            // Auto-play's mask blocks the board's input, and still does after the fever.
            GameObject mask = GameObject.FindGameObjectWithTag("EventMask");
            bool masked = false;
            float start = 0f, end = 0f;
            Assert.True(game.RunUntil(() =>
            {
                if (manager.IsFever && start == 0f)
                {
                    start = Time.time;
                }
                if (!manager.IsFever && start > 0f && end == 0f)
                {
                    end = Time.time;
                    masked = mask.activeSelf;
                }
                return GameHarness.Live<UI_Settle_Function>() != null;
            }, 150f));
            Assert.Equal(eBattleState.Win, DatabaseManager.playerData.CurrentBattleInfo.CurrentState);
            Assert.True(start > 0f && end - start >= BattleConst.FeverGameEnterPresentTime + BattleConst.FeverModeFeverTime, start + ".." + end);
            Assert.True(masked);
            string log = game.Log.ToString().Substring(from);
            List<string> music = log.Split('\n').Where(l => l.StartsWith("AudioController: play music ")).Select(l => l.Split(' ')[3]).ToList();
            Assert.Equal(new[] { "Music_Battle", "Music_fever", "Music_Battle" }, music.Take(3));
            Assert.Equal("Win", music.Last());
            foreach (string sound in new[] { BattleConst.PetAttackSoundName, BattleConst.PetSkillSoundName, BattleConst.EnemyDieSoundName, BattleConst.FruitMoveSoundName, BattleConst.FruitRemoveSoundName })
            {
                Assert.Contains("AudioController: play sound " + sound + " ", log);
            }
            Assert.DoesNotContain("AudioController: no audio item", game.Log.ToString());

            // Back on the map, the second won stage raises the special roulette.
            BackToTheMap(game, 3);
            Banner(game, "map_word_levelup");
            Assert.Empty(Host.Exceptions);
        }
    }

    // The settle screen of a won stage through the treasure and the helper's invite (turned down) back to the stage map,
    // with its points.
    static void BackToTheMap(GameHarness game, int points)
    {
        Assert.True(game.RunUntil(() => GameObject.Find("Treasurebox/Gain") != null));
        game.Tap("Treasurebox");
        Assert.True(game.RunUntil(() => GameObject.Find("AskFriend") != null));
        game.Tap("Cancel");
        Assert.True(game.RunUntil(() => GameObject.Find("Finger") != null));
        game.Tap("SettleUI(Clone)");
        Assert.True(game.RunUntil(() => GameHarness.Live<ViewStageMapHUD>() != null && GameHarness.Live<ViewStageMapHUD>().Context.Backpack.Count == points));
    }

    // The banner of a change of the special roulette, over the map: a tap closes it only once its clip has ended, and
    // then the new point's opening plays, whose end shows the roulette button.
    static void Banner(GameHarness game, string sprite)
    {
        ContextRouletteOpenHUD banner = GameHarness.Live<ViewRouletteOpenHUD>().Context;
        ViewStageMapHUD map = GameHarness.Live<ViewStageMapHUD>();
        Assert.Equal(sprite, banner.AnimSprite);
        game.Tap("OnClick");
        Assert.NotNull(GameHarness.Live<ViewRouletteOpenHUD>());
        Assert.False(map.RouletteButton.gameObject.activeSelf);
        Assert.True(game.RunUntil(() => banner.AnimFinish));
        game.Tap("OnClick");
        Assert.Null(GameHarness.Live<ViewRouletteOpenHUD>());
        Assert.True(game.RunUntil(() => map.RouletteButton.gameObject.activeSelf));
    }

    static string Text(string label)
    {
        return GameObject.Find(label).GetComponent<UILabel>().text;
    }

    // The server's reply to the last call of the method, as APIManager logs it.
    static JSONObject LastReply(GameHarness game, string method)
    {
        string log = game.Log.ToString();
        string reply = log.Substring(log.LastIndexOf("Request: " + method)).Split('\n').First(line => line.StartsWith("APIManager Response: "));
        return new JSONObject(reply.Substring("APIManager Response: ".Length), false);
    }
}
