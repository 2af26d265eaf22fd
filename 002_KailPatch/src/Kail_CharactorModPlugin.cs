/*
 * A BepInEx plugin for ChronoArk.exe that applies its Harmony patches when it loads and removes
 * them when it is destroyed. The patches make the "Kail" key count as female and add the egg items
 * Equip_Kail_B1 to B3 to shops, one per stage. They also set the prices of those eggs. When all
 * three eggs are held, they put Event_Kail_Bird into the field event list.
 */
using BepInEx;
using HarmonyLib;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;
using Debug = UnityEngine.Debug;

namespace Kail_Patch
{
    [BepInPlugin(GUID, GUID, version)]
    [BepInProcess("ChronoArk.exe")]
    public class Kail_CharactorModPlugin : BaseUnityPlugin
    {
        public const string GUID = "Kail_CharactorMod";
        public const string version = "1.0.0";
        public static Dictionary<string, Texture2D> texDict;

        static readonly Harmony harmony = new Harmony(GUID);
        public static string KailKey = "Kail";

        public static int count = -1;

        void Awake()
        {
            // PatchAll applies every [HarmonyPatch] class nested below, so the four patch classes
            // need no separate registration.
            harmony.PatchAll();
        }

        void OnDestroy()
        {
            // UnpatchSelf removes only the patches registered under this plugin's Harmony id and
            // leaves other mods' patches in place.
            if (harmony != null)
                harmony.UnpatchSelf();
        }

        //以下不用管
        void Start()
        {
        }

        void Update()
        {
        }

        void FixedUpdate()
        {
        }

        //伪女
        [HarmonyPatch(typeof(Misc))]
        private class MiscPlugin
        {
            [HarmonyPatch("IsFemale")]
            [HarmonyPostfix]
            private static void IsFemale_Postfix(ref bool __result, string Key)
            {
                // Only the exact key "Kail" is overridden; every other key keeps the game's
                // original answer.
                if (Key == KailKey)
                {
                    __result = true;
                }
            }
        }

        [HarmonyPatch(typeof(FieldEventSelect))]
        [HarmonyPatch("GetEventList")]
        class GetEvent_Patch
        {
            /// <summary>
            /// Static flag, set to false after the first injection and never set back to true here,
            /// so the bird event is added at most once while the game process runs.
            /// </summary>
            public static bool Kail_bird = true;

            public static void Postfix(ref List<string> __result)
            {
                // Gathers item keys from each party member's equipment and from the inventory;
                // duplicates don't matter because the keys are only checked with Contains.
                List<string> heldKeys = new List<string>();
                // If the save data or party can't be read, the exception is only logged and the
                // check goes on with whatever keys were gathered.
                try
                {
                    foreach (Character chara in PlayData.TSavedata.Party)
                    {
                        foreach (ItemBase item in chara.Equip)
                        {
                            if(item!=null)
                            {
                                heldKeys.Add(item.itemkey);
                            }
                            
                        }
                    }
                }
                catch
                {
                    Debug.Log("try1");
                }

                try
                {
                    foreach (ItemBase item in PartyInventory.InvenM.InventoryItems)
                    {
                        if(item!=null)
                        {
                            heldKeys.Add(item.itemkey);
                        }
                    }
                }
                catch
                {
                    Debug.Log("try2");
                }

                // All three eggs must be present, in any mix of equipped slots and inventory.
                if (heldKeys.Contains("Equip_Kail_B1") && heldKeys.Contains("Equip_Kail_B2") && heldKeys.Contains("Equip_Kail_B3"))
                {
                    Debug.Log("集齐了三颗蛋");
                    Debug.Log(Kail_bird);
                    if (Kail_bird)
                    {
                        // The list is copied before Clear because Random(2) reads from the copy;
                        // without it there would be nothing to pick from. The result is
                        // Random(2)'s picks plus Event_Kail_Bird.
                        List<string> temp = new List<string>();
                        temp.AddRange(__result);
                        __result.Clear();
                        __result.AddRange(temp.Random(2));

                        __result.Add("Event_Kail_Bird");
                        Kail_bird = false;

                    }
                }

            }
        }

        [HarmonyPatch(typeof(FieldStore))]
        [HarmonyPatch("Init")]
        class Store_Postfix
        {
            public static void Postfix(FieldStore __instance)
            {
                // Stage 1 stocks B2, stage 2 stocks B3, stage 3 stocks B1, and any other stage
                // adds nothing.
                if (PlayData.TSavedata.StageNum == 1)
                {
                    __instance.StoreItems.Add(ItemBase.GetItem("Equip_Kail_B2"));
                }

                if (PlayData.TSavedata.StageNum == 2)
                {
                    __instance.StoreItems.Add(ItemBase.GetItem("Equip_Kail_B3"));
                }

                if (PlayData.TSavedata.StageNum == 3)
                {
                    __instance.StoreItems.Add(ItemBase.GetItem("Equip_Kail_B1"));
                }
            }
        }

        [HarmonyPatch(typeof(Item_Equip))]
        [HarmonyPatch("Price")]
        class Price_Postfix
        {
            public static void Postfix(Item_Equip __instance, ref int __result)
            {
                try
                {
                    // B2 and B3 cost 900 and B1 costs 1300; the keys are distinct, so at most one
                    // branch applies and all other items keep their price.
                    if (__instance.itemkey == "Equip_Kail_B3" || __instance.itemkey == "Equip_Kail_B2")
                    {
                        __result = 900;
                    }
                    if (__instance.itemkey == "Equip_Kail_B1")
                    {
                        __result = 1300;
                    }
                }
                catch
                {
                    Debug.Log("Error in fix");
                }
                
            }
        }

    }

}
