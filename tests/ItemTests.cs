/*
 * These tests set up fights and runs through the Run helpers and then check each Kail item, relic
 * and event by its effects: stats, resources, HP after hits, skill counts, descriptions and
 * rewards. Most tests build a battle, act with Use, Hand or EndTurn, and then read Hero, Foe, B
 * and Pool. HP values are written as a start value minus the hit, so the arithmetic stays visible.
 */
using System.Linq;
using Xunit;
using static Run;

public class ItemTests
{
    /// <summary>
    /// The three eggs, in the order the event helper puts them into the first three slots of its
    /// inventory.
    /// </summary>
    static string[] Eggs = { "Equip_Kail_B1", "Equip_Kail_B2", "Equip_Kail_B3" };

    [Fact]
    public void E1_BigCardRefund()
    {
        Battle(1, false, "Equip_Kail_1");
        var st = Hero.GetStat;
        Assert.Equal((10f, 10f, 15f), (st.atk, st.cri, st.PlusCriDmg));
        // AP is set to a known 4 so that the cost of the card can be read off the result: 4 goes
        // down to 2.
        B.AllyTeam.AP = 4;
        Assert.True(B.UseSkill(Hand("S_Kail_5"), Foe));
        Assert.Equal(2, B.AllyTeam.AP);
    }

    [Fact]
    public void E2_DamageAndHeal()
    {
        Battle(1, false, "Equip_Kail_2");
        Assert.Equal((10, 10, 10f), (Hero.Per.Damage, Hero.Per.Heal, Hero.GetStat.Penetration));
        Hero.BaseStat.atk = 20;
        Use("S_Kail_3");
        Assert.Equal(60 - 22, Foe.HP);
    }

    [Fact]
    public void E3_DicePoolForWearer()
    {
        // The first party member is removed before the item is equipped, so Hero here is the one
        // who started second.
        var run = New(true);
        var item = (Item_Equip)ItemBase.GetItem("Equip_Kail_3");
        run.Party.RemoveAt(0);
        run.Party[0].Equip.Add(item);
        Fight(1);
        var wearer = Hero;
        var st = wearer.GetStat;
        Assert.Equal((15f, 20f, 15f), (st.def, st.HIT_CC, st.hit));
        Assert.True(wearer.BuffFind("B_Kail_CounterDices"));
        Assert.Equal((4, 8), (Pool.dices.Single().min, Pool.dices.Single().max));
        B.EndTurn();
        Assert.Empty(Pool.dices);
        // The counter die rolls at random, so only a range of HP can be checked, not an exact
        // value.
        Assert.InRange(Foe.HP, 60 - 6, 60 - 2);
        Assert.Equal("+15 def, +20 CC hit, +15 hit.", item.ShowDescription());
        // A run built with the item already given shows a second description line, which the first
        // run did not.
        New(false, 4, "Equip_Kail_3");
        Fight(1);
        Assert.Equal("+15 def, +20 CC hit, +15 hit.\nKail: counter dice for the wearer.", Hero.Info.Equip[0].ShowDescription());
    }

    [Fact]
    public void EB1_BloodEgg()
    {
        Battle(1, false, "Equip_Kail_B1");
        Assert.Equal((1, 10), (Hero.GetStat.MPR, Hero.Per.Damage));
        Assert.Equal(4, B.AllyTeam.AP);
        Assert.Equal(40, Hero.HP);
    }

    [Fact]
    public void EB2_GuardEgg()
    {
        Battle(1, false, "Equip_Kail_B2");
        Assert.Equal((15f, 5f), (Hero.GetStat.RES_DOT, Hero.GetStat.reg));
        Hero.Damage(Foe, 10, false, false, true);
        Assert.Equal(42, Hero.HP);
        // The first call, with its extra flags, leaves 42, while this plain 10 damage takes
        // exactly 10 off, from 42 down to 32.
        Hero.Damage(Foe, 10);
        Assert.Equal(32, Hero.HP);
    }

    [Fact]
    public void EB3_TauntEgg()
    {
        Battle(2, true, "Equip_Kail_B3");
        Assert.Equal((15f, 10f), (Hero.GetStat.RES_CC, Hero.GetStat.def));
        Assert.All(B.EnemyTeam.Chars, e => Assert.Same(Hero, e.BuffReturn("B_Taunt").Usestate_L));
        B.EndTurn();
        // Taunted enemies hit only the hero, so the second ally keeps its 40 HP.
        Assert.Equal(40, B.AllyTeam.Chars[1].HP);
        Assert.Equal(50 - 2 * 4, Hero.HP);
    }

    [Fact]
    public void EBird_EchoHits()
    {
        Battle(1, false, "Equip_Kail_Bird");
        Assert.Equal(10, Hero.GetStat.atk);
        Use("S_Kail_3");
        // Two separate hits of 7, one from the skill and one echo, rather than one hit of 14.
        Assert.Equal(60 - 7 - 7, Foe.HP);
    }

    [Fact]
    public void RL1_WaitDiscardAndCounting()
    {
        New();
        InventoryManager.Reward(ItemBase.GetItem("Relic_Kail_1"));
        Fight();
        Assert.Equal((3, 3), (B.AllyTeam.WaitCount, B.AllyTeam.DiscardCount));
        Assert.Equal(0, B.AllyTeam.Skills[0].Counting);
        Assert.All(B.AllyTeam.Skills.Skip(1), s => Assert.Equal(1, s.Counting));
        UnityEngine.Debug.Logs.Clear();
        // ToList copies the skills first, because Discard may change the collection while it is
        // being walked; an empty log means that no discard caused an error.
        foreach (var s in B.AllyTeam.Skills.ToList()) B.Discard(s);
        Assert.Empty(UnityEngine.Debug.Logs);
    }

    [Fact]
    public void RL1_MistTiers()
    {
        var run = New();
        run.bMist = new Mist { Level = 4 };
        InventoryManager.Reward(ItemBase.GetItem("Relic_Kail_1"));
        Assert.Equal(new[] { "SkillBookCharacter", "SkillBookCharacter_Rare" }, PartyInventory.InvenM.InventoryItems.Select(i => i.itemkey));
        Assert.Equal(new[] { "S_Transcendence_Main" }, run.LucySkills);
        Fight(1);
        // A max HP of 90 matches the description's Mist 4 line: 60 plus 50% is 90.
        Assert.Equal((90, 6f), (Foe.GetStat.maxhp, Foe.GetStat.atk));
        Assert.Equal(15, Hero.Per.Damage);
        Hero.BuffAdd("B_ProgramMaster_LucyMain", Hero);
        // The relic blocks this buff, so adding it leaves nothing for BuffFind to find.
        Assert.False(Hero.BuffFind("B_ProgramMaster_LucyMain"));
        var text = run.Passive_Itembase[0].ShowDescription();
        Assert.Equal(5, text.Split('\n').Length - 1);
        Assert.EndsWith("\nMist 4: enemies +50% max HP.\nThe mist thickens.", text);
        run = New();
        run.bMist = new Mist();
        InventoryManager.Reward(ItemBase.GetItem("Relic_Kail_1"));
        Assert.Equal("A die on a string.\nNo mist: no change.", run.Passive_Itembase[0].ShowDescription());
        // Raising the mist after the relic was given still has an effect at the next StageStart,
        // which grants one skill book.
        run.bMist.Level = 2;
        PlayData.StageStart(1);
        Assert.Equal("SkillBookCharacter", PartyInventory.InvenM.InventoryItems.Single().itemkey);
    }

    [Fact]
    public void RLB_BirdRelic()
    {
        New();
        InventoryManager.Reward(ItemBase.GetItem("Relic_Kail_Bird"));
        Fight();
        Assert.Equal((57, 7f, 1), (Hero.GetStat.maxhp, Hero.GetStat.def, Hero.GetStat.MPR));
        Assert.Equal((7, 7), (Hero.Per.Damage, Hero.Per.Heal));
    }

    [Fact]
    public void EV_BirdEvent()
    {
        var run = New();
        // Each call opens a fresh event with the three eggs already in its slots.
        RandomEventBaseScript Open()
        {
            var ev = RandomEventBaseScript.Open("Event_Kail_Bird");
            for (int i = 0; i < 3; i++) ev.MyInven.InventoryItems[i] = ItemBase.GetItem(Eggs[i]);
            return ev;
        }
        var empty = RandomEventBaseScript.Open("Event_Kail_Bird");
        empty.UseButton1();
        Assert.Equal("Put the items in the slots first.", EffectView.LastText);
        // With empty slots the button only shows a message, and the event stays usable.
        Assert.Null(empty.DisabledText);
        var one = Open();
        one.UseButton1();
        Assert.Equal("Relic_Kail_Bird", run.Passive_Itembase.Single().itemkey);
        Assert.Equal("The eggs hatch into a bird that stays with you.", one.DisabledText);
        var two = Open();
        two.UseButton2();
        Assert.Equal("Equip_Kail_Bird", PartyInventory.InvenM.InventoryItems.Single().itemkey);
        var three = Open();
        three.UseButton3();
        // All three buttons use up the eggs and leave every slot null.
        Assert.All(new[] { one, two, three }, ev => Assert.All(ev.MyInven.InventoryItems, Assert.Null));
        Assert.Equal("The bird brings you a choice of gifts.", three.DisabledText);
        var offered = SelectItemUI.Current.Items;
        Assert.Equal(3, offered.Count);
        SelectItemUI.Current.Pick(2);
        // Picking index 2 appends that very offered instance to the party inventory.
        Assert.Same(offered[2], PartyInventory.InvenM.InventoryItems.Last());
    }
}
