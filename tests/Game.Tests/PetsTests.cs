/*
 * Drives the game through GameHarness as a new player and checks what the screens show against the
 * server's replies, which are read back from the harness log. Draw opens the draw card screen only
 * when it is not already up, and returns the drawn pet's id from the latest draw_card reply.
 * Reply, Count and Party all parse that same log, so each assert on a reply reads the last logged
 * call of its method. Rows turns an EZData collection into a list so its rows can be searched and
 * compared with LINQ.
 */
using System.Collections.Generic;
using System.Linq;
using com.Lorvoro.PuzzleBattle;
using UnityEngine;
using Xunit;

// The cash panel and the pet screens (party, pet info, level-up) as a new player uses them from the main menu, with
// more pets drawn on the draw card screen.
public class PetsTests
{
    /// <summary>
    /// Every cash figure is compared with the server's user_info rather than with fixed numbers:
    /// the register reply first, then the draw_card and mission_check_energy replies.
    /// </summary>
    [Fact]
    public void TheCashPanelShowsTheServersCashTheEnergyComingBackAndTheBuffs()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered();
            ContextCashPanelHUD cash = GameHarness.Live<ViewCashPanelHUD>().Context;
            JSONObject user = Reply(game, "register").GetField("user_info");
            // The panel's diamond figure is expected to be the paid and free diamonds of the
            // register reply added together.
            Assert.Equal(new[] { Int(user, "user_coin"), Int(user, "user_diamond") + Int(user, "user_diamond_free"), Int(user, "user_energy") },
                new[] { cash.UserCash.coin, cash.UserCash.diamond, cash.UserCash.energy });
            // A newly registered player is expected to show no countdown, only the text Full.
            Assert.Equal("Full", cash.EnergyRecoveryTime);
            Assert.Equal(string.Format("{0:N0}P", Int(user, "user_ponta")), cash.UserCash.ponta);
            Draw(game, 1);
            // After the diamond draw, the panel is expected to match only the free diamonds in the
            // draw_card reply, not the paid-plus-free sum checked above.
            Assert.Equal(Int(Reply(game, "draw_card").GetField("user_info"), "user_diamond_free"), cash.UserCash.diamond);
            game.Tap("ReturnClick");

            // The tips with no buff running show no timer; the exp item starts one: its icon, its row and its hour.
            GameObject[] rows = GameHarness.Live<ViewCashPanelHUD>().BuffTimer;
            game.Tap("ShowBuffTipsClick");
            Assert.True(cash.ShowBuffTips && !cash.ShowBuff);
            Assert.All(rows, row => Assert.False(row.activeSelf));
            game.Tap("ItemClick");
            game.Tap("GeneralItemClick");
            game.Tap("Backpack.0.OnUseClick");
            game.Tap("DefineClick");
            game.Tap("ReturnClick");
            // BuffIcon is read only while ShowBuff is on; with no buff showing, null is compared
            // and the assert fails.
            Assert.Equal("buff_exp", cash.ShowBuff ? cash.BuffIcon : null);
            // Of the four timer rows, only the first is expected to light for the exp buff.
            Assert.Equal(new[] { true, false, false, false }, rows.Select(row => row.activeSelf));
            Assert.Equal(59, cash.ExpTimer.TotalHours * 60 + cash.ExpTimer.Minutes);

            // A stage's energy, spent on leaving its battle: the countdown from the server's recovery time, then the point back.
            game.Tap("QuestClick");
            game.Tap("Backpack.0.OnClick");
            Assert.True(game.InScene("ClickBattle"));
            // Lets the battle run for five seconds of game time before it is paused and left.
            Commands.Run(5f);
            game.Tap("Pause");
            game.Tap("Exit");
            Assert.True(game.RunUntil(() => GameObject.Find("Finger") != null));
            game.Tap("SettleUI(Clone)");
            Assert.True(game.RunUntil(() => GameHarness.Live<ViewStageMapHUD>() != null));
            cash = GameHarness.Live<ViewCashPanelHUD>().Context;
            // The energy and the countdown are read together so that both describe the same moment
            // after the energy was spent.
            int energy = cash.UserCash.energy, left = Seconds(cash.EnergyRecoveryTime);
            Assert.Equal(Int(Reply(game, "mission_check_energy").GetField("user_info"), "user_energy"), energy);
            Assert.InRange(left, 200, 300);
            Host.Run(60f);
            // After 60 simulated seconds the countdown must have dropped by 60, give or take one
            // second to allow for rounding at each read.
            Assert.InRange(Seconds(cash.EnergyRecoveryTime), left - 61, left - 59);
            // Runs for at most the seconds that were left; the panel must gain exactly one point
            // within that time, and the player data must agree.
            Assert.True(Host.RunUntil(() => cash.UserCash.energy == energy + 1, left));
            Assert.Equal(energy + 1, DatabaseManager.playerData.user_energy);
            Assert.Empty(Host.Exceptions);
        }
    }

    [Fact]
    public void FiltersAndSortChangeThePartysListAndTheSeatsAndLeaderAreSavedForTheMainScreen()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered();
            int[] drawn = { Draw(game, 0), Draw(game, 0) };
            game.Tap("ReturnClick");
            game.Tap("PartyClick");
            ContextPartyHUD party = GameHarness.Live<ViewPartyHUD>().Context;
            // The loop index is both the index into Filters and the PetKind, so each tap must
            // leave exactly the pets that GetPetList returns for that kind.
            for (int kind = 0; kind < 4; kind++)
            {
                game.Tap(Filters[kind]);
                Assert.Equal(DatabaseManager.playerData.GetPetList(kind).Count, party.PetBackpack.Count);
                Assert.All(Rows(party.PetBackpack), row => Assert.Equal(kind, row.PetKind));
            }
            game.Tap("AllClick");
            game.Tap("SortClick");
            Assert.Equal(Localization.Get("PetSort_1"), party.SortText);
            // After AllClick, one SortClick switches to the PetSort_1 order, which is expected to
            // list attack from highest to lowest.
            Assert.Equal(Rows(party.PetBackpack).Select(row => row.PetATK).OrderByDescending(atk => atk), Rows(party.PetBackpack).Select(row => row.PetATK));

            // Each drawn pet dragged to the seat of its element (the drag shows that element's seats while it lasts).
            int[] seats = Rows(party.StageBackpack).Select(seat => seat.ID).ToArray();
            foreach (int id in drawn)
            {
                // The row is looked up per pet, so the path names the row that holds that id at
                // that moment.
                string row = "PetBackpack." + Rows(party.PetBackpack).FindIndex(pet => pet.ID == id) + ".";
                game.Tap(row + "DragDropStart");
                // NowKind is read while the drag lasts; it names the seat that the pet will take,
                // and it must return to -1 once the drag ends.
                seats[party.NowKind] = id;
                game.Tap(row + "DragDropEnd");
                Assert.Equal(-1, party.NowKind);
                game.Tap(row + "DragDropTrigged");
            }
            Assert.Equal(seats, Rows(party.StageBackpack).Select(seat => seat.ID));

            // The last one made leader from its seat's info; the back button does nothing while the info is open.
            int leader = drawn[1];
            game.Tap("StageBackpack." + System.Array.IndexOf(seats, leader) + ".OnClick");
            game.Tap("SetLeaderClick");
            game.Tap("DefineClick");
            // The confirm sends the party save, and the master id is read from that save's reply.
            Assert.Equal(leader, Int(Party(game), "user_party_master_id"));
            game.Tap("DefineClick");
            Assert.Equal(new[] { leader }, Rows(party.StageBackpack).Where(seat => seat.PetIsLeader).Select(seat => seat.ID));
            int saves = Count(game, "set_user_party_member_seat");
            game.Tap("ReturnClick");
            Assert.Equal(saves, Count(game, "set_user_party_member_seat"));
            game.Tap("CloseClick");
            game.Tap("ReturnClick");
            // The last save's reply holds seats 1 to 4 as separate fields, read in order and
            // expected to match the seats array.
            Assert.Equal(seats, Enumerable.Range(1, 4).Select(i => Int(Party(game), "user_party_member_seat" + i)));
            Assert.True(game.RunUntil(() => GameHarness.Live<ViewPrimaryHUD>() != null));
            List<PetItem> main = Rows(GameHarness.Live<ViewPrimaryHUD>().Context.Backpack);
            // The main screen lists the party in seat order, with only the chosen leader marked.
            Assert.Equal(seats, main.Select(pet => pet.ID));
            Assert.Equal(new[] { leader }, main.Where(pet => pet.PetIsLeader).Select(pet => pet.ID));
            Assert.Empty(Host.Exceptions);
        }
    }

    [Fact]
    public void PetInfoSellsPetsOutOfThePartyOnlyOpensTheLevelUpAndSetsTheLeader()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered();
            int[] drawn = { Draw(game, 0), Draw(game, 0) };
            game.Tap("ReturnClick");
            game.Tap("PartyClick");
            ContextPartyHUD party = GameHarness.Live<ViewPartyHUD>().Context;
            // Tries to sell a pet that is in the party first; this must only show the AnimalInfo_8
            // message and send no sell_user_pet.
            game.Tap("PetBackpack." + Rows(party.PetBackpack).FindIndex(pet => pet.PetInParty) + ".OnClick");
            game.Tap("SellClick");
            Assert.Equal(Localization.Get("AnimalInfo_8"), GameHarness.Live<ViewMessageBoxHUD>().Context.MessageText);
            game.Tap("DefineClick");
            game.Tap("CloseClick");
            Assert.Equal(0, Count(game, "sell_user_pet"));

            // The drawn pets, out of the party, sold at the price the confirmation shows.
            foreach (int id in drawn)
            {
                int coin = DatabaseManager.Instance.UserCash.coin;
                game.Tap("PetBackpack." + Rows(party.PetBackpack).FindIndex(pet => pet.ID == id) + ".OnClick");
                game.Tap("SellClick");
                // The price is the number shown in the confirmation, so the coin check depends on
                // what the screen showed and not on a table value.
                int price = int.Parse(GameHarness.Live<ViewMessageBoxHUD>().Context.ItemText);
                game.Tap("DefineClick");
                // Both the server's reply and the local cash must equal the old coins plus the
                // shown price.
                Assert.Equal(new[] { coin + price, coin + price }, new[] { Int(Reply(game, "sell_user_pet").GetField("user_info"), "user_coin"), DatabaseManager.Instance.UserCash.coin });
                Assert.DoesNotContain(Rows(party.PetBackpack), pet => pet.ID == id);
                // A successful sale closes the pet info screen.
                Assert.Null(GameHarness.Live<ViewAnimalInfoHUD>());
            }

            // Level up from a seat's info: the party is saved, then the level-up screen opens on that pet and comes back.
            int member = party.StageBackpack.GetItem(2).ID, saves = Count(game, "set_user_party_member_seat");
            game.Tap("StageBackpack.2.OnClick");
            game.Tap("LevelUpClick");
            Assert.Equal(saves + 1, Count(game, "set_user_party_member_seat"));
            Assert.True(game.RunUntil(() => GameHarness.Live<ViewPetLevelUpHUD>() != null));
            Assert.Equal(member, GameHarness.Live<ViewPetLevelUpHUD>().Context.PetA.ID);
            game.Tap("ReturnClick");
            game.Tap("ReturnClick");

            // The leader set from the main screen's pet.
            Assert.True(game.RunUntil(() => GameHarness.Live<ViewPrimaryHUD>() != null));
            List<PetItem> main = Rows(GameHarness.Live<ViewPrimaryHUD>().Context.Backpack);
            game.Tap("Backpack.3.OnClick");
            game.Tap("SetLeaderClick");
            game.Tap("DefineClick");
            Assert.Equal(main[3].ID, Int(Party(game), "user_party_master_id"));
            // main was taken before the change; the same rows are expected to update in place so
            // that only the fourth becomes leader.
            Assert.Equal(new[] { false, false, false, true }, main.Select(pet => pet.PetIsLeader));
            Assert.Empty(Host.Exceptions);
        }
    }

    [Fact]
    public void TheLevelUpShowsTheCostAndLevelOfAMaterialRefusesWithTooFewCoinsAndStrengthensThePet()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered();
            // Three coin draws and then two diamond draws; the coin draws are expected to use up
            // every coin, as the next check confirms.
            for (int i = 0; i < 5; i++)
            {
                Draw(game, i < 3 ? 0 : 1);
            }
            game.Tap("ReturnClick");
            Assert.Equal(0, DatabaseManager.Instance.UserCash.coin);
            int target = GameHarness.Live<ViewPrimaryHUD>().Context.Backpack.GetItem(1).ID;
            game.Tap("Backpack.1.OnClick");
            game.Tap("LevelUpClick");
            ContextPetLevelUpHUD levelUp = GameHarness.Live<ViewPetLevelUpHUD>().Context;
            Assert.Equal(target, levelUp.PetA.ID);
            Assert.Equal(5, levelUp.PetBackpack.Count);

            // The element filter holds through a change of sort.
            int kind = levelUp.PetBackpack.GetItem(0).PetKind;
            // The first row's PetKind indexes Filters directly, so the filter tapped is that row's
            // element.
            game.Tap(Filters[kind]);
            game.Tap("SortClick");
            Assert.All(Rows(levelUp.PetBackpack), pet => Assert.Equal(kind, pet.PetKind));
            game.Tap("AllClick");

            // Each material chosen shows its cost and the level it would give; with no coins the shop is offered instead.
            for (int row = 0; row < 2; row++)
            {
                // Each trigger replaces the single material slot PetB; the preview must show a
                // coin cost and a level above the current one.
                game.Tap("PetBackpack." + row + ".DragDropTrigged");
                Assert.Equal(levelUp.PetBackpack.GetItem(row).ID, levelUp.PetB.ID);
                Assert.True(levelUp.ViewNeedCoin && levelUp.NeedCoin > 0 && levelUp.NextLevel > levelUp.NowLevel);
            }
            game.Tap("LevelUpClick");
            // With no coins, the 5002 message comes first and no strengthen_pet is sent;
            // confirming it opens the store on page 1.
            Assert.Equal(DataTableManager.GetString(5002), GameHarness.Live<ViewMessageBoxHUD>().Context.MessageText);
            game.Tap("DefineClick");
            Assert.Equal(0, Count(game, "strengthen_pet"));
            Assert.Equal(1, GameHarness.Live<ViewStoreHUD>().Context.ViewFlag);
            game.Tap("CloseClick");

            // The rarest material sold from its info for coins, and the cheapest one used.
            List<PartyPetItem> rows = Rows(levelUp.PetBackpack);
            // Sells the rarest row so that the cheapest one is left to use as the material.
            game.Tap("PetBackpack." + rows.IndexOf(rows.OrderByDescending(row => row.PetRare).First()) + ".OnClick");
            game.Tap("SellClick");
            game.Tap("DefineClick");
            // Rows are read again because the sale removed one, so the old indices no longer hold.
            rows = Rows(levelUp.PetBackpack);
            int material = rows.OrderBy(row => row.PetRare).First().ID;
            game.Tap("PetBackpack." + rows.FindIndex(row => row.ID == material) + ".DragDropTrigged");
            // Cost and preview level are taken before the call so they can be compared with the
            // reply.
            int coin = DatabaseManager.Instance.UserCash.coin, cost = levelUp.NeedCoin, next = levelUp.NextLevel;
            game.Tap("LevelUpClick");
            JSONObject reply = Reply(game, "strengthen_pet");
            Assert.Equal(coin - cost, Int(reply.GetField("user_info"), "user_coin"));
            int level = Int(reply.GetField("user_pet").list.First(pet => Int(pet, "user_pet_id") == target), "user_pet_lv");
            // Without a great success the new level must equal the preview's NextLevel; with one,
            // this line accepts any level.
            Assert.Equal(Int(reply, "great_success") == 0 ? next : level, level);
            Assert.Equal(level, levelUp.PetA.PetLV);
            // Five materials, minus the one sold and the one consumed, leaves three.
            Assert.Equal(3, levelUp.PetBackpack.Count);

            // The merge and the exp bar play up to the new level; then the details close.
            Assert.True(game.RunUntil(() => levelUp.IsSkip));
            // After the animation the material slot is cleared to id 0 and NowLevel has reached
            // the new level.
            Assert.Equal(new[] { 0, level }, new[] { levelUp.PetB.ID, levelUp.NowLevel });
            game.Tap("SkipClick");
            Assert.False(levelUp.ViewDetails);
            Assert.True(GameHarness.Live<ViewCashPanelHUD>().Context.ViewCoin);
            Assert.Empty(Host.Exceptions);
        }
    }

    /// <summary>
    /// Index i is the filter for PetKind i, which both the party test and the level-up test rely
    /// on.
    /// </summary>
    static readonly string[] Filters = { "GroundClick", "WaterClick", "FireClick", "WindClick" };

    // One draw of a card of the draw card screen (0 for coins, 1 for diamonds), opened from the main screen: the new pet's id.
    static int Draw(GameHarness game, int card)
    {
        // Only the first draw opens the screen; later draws reuse it while it stays open.
        if (GameHarness.Live<ViewDrawCardHUD>() == null)
        {
            game.Tap("DrawCardClick");
        }
        game.Tap("Backpack." + card + ".OnClick");
        game.Tap("CloseShowCardClick");
        // The id of the first pet in draw_card_result is returned.
        return Int(Reply(game, "draw_card").GetField("draw_card_result").list[0], "user_pet_id");
    }

    static List<T> Rows<T>(EZData.Collection<T> rows) where T : EZData.Context
    {
        return Enumerable.Range(0, rows.Count).Select(rows.GetItem).ToList();
    }

    /// <summary>
    /// Parses the countdown as minutes and seconds, e.g. "4:05" gives 4*60+5 = 245.
    /// </summary>
    static int Seconds(string minutesSeconds)
    {
        string[] part = minutesSeconds.Split(':');
        return int.Parse(part[0]) * 60 + int.Parse(part[1]);
    }

    static int Int(JSONObject json, string field)
    {
        // JSON numbers are held in n as floating point; the cast cuts off any fraction.
        return (int)json.GetField(field).n;
    }

    static int Count(GameHarness game, string method)
    {
        // Counts whole log lines that equal the request line, so a line for another method whose
        // name only starts with this one is not counted.
        return game.Log.ToString().Split('\n').Count(line => line == "APIManager Request: " + method);
    }

    static JSONObject Party(GameHarness game)
    {
        // Returns the first entry of user_party from the last party save.
        return Reply(game, "set_user_party_member_seat").GetField("user_party").list[0];
    }

    // The server's reply to the last call of the method, as APIManager logs it.
    static JSONObject Reply(GameHarness game, string method)
    {
        string log = game.Log.ToString();
        // Starts at the last request for the method and takes the first response line after it; if
        // the method was never called, LastIndexOf gives -1 and Substring throws.
        string reply = log.Substring(log.LastIndexOf("Request: " + method)).Split('\n').First(line => line.StartsWith("APIManager Response: "));
        return new JSONObject(reply.Substring("APIManager Response: ".Length), false);
    }
}
