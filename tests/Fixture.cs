using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Kail;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Sets up a run and a battle from the data, as the game would.</summary>
static class Run
{
    public static SaveData New(bool ally = false, int lv = 4, params string[] kailEquip)
    {
        Misc.Rng = new System.Random(7);
        Coroutines.Clear();
        MasterAudio.Played.Clear();
        PartyInventory.InvenM = new InventoryManager();
        var kail = new Character { KeyData = "Kail", LV = lv };
        foreach (var key in kailEquip) kail.Equip.Add(ItemBase.GetItem(key));
        PlayData.TSavedata = new SaveData { StageNum = 1, Party = { kail } };
        if (ally) PlayData.TSavedata.Party.Add(new Character { KeyData = "Ally" });
        return PlayData.TSavedata;
    }

    /// <summary>A new run (unless one is given) and a battle against plain enemies.</summary>
    public static BattleSystem Battle(int enemies = 2, bool ally = false, params string[] kailEquip)
    {
        New(ally, 4, kailEquip);
        return Fight(enemies);
    }

    public static BattleSystem Fight(int enemies = 2)
    {
        var keys = new string[enemies];
        for (int i = 0; i < enemies; i++) keys[i] = "Enemy";
        return BattleSystem.Begin(keys);
    }

    public static BattleSystem B => BattleSystem.instance;

    public static BattleChar Hero => B.AllyTeam.Chars[0];

    public static BattleChar Foe => B.EnemyTeam.Chars[0];

    internal static CounterDices Pool => B.GetBattleValue<CounterDices>();

    /// <summary>A card of Kail's put into the hand.</summary>
    public static Skill Hand(string key, BattleChar master = null)
    {
        var s = Skill.TempSkill(key, master ?? Hero, B.AllyTeam);
        B.AllyTeam.Add(s, true);
        B.Settle();
        return s;
    }

    /// <summary>Puts the card in hand and uses it with AP to spare.</summary>
    public static Skill Use(string key, BattleChar target = null)
    {
        var s = Hand(key);
        B.AllyTeam.AP = 20;
        Assert.True(B.UseSkill(s, target ?? Foe));
        return s;
    }

    /// <summary>Leaves exactly these dice (min~max pairs) in the pool.</summary>
    public static void Dice(params int[] minMax)
    {
        Pool.dices.Clear();
        for (int i = 0; i < minMax.Length; i += 2) Pool.dices.Add(new S_Kail_Extended.Dice { min = minMax[i], max = minMax[i + 1], kind = "CounterDice" });
    }

    public static int Stacks(BattleChar c, string key) => c.BuffReturn(key)?.StackNum ?? 0;
}

/// <summary>Loads the plug-in as the loader would, and destroys it on Dispose.</summary>
sealed class Plugin : System.IDisposable
{
    readonly Component component = new GameObject().AddComponent<Kail_Patch.Kail_CharactorModPlugin>();

    public void Dispose() => GameObject.Destroy(component);
}
