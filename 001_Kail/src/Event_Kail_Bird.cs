/*
 * A random event where the player places items into the event inventory. Each of the three buttons
 * checks for the three egg keys. On success it clears the first three inventory slots and disables
 * the event with a result text. The first button rewards Relic_Kail_Bird and the second
 * Equip_Kail_Bird. Without all three eggs, a prompt to insert the required item appears.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Kail
{
    public class Event_Kail_Bird : RandomEventBaseScript
    {
        public override void UseButton1()
        {
            if (HasAllEggs()) 
            {
                // HasAllEggs() is checked twice. The inner failure branch is reached only if the
                // inventory changes between the two calls.
                if (HasAllEggs())
                {
                        InventoryManager.Reward(ItemBase.GetItem("Relic_Kail_Bird"));
                        // Slots 0–2 are cleared by index, so this expects the inventory to hold at
                        // least three slots, with the eggs placed there.
                        MyInven.InventoryItems[0] = null;
                        MyInven.InventoryItems[1] = null;
                        MyInven.InventoryItems[2] = null;
                        EventDisable(I2.Loc.LocalizationManager.GetTranslation("System/RandomEvent/Event_Kail_Bird_OrderStrings_0", true, 0, true, false));

                }
                else
                {
                    MyInven.InventoryItems[0] = null;
                    MyInven.InventoryItems[1] = null;
                    MyInven.InventoryItems[2] = null;
                    // This path ends the event with the literal text "null" and gives no reward.
                    EventDisable("null");
                }
            }
            else
            {
                // Every button shows this prompt anchored at the first button's transform,
                // whichever button was pressed.
                EffectView.SimpleTextout(MyUI.ButtonList[0].transform, I2.Loc.ScriptLocalization.UI_RandomEventUI.PutConditionalItem);

            }
            // The base handler runs after every outcome, success or not.
            base.UseButton1();
        }
        public override void UseButton2()
        {
            if (HasAllEggs())
            {
                if (HasAllEggs())
                {
                    InventoryManager.Reward(ItemBase.GetItem("Equip_Kail_Bird"));
                    MyInven.InventoryItems[0] = null;
                    MyInven.InventoryItems[1] = null;
                    MyInven.InventoryItems[2] = null;
                    EventDisable(I2.Loc.LocalizationManager.GetTranslation("System/RandomEvent/Event_Kail_Bird_OrderStrings_1", true, 0, true, false));

                }
                else
                {
                    MyInven.InventoryItems[0] = null;
                    MyInven.InventoryItems[1] = null;
                    MyInven.InventoryItems[2] = null;
                    EventDisable("null");
                }
            }
            else
            {
                EffectView.SimpleTextout(MyUI.ButtonList[0].transform, I2.Loc.ScriptLocalization.UI_RandomEventUI.PutConditionalItem);

            }
            base.UseButton2();
        }
        public override void UseButton3()
        {
            if (HasAllEggs())
            {
                if (HasAllEggs())
                {
                    // The third option offers a choice of three random equipment items.
                    UIManager.InstantiateActive(UIManager.inst.SelectItemUI).GetComponent<SelectItemUI>().Init(
                            new List<ItemBase>
                            {
                            ItemBase.GetItem(PlayData.GetEquipRandom(3)),
                            ItemBase.GetItem(PlayData.GetEquipRandom(3)),
                            ItemBase.GetItem(PlayData.GetEquipRandom(3))
                            }, null);
                    MyInven.InventoryItems[0] = null;
                    MyInven.InventoryItems[1] = null;
                    MyInven.InventoryItems[2] = null;
                    EventDisable(I2.Loc.LocalizationManager.GetTranslation("System/RandomEvent/Event_Kail_Bird_OrderStrings_2", true, 0, true, false));

                }
                else
                {
                    MyInven.InventoryItems[0] = null;
                    MyInven.InventoryItems[1] = null;
                    MyInven.InventoryItems[2] = null;
                    EventDisable("null");
                }
            }
            else
            {
                EffectView.SimpleTextout(MyUI.ButtonList[0].transform, I2.Loc.ScriptLocalization.UI_RandomEventUI.PutConditionalItem);

            }
            base.UseButton3();
        }
        /// <summary>
        /// Collects the keys of the occupied slots and logs each one. Returns true only when all
        /// three egg keys are present, in any slot order. Extra items are ignored.
        /// </summary>
        public bool HasAllEggs()
        {
            List<string> keys = new List<string>();
            foreach (ItemBase item in MyInven.InventoryItems)
            {
                if (item == null)
                {
                    continue;
                }
                print(item.itemkey);
                keys.Add(item.itemkey);
            }
            if (keys.Contains("Equip_Kail_B1") && keys.Contains("Equip_Kail_B2") && keys.Contains("Equip_Kail_B3"))
            {
                return true;
            }
            else return false;
        }
    }
}
