using com.Lorvoro.PuzzleBattle;
using UnityEngine;
using Xunit;

// UIManager as the main menu uses it: screens replace each other under the resident cash panel, a popup opens over a
// screen with its data and gives the input back when it closes, and MainScene opens on GameOperator.GoToUI.
public class UIManagerTests
{
    [Fact]
    public void ScreensReplaceEachOtherPopupsOpenOverThemAndTheSceneOpensOnGoToUI()
    {
        using (GameHarness game = new GameHarness())
        {
            game.StartRegistered();
            UIManager ui = UIManager.Instance;
            ViewCashPanelHUD cash = GameHarness.Live<ViewCashPanelHUD>();
            ViewPrimaryHUD primary = GameHarness.Live<ViewPrimaryHUD>();
            game.Tap("PartyClick");
            Assert.True(primary == null);
            Assert.NotNull(GameHarness.Live<ViewPartyHUD>());
            Assert.Same(cash, GameHarness.Live<ViewCashPanelHUD>());
            Assert.Equal(EnumUI.PartyHUD, ui._NowUseUI);

            // A seat's pet opens its info over the party screen, with the pet's id; closing it gives the input back.
            game.Tap("StageBackpack.0.OnClick");
            ContextAnimalInfoHUD info = GameHarness.Live<ViewAnimalInfoHUD>().Context;
            Assert.Equal(DatabaseManager.playerData.GetParty().user_party_member_seat1, info.ID);
            Assert.NotNull(GameHarness.Live<ViewPartyHUD>());
            Assert.Equal(EnumUI.AnimalInfoHUD, ui._NowUseUI);
            Assert.Equal(EnumUI.PartyHUD, ui._DestroyUI);
            game.Tap("CloseClick");
            Assert.True(GameHarness.Live<ViewAnimalInfoHUD>() == null);
            Assert.Equal(EnumUI.PartyHUD, ui._NowUseUI);
            ui.SetViewData(EnumUI.AnimalInfoHUD, 1, false, 0, false);
            Assert.True(GameHarness.Live<ViewAnimalInfoHUD>() == null);

            GameOperator.Instance.GoToUI = EnumUI.PartyHUD;
            LoadScene.Instance.LoadLevelByName("MainScene");
            Assert.True(game.RunUntil(() => UIManager.Instance != ui && GameHarness.Live<ViewPartyHUD>() != null));
            Assert.Equal(EnumUI.PartyHUD, UIManager.Instance._NowUseUI);
            Assert.NotEqual(0, GameHarness.Live<ViewPartyHUD>().Context.PetBackpack.Count);
            Assert.NotNull(GameHarness.Live<ViewCashPanelHUD>());
            Assert.Empty(Host.Exceptions);
        }
    }
}
