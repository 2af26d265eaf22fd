// The host's part, played through the stand-in in stubs/: load the plug-in, set up a run with
// Kail, visit the field and the bird event, then fight one battle and print what changes.
using System;
using System.Linq;
using Kail;
using UnityEngine;

class Program
{
    static BattleSystem B => BattleSystem.instance;

    static void Main()
    {
        new GameObject().AddComponent<Kail_Patch.Kail_CharactorModPlugin>();
        var run = PlayData.TSavedata = new SaveData
        {
            StageNum = 1,
            bMist = new Mist { Level = 1 },
            Party = { new Character { KeyData = "Kail", LV = 4 }, new Character { KeyData = "Ally", LV = 3 } },
        };
        PartyInventory.InvenM = new InventoryManager();
        foreach (var egg in new[] { "Equip_Kail_B1", "Equip_Kail_B2", "Equip_Kail_B3" }) PartyInventory.InvenM.InventoryItems.Add(ItemBase.GetItem(egg));

        Console.WriteLine($"Kail is female: {Misc.IsFemale("Kail")}");
        Console.WriteLine($"Events on offer: {string.Join(", ", new FieldEventSelect().GetEventList())}");
        var store = new FieldStore();
        store.Init();
        Console.WriteLine($"Stage 1 store: {string.Join(", ", store.StoreItems.Select(i => $"{i.itemkey} {((Item_Equip)i).Price()}"))}");

        var ev = RandomEventBaseScript.Open("Event_Kail_Bird");
        for (int i = 0; i < 3; i++)
        {
            ev.MyInven.InventoryItems[i] = PartyInventory.InvenM.InventoryItems[0];
            PartyInventory.InvenM.InventoryItems.RemoveAt(0);
        }
        ev.UseButton1();
        Console.WriteLine($"Bird event, option 1: {ev.DisabledText} Relics: {string.Join(", ", run.Passive_Itembase.Select(r => r.itemkey))}");

        BattleSystem.Begin("Enemy", "Enemy");
        Show("Battle starts");
        var kail = B.AllyTeam.Chars[0];
        while (!B.Ended && B.TurnNum <= 12)
        {
            // The loop walks a copy of the hand, because playing a card or picking an enhancement
            // changes AllyTeam.Skills while the loop runs.
            foreach (var card in B.AllyTeam.Skills.Where(s => s.Master == kail).ToList())
            {
                // Every card is checked again before use. A card is skipped if the battle has
                // ended, a pick is waiting, the AP is too low, or an earlier play has already
                // removed the card from the hand.
                if (B.Ended || B.Choice != null || card.AP > B.AllyTeam.AP || !B.AllyTeam.Skills.Contains(card)) continue;
                // Cards that target self aim at Kail. Other cards aim at the first living enemy,
                // and that is null when none are left.
                var target = card.MySkill.Target.Key == "self" ? kail : B.EnemyTeam.AliveChars.FirstOrDefault();
                if (B.UseSkill(card, target)) Show($"Kail plays {card.MySkill.KeyID}");
            }
            // Each pick always takes the first card offered. Pick clears Choice and settles the
            // battle, which may open another choice, so the loop runs until none is waiting.
            while (B.Choice != null)
            {
                var pick = B.Choice.Skills[0];
                Console.WriteLine($"  {B.Choice.Title}: {string.Join(", ", B.Choice.Skills.Select(s => s.MySkill.KeyID))} -> {pick.MySkill.KeyID} ({pick.Master.Info.KeyData})");
                B.Choice.Pick(0);
                Show("Enhancement picked");
            }
            if (B.Ended) break;
            B.EndTurn();
            Show("Turn ends, the enemies attack");
        }
        if (!B.Ended) B.EndBattle();
        Console.WriteLine($"Battle over: Kail {(kail.IsDead ? "fell" : "stands")}, enemies left {B.EnemyTeam.AliveChars.Count}, dice pool {(B.GetBattleValue<CounterDices>() == null ? "gone" : "kept")}");
    }

    static void Show(string step)
    {
        var kail = B.AllyTeam.Chars[0];
        // GetBattleValue gives the last CounterDices in BattleValues, or null, which is shown as
        // "-".
        var pool = B.GetBattleValue<CounterDices>();
        var dice = pool == null ? "-" : string.Join(" ", pool.dices.Select(d => $"{d.min}~{d.max}"));
        // A stack count is shown only when a buff has more than one stack.
        var buffs = string.Join(", ", kail.Buffs.Select(b => b.StackNum > 1 ? $"{b.BuffData.Key} x{b.StackNum}" : b.BuffData.Key));
        var foes = string.Join(" ", B.EnemyTeam.Chars.Select(e => e.IsDead ? "dead" : e.HP.ToString()));
        Console.WriteLine($"[turn {B.TurnNum}] {step}: Kail HP {kail.HP}/{kail.GetStat.maxhp}, ally HP {B.AllyTeam.Chars[1].HP}, AP {B.AllyTeam.AP}, dice [{dice}], buffs [{buffs}], enemies [{foes}]");
    }
}
