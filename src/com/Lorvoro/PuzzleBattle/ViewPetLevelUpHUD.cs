/*
 * Drives the pet level-up screen: the player picks a base pet, drags a second pet from a backpack
 * list onto it, and watches merge and level-up effects while an EXP bar animates. Other screens
 * and effect objects talk to it through SetViewData string commands, which update the shared
 * ContextPetLevelUpHUD that the bound UI reads. OpenHUD sets the base pet and fills the list, a
 * drop sets the second pet once ButtonLevelUpIsEnable approves it, PetMergeFinish clears that pet
 * and plays the success effect, and SuccessFinish starts the EXP bar that Update advances level by
 * level.
 */
using System.Collections;
using System.Collections.Generic;
using EZData;
using UnityEngine;

namespace com.Lorvoro.PuzzleBattle
{
    public class ViewPetLevelUpHUD : ViewBase
    {
        public ContextPetLevelUpHUD Context;

        public GameObject CompostSucsess;
        public GameObject CompostSucsessGreat;
        public GameObject CompostLevelUp;
        public UIButton ButtonLevelUp;
        public Transform EffectCamera;
        /// <summary>
        /// Latest pet list from the player data, filtered by kind and sorted; rebuilt on OpenHUD
        /// and UPDATE.
        /// </summary>
        public List<Pet> PetList = new List<Pet>();
        public Animator PetMerge;

        /// <summary>
        /// The one effect object currently shown; ActiveCompost destroys it before spawning the
        /// next.
        /// </summary>
        private GameObject instance;

        private void Awake()
        {
            GameOperator.GAv3.LogScreen("team_fusion");
            Debug.Log("GA Screen:team_fusion");
            Context = new ContextPetLevelUpHUD(this);
            base.SetContext(Context);
            // Configures the shared currency panel for this screen: energy hidden, coin and
            // diamond shown.
            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewEnergy", false });
            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewCoin", true });
            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewDiamond", true });
        }

        private void Update()
        {
            if (Context != null)
            {
                if (Context.StartSliderEXP)
                {
                    // Dividing by 0.8 fills the bar from 0 to 1 in 0.8 seconds, independent of
                    // frame rate.
                    Context.ExpRatio += Time.deltaTime / 0.8f;
                    // Stop point: once the displayed level has caught up with the pet's real
                    // level, the bar halts at the final fraction. Example: NowLevel 5, PetLV 7,
                    // EndExpRatio 0.4 fills the bar twice (5 to 6, 6 to 7) and then stops at 0.4
                    // on level 7.
                    if (Context.NowLevel >= Context.PetA.PetLV && Context.ExpRatio >= Context.EndExpRatio)
                    {
                        Context.ExpRatio = Context.EndExpRatio;
                        Context.StartSliderEXP = false;
                        Context.IsSkip = true;
                    }

                    // A full bar counts one level: the counter advances, the bar restarts from
                    // empty, the next-level HP/ATK preview shows and the level-up effect (case 2)
                    // plays.
                    if (Context.ExpRatio >= 1.0f)
                    {
                        Context.NowLevel++;
                        Context.ExpRatio = 0.0f;
                        Context.ViewNextHPATK = true;
                        Context.SetNextHPATK(1);
                        // Each preview lasts 0.7 seconds, shorter than the 0.8 seconds one refill
                        // takes, so it is hidden before the next level-up shows it again.
                        StartCoroutine(ShowNextHPATK());
                        ActiveCompost(2);
                    }
                }
            }
        }

        public IEnumerator ShowNextHPATK()
        {
            yield return new WaitForSeconds(0.7f);
            if (Context != null)
            {
                Context.SetNextHPATK(0);
                Context.ViewNextHPATK = false;
            }
        }

        public override void SetViewData(System.Object[] _data)
        {
            // Element 0 names the command; the types of later elements depend on it, and a
            // mismatched type makes the unboxing casts below throw.
            string command = _data[0].ToString();
            if (Context != null)
            {
                if (command == "REMOVE")
                {
                    // Element 1 must be a boxed int pet ID.
                    int petID = (int)_data[1];
                    Context.RemovePetItem(petID);
                }

                if (command == "UPDATE")
                {
                    if (Context != null)
                    {
                        // NowKind -1 lists pets of every kind; any other value filters by that
                        // kind.
                        if (Context.NowKind == -1)
                        {
                            PetList = DatabaseManager.playerData.GetPetList();
                        }
                        else
                        {
                            PetList = DatabaseManager.playerData.GetPetList(Context.NowKind);
                        }

                        PetSortCompare.Sort(PetList, Context.petSortType);
                        // Rebuilding the backpack after sorting keeps the display in the chosen
                        // sort order.
                        UpdatePetData(PetList);
                    }
                }

                if (command == "OpenHUD")
                {
                    // HUDFlag is optional and keeps its earlier value when only two elements are
                    // sent.
                    if (_data.Length > 2)
                    {
                        Context.HUDFlag = (int)_data[2];
                    }

                    // Element 1 is the base pet ID, placed in slot 0; drops set slot 1.
                    Context.SetLevelUpItem((int)_data[1], 0);
                    if (Context.NowKind == -1)
                    {
                        PetList = DatabaseManager.playerData.GetPetList();
                    }
                    else
                    {
                        PetList = DatabaseManager.playerData.GetPetList(Context.NowKind);
                    }

                    PetSortCompare.Sort(PetList, Context.petSortType);
                    UpdatePetData(PetList);
                    // Checks with ID 0, the value PetB.ID is cleared to, to refresh the button
                    // text and coin display for the new base pet; the return value is not used
                    // here.
                    ButtonLevelUpIsEnable(0);
                }

                if (command == "SuccessFinish")
                {
                    // Ends the merge phase and hands over to Update, which animates the EXP bar
                    // from here.
                    Context.RunPetMerge = false;
                    Context.StartSliderEXP = true;
                }

                if (command == "LevelUpFinish")
                {
                }

                if (command == "PetMergeFinish")
                {
                    // Clears the consumed second pet before the effect plays; great_success picks
                    // the plain (0) or great (1) effect in ActiveCompost.
                    Context.PetB.ID = 0;
                    ActiveCompost(Context.great_success);
                }
            }
        }

        public override void OnActive(bool isActive)
        {
            base.OnActive(isActive);
            if (isActive)
            {
            }
        }

        public void UpdatePetData(List<Pet> list)
        {
            // Rebuilt from scratch so removed or resorted pets don't linger.
            Context.PetBackpack.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                // Leaves out the base pet and every pet in a party, so neither can be dragged in
                // as material.
                if (Context.PetA.ID == list[i].UserPetID)
                {
                    continue;
                }

                if (DatabaseManager.playerData.PetIsInParty(list[i].UserPetID))
                {
                    continue;
                }


                PartyPetItem Item = new PartyPetItem();
                Item.HUDAtlas = Context.HUDAtlas;
                Item.ID = list[i].UserPetID;
                Item.PetName = list[i].PetName;
                Item.PetLV = list[i].Level;
                Item.PetRare = list[i].Rare;
                Item.PetKind = list[i].PetKind;
                Item.PetATK = list[i].AttackPower;
                Item.PetTextureName = list[i].PetTextureName;
                Item.PetInParty = DatabaseManager.playerData.PetIsInParty(list[i].UserPetID);
                // Rarity above 3 uses the high-rarity frames; PetKind indexes the frame arrays, so
                // it must be a valid index into each.
                if (Item.PetRare > 3)
                {
                    Item.PetFrame = SpriteNameConst.ElementsFrameHigh[Item.PetKind];
                    Item.PetFrameBG = SpriteNameConst.ElementsFrameHighBack[Item.PetKind];
                    Item.PetBG = "ui_party_highrare";
                }
                else
                {
                    Item.PetFrame = SpriteNameConst.ElementsFrameLow[Item.PetKind];
                    Item.PetFrameBG = SpriteNameConst.ElementsFrameLowBack[Item.PetKind];
                    Item.PetBG = "ui_party_lowstar";
                }

                // Each item is new, so these subscriptions are not doubled across rebuilds.
                Item._OnClick += PetClick;
                Item._DragDropStart += PetDragDropStart;
                Item._DragDropEnd += PetDragDropEnd;
                Item._DragDropTrigged += PetDragDropTrigged;
                Context.PetBackpack.Add(Item);
            }
        }

        public void PetClick(PartyPetItem item)
        {
            Debug.Log("PetClick");
            if (Context != null)
            {
                if (item.ID == Context.PetB.ID)
                {
                    // The third element is 3 when the tapped pet is the one already in the second
                    // slot and 1 for any other.
                    UIManager.Instance.ShowUI(EnumUI.AnimalInfoHUD, false, new object[] { item.ID, item.PetInParty, 3, item.PetIsLeader });
                }
                else
                {
                    UIManager.Instance.ShowUI(EnumUI.AnimalInfoHUD, false, new object[] { item.ID, item.PetInParty, 1, item.PetIsLeader });
                }
            }
        }

        public void PetDragDropStart(PartyPetItem item)
        {
            if (Context != null)
            {
                Context.ViewContainer = true;
                Context.DragDropPetSprite = item.PetTextureName;
            }
        }

        public void PetDragDropEnd(PartyPetItem item)
        {
            if (Context != null)
            {
                Context.ViewContainer = false;
            }
        }

        public void PetDragDropTrigged(PartyPetItem item)
        {
            // ID 0 means no pet, so the drop does nothing.
            if (item.ID == 0)
            {
                return;
            }

            // A drop the max-level rule rejects leaves the slot unchanged; the check also updates
            // the button text.
            if (!ButtonLevelUpIsEnable(item.ID))
            {
                return;
            }

            if (Context != null)
            {
                Context.SetLevelUpItem(item.ID, 1);
            }
        }

        public bool ButtonLevelUpIsEnable(int ID)
        {
            bool ret = false;
            if (Context != null)
            {
                PetRareData dataA = DataTableManager.GetPetRareData((ushort)Context.PetA.PetRare);
                // The cap grows 5 levels per enhancement: a rarity maximum of 30 with 2
                // enhancements gives 40. Only an exact match counts as at the cap.
                int MaxLevel = dataA.MaxLevel + Context.PetA.UserPetEnhanced * 5;
                Pet PetB = DatabaseManager.playerData.GetPet(ID);
                if (PetB == null)
                {
                    // With no second pet the result stays false; only the label changes.
                    if (Context.PetA.PetLV == MaxLevel)
                    {
                        Context.ButtonLevelUpText = Localization.Get("LevelUp_3");
                    }
                    else
                    {
                        Context.ButtonLevelUpText = Localization.Get("LevelUp_2");
                    }

                    Context.ViewNeedCoin = false;
                }
                else
                {
                    // At the cap only a pet of the same species is accepted; any other one is
                    // cleared from slot B and the button shows the capped label.
                    if (Context.PetA.PetLV == MaxLevel && Context.PetA.PetID != PetB.PetID)
                    {
                        Context.ButtonLevelUpText = Localization.Get("LevelUp_3");
                        Context.PetB.ID = 0;
                        Context.ViewNeedCoin = false;
                    }
                    else
                    {
                        Context.ButtonLevelUpText = Localization.Get("LevelUp_2");
                        Context.ViewNeedCoin = true;
                        // Only this branch returns true and shows the coin cost.
                        ret = true;
                    }
                }
            }

            return ret;
        }


        public void ActiveCompost(int x)
        {
            // Any earlier effect is destroyed first, even when no new one is spawned.
            if (instance != null)
            {
                Destroy(instance);
            }

            if (EffectCamera != null)
            {
                // 0 plays the success effect, 1 the great-success one and 2 the level-up one, all
                // parented to EffectCamera; any other value spawns nothing.
                switch (x)
                {
                    case 0:
                        instance = Instantiate(CompostSucsess) as GameObject;
                        instance.transform.parent = EffectCamera;
                        instance.transform.localPosition = new Vector3(-3.19f, 0.60f, 0.0f);
                        NGUITools.SetActive(instance, true);
                        SuccessEvent successEvent = instance.GetComponentInChildren<SuccessEvent>();
                        if (successEvent != null)
                        {
                            // Gives the effect's event component a reference back to this view.
                            successEvent.View = this;
                        }

                        break;

                    case 1:
                        instance = Instantiate(CompostSucsessGreat) as GameObject;
                        instance.transform.parent = EffectCamera;
                        instance.transform.localPosition = new Vector3(-3.19f, 0.60f, 0.0f);
                        NGUITools.SetActive(instance, true);
                        SuccessEvent successEventGreat = instance.GetComponentInChildren<SuccessEvent>();
                        if (successEventGreat != null)
                        {
                            successEventGreat.View = this;
                        }

                        break;

                    case 2:
                        instance = Instantiate(CompostLevelUp) as GameObject;
                        instance.transform.parent = EffectCamera;
                        // The level-up effect sits higher (y 1) than the success effects (y 0.6).
                        instance.transform.localPosition = new Vector3(-3.19f, 1f, 0.0f);
                        NGUITools.SetActive(instance, true);
                        instance.SetActive(true);
                        LevelUpEvent levelUpEvent = instance.GetComponentInChildren<LevelUpEvent>();
                        if (levelUpEvent != null)
                        {
                            levelUpEvent.View = this;
                        }

                        break;
                }
            }
        }

        private void OnDestroy()
        {
            // Drops the reference only; the effect object is not destroyed here.
            instance = null;
        }
    }
}
