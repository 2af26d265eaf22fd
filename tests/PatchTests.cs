/*
 * These tests check that the Harmony postfixes exist only while a Plugin instance is alive, and
 * they check the behaviour each patch adds. Constructing Plugin applies the patches and disposing
 * it removes them, so every patched call is made inside a using block. Outside that block the
 * tests read the unpatched baseline.
 */
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using Xunit;

public class PatchTests
{
    static readonly System.Reflection.MethodBase[] Patched =
    {
        typeof(Misc).GetMethod("IsFemale"), typeof(FieldEventSelect).GetMethod("GetEventList"),
        typeof(FieldStore).GetMethod("Init"), typeof(Item_Equip).GetMethod("Price"),
    };

    [Fact]
    public void P1_LoadUnload()
    {
        using (new Plugin())
        {
            Assert.All(Patched, m => Assert.Single(Harmony.GetPatchInfo(m).Postfixes));
        }
        // GetPatchInfo can return null once nothing is patched, so an empty list stands in for the
        // check.
        Assert.All(Patched, m => Assert.Empty(Harmony.GetPatchInfo(m)?.Postfixes ?? new List<Patch>().AsReadOnly()));
    }

    [Fact]
    public void P2_KailIsFemale()
    {
        Assert.False(Misc.IsFemale("Kail"));
        using (new Plugin())
        {
            Assert.True(Misc.IsFemale("Kail"));
            Assert.True(Misc.IsFemale("Ally"));
            Assert.False(Misc.IsFemale("Enemy"));
            // The name match is case sensitive, and the extra names are exact strings.
            Assert.False(Misc.IsFemale("kail"));
        }
    }

    [Fact]
    public void P3_BirdEvent()
    {
        var plain = new FieldEventSelect().GetEventList();
        using (new Plugin())
        {
            var run = Run.New(false, 4, "Equip_Kail_B1");
            PartyInventory.InvenM.InventoryItems.Add(ItemBase.GetItem("Equip_Kail_B2"));
            // Eggs that are only in the inventory do not count; the event needs them equipped.
            Assert.Equal(plain, new FieldEventSelect().GetEventList());
            // InvenM is cleared to show that the patch still works when there is no party
            // inventory.
            PartyInventory.InvenM = null;
            run.Party[0].Equip.Add(ItemBase.GetItem("Equip_Kail_B2"));
            run.Party[0].Equip.Add(ItemBase.GetItem("Equip_Kail_B3"));
            var offered = new FieldEventSelect().GetEventList();
            Assert.Equal(3, offered.Count);
            Assert.Equal("Event_Kail_Bird", offered[2]);
            Assert.Subset(plain.ToHashSet(), offered.Take(2).ToHashSet());
            // The bird event is offered once; the next call gives back the plain list.
            Assert.Equal(plain, new FieldEventSelect().GetEventList());
        }
    }

    [Fact]
    public void P4_EggsInStore()
    {
        using (new Plugin())
        {
            var run = Run.New();
            var eggs = new[] { "Equip_Kail_B2", "Equip_Kail_B3", "Equip_Kail_B1" };
            for (int stage = 1; stage <= 4; stage++)
            {
                run.StageNum = stage;
                var store = new FieldStore();
                store.Init();
                // Stages 1 to 3 each add one egg at the end of the stock, in the order B2, B3, B1;
                // stage 4 adds none.
                Assert.Equal(stage <= 3 ? 4 : 3, store.StoreItems.Count);
                if (stage <= 3) Assert.Equal(eggs[stage - 1], store.StoreItems.Last().itemkey);
            }
        }
    }

    [Fact]
    public void P5_EggPrices()
    {
        int Price(string key) => ((Item_Equip)ItemBase.GetItem(key)).Price();
        Assert.Equal(100, Price("Equip_Kail_B1"));
        using (new Plugin())
        {
            Assert.Equal(900, Price("Equip_Kail_B2"));
            Assert.Equal(900, Price("Equip_Kail_B3"));
            Assert.Equal(1300, Price("Equip_Kail_B1"));
            // A non-egg Kail item keeps its own price under the plugin.
            Assert.Equal(500, Price("Equip_Kail_1"));
        }
    }
}
