/*
 * Drives the main menu through a GameHarness by tapping named buttons and setting fields, then
 * checks the live views' contexts, the cash panel, the message box and the harness log. Each test
 * starts a fresh harness, registers a player and ends by asserting that Host.Exceptions is empty.
 * The static helpers at the bottom read the rows of an EZData Collection into lists and fetch the
 * live cash panel and message box, so each assertion reads what the screens show at that moment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.Lorvoro.PuzzleBattle;
using EZData;
using UnityEngine;
using Xunit;

// The main menu's friends, collection book, item bag, shops and card draw, tapped as a player would.
public class ShopTests
{
    // Nana registers; Momo's search with a short id is refused, she invites Nana and Hanako. Nana comes
    // back, accepts Taro's invite, turns Momo's down, then removes Taro; the counts follow.
    [Fact]
    public void FriendsAreSearchedInvitedAcceptedRejectedAndRemoved()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered("Nana");
            // Nana's account is read right after her registration; the prefs file sits in the
            // harness folder.
            string nana = PlayerPrefs.GetString(PlayerPrefsMethod.USER_ACCOUNT), prefs = Path.Combine(game.Folder, "PlayerPrefs.txt");
            // Moving the file aside means Momo's start does not find Nana's saved prefs, and the
            // copy is kept for restoring Nana later.
            File.Move(prefs, prefs + ".nana");
            game.StartRegistered("Momo");
            game.Tap("FriendsClick");
            game.Tap("IDSearchClick");
            // Dropping the first character leaves the id one short; the 5010 message and the
            // absent search_user_friend_list log entry show the search is refused before any
            // request.
            game.Set("SearchAccount", nana.Substring(1));
            game.Tap("SearchClick");
            Assert.Equal(DataTableManager.GetString(5010), Message());
            Assert.DoesNotContain("search_user_friend_list", game.Log.ToString());
            game.Tap("DefineClick");
            // The second account is a fixed id that the search expects to resolve to Hanako.
            foreach (string account in new[] { nana, "1000000002" })
            {
                game.Set("SearchAccount", account);
                game.Tap("SearchClick");
                // Each search lists exactly one row, so the invite below always targets row 0.
                Assert.Equal(new[] { account == nana ? "Nana" : "Hanako" }, Names());
                game.Tap("Backpack.0.InviteClick");
                game.Tap("DefineClick");
                Assert.Equal(DataTableManager.GetString(5006), Message());
                game.Tap("DefineClick");
            }

            // The copy overwrites Momo's prefs with Nana's and keeps the .nana file in place.
            File.Copy(prefs + ".nana", prefs, true);
            game.Start();
            // LoginClick is only tapped once the login HUD exists with HUDFlag 0.
            Assert.True(game.RunUntil(() => GameHarness.Live<ViewLoginHUD>() != null && GameHarness.Live<ViewLoginHUD>().Context.HUDFlag == 0));
            game.Tap("LoginClick");
            game.Tap("FriendsClick");
            game.Tap("InviteListClick");
            // Taro's invite is not sent by this test, so it comes from the harness's data; Momo's
            // invite from above is second.
            Assert.Equal(new[] { "Taro", "Momo" }, Names());
            game.Tap("Backpack.0.AgreeClick");
            game.Tap("DefineClick");
            // Accepting Taro removed his row, so Momo's invite is now row 0 and is rejected at the
            // same index.
            game.Tap("Backpack.0.DisagreeClick");
            game.Tap("DefineClick");
            Assert.Empty(Names());
            game.Tap("FriendListClick");
            // Only the accepted invite became a friend; the rejected one left no trace.
            Assert.Equal(new[] { "Taro" }, Names());
            game.Tap("Backpack.0.DeleteClick");
            game.Tap("DefineClick");
            Assert.Equal(DataTableManager.GetString(5040), Message());
            Assert.Empty(Names());
            // The friend count on the context drops with the list, not only the rows.
            Assert.Equal(0, GameHarness.Live<ViewFriendHUD>().Context.FriendNumber);

            // Back on the main screen, its refresh of the lists clears the invite badge.
            game.Tap("DefineClick");
            game.Tap("ReturnClick");
            // RunUntil polls until the primary HUD is live and its invite count has been refreshed
            // to zero.
            Assert.True(game.RunUntil(() => GameHarness.Live<ViewPrimaryHUD>() != null && GameHarness.Live<ViewPrimaryHUD>().Context.UserInfo.InviteNumber == 0));
            Assert.Empty(Host.Exceptions);
        }
    }

    // Page 1 holds the four starter pets: its diamonds are paid once. Pages 2 and 3 show who is missing.
    [Fact]
    public void TheCollectionBookShowsOwnedPetsAndPaysACompletedPageOnce()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered();
            game.Tap("CollectBookClick");
            ViewCollectBookHUD view = GameHarness.Live<ViewCollectBookHUD>();
            game.Tap("PreviousClick");
            // After one tap back, the book is on page 1 with its receive button showing.
            Assert.True(view.Context.PageIndex == 1 && view.ReceiveButton.gameObject.activeSelf);
            int diamonds = Cash().diamond;
            game.Tap("ReceiveClick");
            Assert.True(view.Context.IsComplete && !view.ReceiveButton.gameObject.activeSelf);
            // The page reward is exactly five diamonds, read from the live cash panel.
            Assert.Equal(diamonds + 5, Cash().diamond);
            game.Tap("NextClick");
            Assert.Equal(new[] { false, false }, Rows(view.Context.CollectBackpack, c => c.Have).Take(2));
            game.Tap("NextClick");
            game.Tap("NextClick");
            // Two more taps forward reach a page where two of the first four pets are owned, so it
            // is incomplete and offers no reward.
            Assert.Equal(new[] { true, true, false, false }, Rows(view.Context.CollectBackpack, c => c.Have).Take(4));
            Assert.False(view.Context.IsComplete || view.ReceiveButton.gameObject.activeSelf);

            game.Tap("ReturnClick");
            game.Tap("CollectBookClick");
            view = GameHarness.Live<ViewCollectBookHUD>();
            // Reopening the book shows page 1 complete with no receive button, so the reward
            // cannot be claimed twice.
            Assert.True(view.Context.IsComplete && !view.ReceiveButton.gameObject.activeSelf);
            Assert.Empty(Host.Exceptions);
        }
    }

    // Each tab lists its items; a cancelled question uses nothing; a battle item and the EXP boost are used.
    [Fact]
    public void ItemsAreListedByTabAndUsedOneAtATime()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered();
            game.Tap("ItemClick");
            ContextItemHUD bag = GameHarness.Live<ViewItemHUD>().Context;
            // Rows reads every row in order, so these arrays check the row count and each count
            // together; the default tab holds two items of one each.
            Assert.Equal(new[] { 1, 1 }, Rows(bag.Backpack, i => i.ItemNumber));
            game.Tap("TicketItemClick");
            Assert.Equal(new[] { 5, 5 }, Rows(bag.Backpack, i => i.ItemNumber));
            game.Tap("BattleItemClick");
            game.Tap("Backpack.0.OnUseClick");
            game.Tap("CancelClick");
            // Cancelling the question sends no use_user_item request.
            Assert.DoesNotContain("use_user_item", game.Log.ToString());
            game.Tap("Backpack.0.OnUseClick");
            game.Tap("DefineClick");
            // Confirming uses one item from the first battle row, leaving four rows with the first
            // at 2.
            Assert.Equal(new[] { 2, 3, 3, 3 }, Rows(bag.Backpack, i => i.ItemNumber));
            game.Tap("GeneralItemClick");
            game.Tap("Backpack.0.OnUseClick");
            game.Tap("DefineClick");
            // After the EXP boost is used only one general row remains, named by string 1412.
            Assert.Equal(new[] { DataTableManager.GetString(1412) }, Rows(bag.Backpack, i => i.ItemName));
            Assert.Empty(Host.Exceptions);
        }
    }

    // Coins, energy and items for diamonds or coins, until the diamonds run short; the age question comes
    // before the diamond shop, whose purchase ends unpaid.
    [Fact]
    public void TheShopsSellTheirGoodsAndADiamondPurchaseEndsUnpaid()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered();
            // Coin, energy and diamond are snapshotted in that order before any purchase.
            int[] start = { Cash().coin, Cash().energy, Cash().diamond };
            game.Tap("StoreListClick");
            Buy(game, "BuyCoinClick", 0);
            Buy(game, "BuyEnergyClick", 1);
            Buy(game, "BuyItemClick", 0, 2);
            // The three shops together add 700 coins and 50 energy and cost 6 diamonds, e.g. coin
            // row 0, energy row 1 and item rows 0 and 2.
            Assert.Equal(new[] { start[0] + 700, start[1] + 50, start[2] - 6 }, new[] { Cash().coin, Cash().energy, Cash().diamond });
            // Item 3 is counted in the player data, not on screen, after the item purchase.
            Assert.Equal(4, DatabaseManager.playerData.GetItem(3).user_item_num);
            game.Tap("BuyCoinClick");
            game.Tap("Backpack.1.OnClick");
            game.Tap("DefineClick");
            // Coin row 1 costs more diamonds than remain, so message 5001 appears instead of a
            // sale.
            Assert.Equal(DataTableManager.GetString(5001), Message());
            game.Tap("DefineClick");
            game.Tap("CloseClick");
            // The refused purchase leaves coins and diamonds where the three sales put them.
            Assert.Equal(new[] { start[0] + 700, start[2] - 6 }, new[] { Cash().coin, Cash().diamond });

            game.Tap("BuyDiamondClick");
            // Opening the diamond shop first asks the age question, message 5060.
            Assert.Equal(DataTableManager.GetString(5060), Message());
            game.Tap("CancelClick");
            game.Tap("DefineClick");
            // ViewFlag 0 shows the diamond list is open after the question is answered.
            Assert.Equal(0, GameHarness.Live<ViewStoreHUD>().Context.ViewFlag);
            game.Tap("Backpack.0.OnClick");
            // The purchase of row 0 is logged as cancelled, and diamonds stay unchanged below.
            Assert.Contains("purchase diamond_005 cancelled", game.Log.ToString());
            Assert.Equal(start[2] - 6, Cash().diamond);
            Assert.Empty(Host.Exceptions);
        }
    }

    // A coin draw and a diamond draw each show the pet drawn; ten at once costs more than is left.
    // The screen returns to where it was opened from.
    [Fact]
    public void DrawCardDrawsPetsShowsThemAndReturnsWhereItCameFrom()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered();
            game.Tap("DrawCardClick");
            ContextDrawCardHUD draw = GameHarness.Live<ViewDrawCardHUD>().Context;
            List<Pet> pets = DatabaseManager.playerData.PetList;
            // Pet count, coins and diamonds are snapshotted before the draws.
            int[] start = { pets.Count, Cash().coin, Cash().diamond };
            for (int i = 0; i < 2; i++)
            {
                game.Tap("Backpack." + i + ".OnClick");
                // Each draw adds one pet, switches HUDFlag to 1 and shows exactly one card.
                Assert.Equal(new[] { start[0] + 1 + i, 1, 1 }, new[] { pets.Count, draw.HUDFlag, draw.ShowCardBackpack.Count });
                // The card shown is the pet with the highest UserPetID, the one just drawn.
                Assert.Equal(pets.OrderBy(p => p.UserPetID).Last().PetName, draw.ShowCardBackpack.GetItem(0).CardName);
                game.Tap("CloseShowCardClick");
            }
            // The coin draw costs 1000 coins and the diamond draw 5 diamonds.
            Assert.Equal(new[] { start[1] - 1000, start[2] - 5 }, new[] { Cash().coin, Cash().diamond });
            game.Tap("Backpack.2.OnClick");
            // The ten-pet draw is refused with message 5001; no pets are added and the screen
            // stays on HUDFlag 0.
            Assert.Equal(DataTableManager.GetString(5001), Message());
            game.Tap("DefineClick");
            Assert.Equal(new[] { start[0] + 2, 0 }, new[] { pets.Count, draw.HUDFlag });
            game.Tap("ReturnClick");
            // Opened from the main menu, ReturnClick goes back to the primary HUD.
            Assert.NotNull(GameHarness.Live<ViewPrimaryHUD>());

            game.Tap("StoreListClick");
            game.Tap("DrawCardClick");
            game.Tap("ReturnClick");
            // Opened from the store list, the same ReturnClick goes back there instead.
            Assert.NotNull(GameHarness.Live<ViewStoreListHUD>());
            Assert.Empty(Host.Exceptions);
        }
    }

    // Opens a shop, buys each row listed (confirming) and closes it.
    static void Buy(GameHarness game, string shop, params int[] rows)
    {
        game.Tap(shop);
        foreach (int row in rows)
        {
            game.Tap("Backpack." + row + ".OnClick");
            game.Tap("DefineClick");
        }
        game.Tap("CloseClick");
    }

    static List<string> Names()
    {
        // Reads the friend names from whichever list the friend screen currently shows.
        return Rows(GameHarness.Live<ViewFriendHUD>().Context.Backpack, f => f.FriendName);
    }

    static List<T> Rows<R, T>(Collection<R> rows, Func<R, T> value) where R : Context
    {
        // Walks indexes 0 to Count minus 1 through GetItem; an empty collection gives an empty
        // list.
        return Enumerable.Range(0, rows.Count).Select(i => value(rows.GetItem(i))).ToList();
    }

    static ContextUserCash Cash()
    {
        // Reads the resident cash panel each call, so values reflect the latest purchase.
        return GameHarness.Live<ViewCashPanelHUD>().Context.UserCash;
    }

    static string Message()
    {
        // Returns the text of the message box that is live now; callers expect one to be open.
        return GameHarness.Live<ViewMessageBoxHUD>().Context.MessageText;
    }
}
