/*
 * Walks through the Kail enhancement choices, the combined card S_Kail_R12 and the effect of each
 * B_Kail_EC and B_Kail_EC_SP buff, using the same Run helpers and shared battle state as the
 * battle checks. Pick, Give and Calm shorten the common steps: choosing an offered card by key,
 * adding a buff with the hero as caster, and stopping enemy attacks. Each check gives one buff,
 * drives damage, heals, cards or turn ends, and compares stats or HP with the numbers the buff is
 * expected to produce. Values read from GetStat are floats, so mixed tuples use float literals
 * where a stat is compared.
 */
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using Kail;
using SHAPHON;
using Xunit;
using static Run;

public class EnhanceTests
{
    /// <summary>
    /// FindIndex gives -1 when no offered card has the key, and that index is passed on to Pick
    /// unchanged.
    /// </summary>
    static void Pick(string key) => B.Choice.Pick(B.Choice.Skills.FindIndex(s => s.MySkill.KeyID == key));

    /// <summary>
    /// The caster is always the hero; the target defaults to the hero when none is given, and the
    /// added buff is returned for direct checks.
    /// </summary>
    static Buff Give(string key, BattleChar to = null) => (to ?? Hero).BuffAdd(key, Hero);

    /// <summary>
    /// Clearing every enemy attack skill keeps enemy damage out of turn ends.
    /// </summary>
    static void Calm() => B.EnemyTeam.Chars.ForEach(e => e.AttackSkill = null);

    [Fact]
    public void EP_EnhancementPicks()
    {
        New(true, 4, "Equip_Kail_3");
        Fight(1);
        Calm();
        var ally = B.AllyTeam.Chars[1];
        // Thirteen stacks at level 4 with Equip_Kail_3 are expected to open a three-card first
        // offer at turn end.
        for (int i = 0; i < 13; i++) Give("B_Kail_P");
        B.EndTurn();
        var toAlly = new S_Kail_P().ECToAlly;
        Assert.Equal(3, B.Choice.Skills.Count);
        // The pick is limited to cards outside ECToAlly so that it applies straight to the hero
        // without a target step.
        var first = B.Choice.Skills.Select(s => s.MySkill.KeyID).First(k => !toAlly.Contains(k));
        Give("B_Kail_EC_19", ally);
        Pick(first);
        // A picked card key maps to its buff by swapping the S_ prefix for B_.
        Assert.True(Hero.BuffFind(first.Replace("S_", "B_")));
        Assert.Equal(new S_Kail_P().ECTier2.Count, B.Choice.Skills.Count);
        Pick("S_Kail_EC_4");
        // Picking S_Kail_EC_4 opens a target choice holding one card per character; index 1 sends
        // the buff to the ally, not the hero.
        Assert.Equal(new[] { Hero, ally }, B.Choice.Skills.Select(s => s.Master));
        B.Choice.Pick(1);
        Assert.True(ally.BuffFind("B_Kail_EC_4"));
        Assert.False(Hero.BuffFind("B_Kail_EC_4"));
        Assert.Equal(9, B.Choice.Skills.Count);
        // The third offer is expected to hold nine cards, two of them special SP enhancements, and
        // taking S_Kail_EC_13 closes the chain.
        Assert.Equal(2, B.Choice.Skills.Count(s => s.MySkill.KeyID.StartsWith("S_Kail_EC_SP")));
        Pick("S_Kail_EC_13");
        Assert.Null(B.Choice);
        Assert.True(Hero.BuffFind("B_Kail_EC_13"));
    }

    [Fact]
    public void R12_CombinedCard()
    {
        Battle(1);
        Use("S_Kail_R12", Hero);
        // The offer is expected to hold five cards: the first three are Kail's own, the last two
        // another character's.
        Assert.Equal(5, B.Choice.Skills.Count);
        Assert.All(B.Choice.Skills.Take(3), s => Assert.Equal("Kail", s.MySkill.User));
        Assert.All(B.Choice.Skills.Skip(3), s => Assert.NotEqual("Kail", s.MySkill.User));
        var a = B.Choice.Skills[0];
        B.Choice.Pick(0);
        var b = B.Choice.Skills[3];
        // After the first pick a second offer opens, so index 3 again names a non-Kail card there.
        B.Choice.Pick(3);
        var card = B.AllyTeam.Skills.Last();
        var et = card.MySkill.Effect_Target;
        Assert.Equal("S_Kail_R12_Final", card.MySkill.KeyID);
        // Convert.ToInt32 rounds halves to even: DMG_Per values 30 and 41 average 35.5, become 36,
        // and the combined card gets 46.
        Assert.Equal(Convert.ToInt32((a.MySkill.Effect_Target.DMG_Per + b.MySkill.Effect_Target.DMG_Per) * 0.5) + 10, et.DMG_Per);
        Assert.Equal(Convert.ToInt32((a.MySkill.Effect_Target.HIT + b.MySkill.Effect_Target.HIT) * 0.5) + 20, et.HIT);
        // AP is the sum of both costs minus twice the hero's Overload minus 1.
        Assert.Equal(a.AP + b.AP - 2 * Hero.Overload - 1, card.AP);
        Assert.Equal(a.MySkill.Particle_Path, card.MySkill.Particle_Path);
        Assert.Equal(2, MasterAudio.Played.Count(p => p.EndsWith(":Dice")));
        Assert.Contains(MasterAudio.Played, p => p.Contains("Grbura ("));
        Assert.Equal(1f, ModtheAudio.GetBusVolume("BattleBGM"));
        var buff = (B_Kail_R12)Hero.BuffReturn("B_Kail_R12");
        Assert.Equal(new[] { a, b }, buff.PickedSkills);
        B.AllyTeam.AP = 20;
        B.UseSkill(card, Foe);
        Use("S_Kail_1");
        // After the card is used and another card played, the used deck is expected to hold a new
        // instance with the same values, not the played object.
        var rebuilt = B.AllyTeam.Skills_UsedDeck.Single(s => s.MySkill.KeyID == "S_Kail_R12_Final");
        Assert.NotSame(card, rebuilt);
        Assert.Equal(et.DMG_Per, rebuilt.MySkill.Effect_Target.DMG_Per);
        var en = Skill_Extended.DataToExtended("SkillEn_Kail_2");
        a.ExtendedAdd(en);
        B.AllyTeam.Skills_UsedDeck.Remove(rebuilt);
        B.AllyTeam.Skills_Deck.Insert(0, rebuilt);
        B.AllyTeam.Draw();
        B.Settle();
        // An enchant added later to source card a is expected to appear on the rebuilt card once
        // it is drawn, so rebuilding copies the sources' extendeds.
        Assert.Contains(en, rebuilt.AllExtendeds);
        B.UseSkill(rebuilt, Foe);
        Use("S_Kail_R12", Hero);
        var c = B.Choice.Skills[3];
        B.Choice.Pick(3);
        var d = B.Choice.Skills[3];
        B.Choice.Pick(3);
        var second = B.AllyTeam.Skills.Last();
        // Picking two non-Kail cards still takes particles from the first pick, and the buff's
        // PickedSkills are replaced, not added to.
        Assert.Equal(c.MySkill.Particle_Path, second.MySkill.Particle_Path);
        Use("S_Kail_1");
        Assert.Equal(new[] { c, d }, buff.PickedSkills);
        Assert.Equal(second.MySkill.Effect_Target.DMG_Per, B.AllyTeam.Skills_UsedDeck.Single(s => s.MySkill.KeyID == "S_Kail_R12_Final").MySkill.Effect_Target.DMG_Per);
    }

    [Fact]
    public void EC1_LowHpDamage()
    {
        Battle();
        Hero.HP = 20;
        var buff = Give("B_Kail_EC_1");
        // With max HP 50, HP 20, 4, 11 and 50 are expected to give 15, 50, 35 and 0 damage
        // percent, so the bonus follows current HP both ways.
        Assert.Equal(15, buff.PlusPerStat.Damage);
        Hero.Damage(Foe, 16);
        Assert.Equal(50, buff.PlusPerStat.Damage);
        Hero.Heal(Hero, 7);
        Assert.Equal(35, buff.PlusPerStat.Damage);
        Hero.Heal(Hero, 100);
        Assert.Equal(0, buff.PlusPerStat.Damage);
    }

    [Fact]
    public void EC2_CounterHeals()
    {
        Battle();
        Hero.HP = 20;
        Give("B_Kail_EC_2");
        Pool.CounterDice(Hero, Foe, true);
        // One counter from 20 HP is expected to heal between 2 and 6.
        Assert.InRange(Hero.HP, 22, 26);
    }

    [Fact]
    public void EC3_CheapNine()
    {
        Battle();
        Give("B_Kail_EC_3");
        var card = B.AllyTeam.Skills.Last();
        // The buff is expected to add a free S_Kail_9 to the end of the hand, flagged Except.
        Assert.Equal(("S_Kail_9", 0, true), (card.MySkill.KeyID, card.AP, card.isExcept));
        Assert.Equal(-10, Hero.GetStat.RES_DEBUFF);
    }

    [Fact]
    public void EC4_Resists()
    {
        Battle();
        Give("B_Kail_EC_4");
        var st = Hero.GetStat;
        Assert.Equal((35f, 35f, 35f), (st.RES_CC, st.RES_DEBUFF, st.RES_DOT));
    }

    [Fact]
    public void EC5_SpeedToAttack()
    {
        Battle(2, true);
        var ally = B.AllyTeam.Chars[1];
        ally.BaseStat.spd = -2;
        Give("B_Kail_EC_5");
        Give("B_Kail_EC_5", ally);
        // The hero is expected to reach 11 attack and the ally, with speed set to -2, only 6.
        Assert.Equal((11f, 6f), (Hero.GetStat.atk, ally.GetStat.atk));
    }

    [Fact]
    public void EC6_Lifesteal()
    {
        Battle();
        Hero.HP = 20;
        Give("B_Kail_EC_6");
        Use("S_Kail_3");
        Assert.Equal(-50, Hero.GetStat.HEALTaken);
        // Healing taken is expected to drop by 50 and one S_Kail_3 hit to heal 2, from 20 to 22.
        Assert.Equal(22, Hero.HP);
    }

    [Fact]
    public void EC7_ThirteenCards()
    {
        Battle();
        var buff = Give("B_Kail_EC_7");
        Hero.BaseStat.cri = -100;
        // With crits disabled, twelve cards are not enough; the thirteenth adds B_Kail_EC_7_Ex.
        for (int i = 0; i < 12; i++) Use("S_Kail_1");
        Assert.False(Hero.BuffFind("B_Kail_EC_7_Ex"));
        Use("S_Kail_1");
        Assert.Equal("Cards used: 13", buff.DescExtended());
        Assert.Equal(14, B.AllyTeam.WaitCount);
        Assert.True(Hero.BuffFind("B_Kail_EC_7_Ex"));
        Hero.BaseStat.atk = 40;
        Use("S_Kail_3");
        // At 40 attack S_Kail_3 is expected to deal 45 plus two extra hits of 6.
        Assert.Equal(60 - 45 - 6 - 6, Foe.HP);
    }

    [Fact]
    public void EC8_NearDeathSave()
    {
        Battle(1);
        Give("B_Kail_EC_8");
        Hero.HP = 10;
        Foe.BaseStat.atk = 14;
        // A 14-attack hit from 10 HP is expected to leave B_Neardeath; next turn a 10-attack hit
        // leaves 5 HP and uses up the buff, and the following turn ends in near death again.
        B.EndTurn();
        Assert.True(Hero.BuffFind("B_Neardeath"));
        Foe.BaseStat.atk = 10;
        B.EndTurn();
        Assert.Equal(5, Hero.HP);
        Assert.False(Hero.BuffFind("B_Kail_EC_8"));
        B.EndTurn();
        Assert.True(Hero.BuffFind("B_Neardeath"));
    }

    [Fact]
    public void EC9_HalfHpForDice()
    {
        Battle();
        Calm();
        Dice();
        Give("B_Kail_EC_9");
        // The buff is expected to halve max HP to 25, keep HP at 25 after a turn end and leave two
        // 2~6 dice.
        Assert.Equal(25, Hero.GetStat.maxhp);
        B.EndTurn();
        Assert.Equal(25, Hero.HP);
        Assert.Equal(new[] { (2, 6), (2, 6) }, Pool.dices.Select(d => (d.min, d.max)));
    }

    [Fact]
    public void EC10_Taunt()
    {
        Battle(1, true);
        Give("B_Kail_EC_10");
        Assert.True(Foe.BuffFind("B_Kail_7_T"));
        Assert.Equal((-10f, true), (Foe.GetStat.dod, Foe.GetStat.Weak));
        B.EndTurn();
        // The ally is expected to keep its 40 HP through the turn end, and the foe keeps the taunt
        // mark.
        Assert.Equal(40, B.AllyTeam.Chars[1].HP);
        Assert.True(Foe.BuffFind("B_Kail_7_T"));
    }

    [Fact]
    public void EC11_CounterDots()
    {
        Battle();
        Give("B_Kail_EC_11");
        Dice(1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
        for (int i = 0; i < 10; i++) Pool.CounterDice(Hero, Foe, true);
        // Ten counters rolled with 1s are expected to put between 1 and 10 B_Kail_R11 stacks on
        // the foe, so each counter adds a stack only some of the time.
        Assert.InRange(Stacks(Foe, "B_Kail_R11"), 1, 10);
        Assert.Equal(-20, Hero.GetStat.dod);
    }

    [Fact]
    public void EC12_WaitLowersOverload()
    {
        Battle();
        Give("B_Kail_EC_12");
        Use("S_Kail_1");
        B.Wait();
        // After a card use, waiting is expected to reset Overload to 0.
        Assert.Equal(0, Hero.Overload);
    }

    [Fact]
    public void EC13_DeleteForAp()
    {
        Battle();
        Give("B_Kail_EC_13");
        var first = B.AllyTeam.Skills[0];
        Use("S_Kail_1");
        Assert.DoesNotContain(first, B.AllyTeam.Skills);
        // Playing a card is expected to delete the first hand card and leave 21 AP, where S_Kail_1
        // alone leaves 20.
        Assert.Equal(21, B.AllyTeam.AP);
    }

    [Fact]
    public void EC14_LowHpMarks()
    {
        Battle();
        Give("B_Kail_EC_14");
        B.EndTurn();
        // At full HP a turn end adds no marks; at 20 HP the same step is expected to give each
        // enemy two.
        Assert.All(B.EnemyTeam.Chars, e => Assert.False(e.BuffFind("B_Kail_9_T")));
        Hero.HP = 20;
        B.EndTurn();
        Assert.All(B.EnemyTeam.Chars, e => Assert.Equal(2, Stacks(e, "B_Kail_9_T")));
    }

    [Fact]
    public void EC15_HealToHit()
    {
        Battle();
        var buff = Give("B_Kail_EC_15");
        for (int i = 0; i < 8; i++)
        {
            Hero.Damage(Foe, 49);
            Hero.Heal(Hero, 49);
            // Each round takes 49 and heals it back; after two rounds the hit bonus is expected to
            // be 5, and after eight, 15.
            if (i == 1) Assert.Equal(5, buff.PlusStat.HIT_DEBUFF);
        }
        Assert.Equal(15, buff.PlusStat.HIT_DEBUFF);
    }

    [Fact]
    public void EC16_DotDefence()
    {
        Battle();
        Give("B_Kail_EC_16");
        Dice(1, 1, 1, 1);
        Pool.CounterDice(Hero, Foe, true);
        Pool.CounterDice(Hero, Foe, true);
        B.Settle();
        Assert.Equal(2, Stacks(Foe, "B_Kail_R11"));
        // Two counters are expected to add two B_Kail_R11 stacks, and the buff to show 20 dot hit
        // and 4 defence.
        Assert.Equal((20f, 4f), (Hero.GetStat.HIT_DOT, Hero.GetStat.def));
    }

    [Fact]
    public void EC17_HealByTurn()
    {
        Battle();
        Calm();
        Give("B_Kail_EC_17");
        Assert.Equal(-10, Hero.GetStat.HEALTaken);
        B.EndTurn();
        // Healing taken is expected to move from -10 to 30 after one turn end.
        Assert.Equal(30, Hero.GetStat.HEALTaken);
    }

    [Fact]
    public void EC20_DoubleNewestDie()
    {
        Battle();
        Calm();
        Dice(2, 4);
        Give("B_Kail_EC_20");
        B.EndTurn();
        // Forced rolls 2 and 4, then a turn end, are expected to leave dice 4~8 and 3~6.
        Assert.Equal(new[] { (4, 8), (3, 6) }, Pool.dices.Select(d => (d.min, d.max)));
    }

    [Fact]
    public void EC21_CcCounter()
    {
        Battle();
        var buff = Give("B_Kail_EC_21");
        for (int i = 0; i < 3; i++) Foe.BuffAdd("B_Kail_R10_T", Hero);
        // Three stuns placed on the foe are expected to give 15 crowd-control resist; a stun aimed
        // at the hero is blocked, drops that resist to 0 and gives 70 crowd-control hit.
        Assert.Equal(15, buff.PlusStat.RES_CC);
        Hero.BuffAdd("B_Kail_R10_T", Foe);
        Assert.False(Hero.BuffFind("B_Kail_R10_T"));
        Assert.Equal((0f, 70f), (buff.PlusStat.RES_CC, Hero.GetStat.HIT_CC));
    }

    [Fact]
    public void EC22_MovingMark()
    {
        Battle();
        Calm();
        var other = B.EnemyTeam.Chars[1];
        Give("B_Kail_EC_22");
        Use("S_Kail_3");
        Use("S_Kail_3", other);
        // Hitting a second enemy in the same turn does not move the mark; after a turn end the
        // next hit is expected to move it from the foe to the other enemy.
        Assert.Equal((15f, -15f), (Foe.GetStat.DMGTaken, Foe.GetStat.RES_CC));
        Assert.False(other.BuffFind("B_Kail_EC_22_Ex"));
        B.EndTurn();
        Use("S_Kail_3", other);
        Assert.False(Foe.BuffFind("B_Kail_EC_22_Ex"));
        Assert.True(other.BuffFind("B_Kail_EC_22_Ex"));
    }

    [Fact]
    public void SP1_HandForPower()
    {
        Battle();
        Calm();
        Give("B_Kail_EC_SP1");
        Assert.Equal(5, B.AllyTeam.Skills.Count);
        B.EndTurn();
        Assert.Empty(B.AllyTeam.Skills);
        // The five-card hand is expected to be emptied at turn end, giving 60 damage and heal
        // percent and 30 defence.
        Assert.Equal((60, 60, 30f), (Hero.Per.Damage, Hero.Per.Heal, Hero.GetStat.def));
    }

    [Fact]
    public void SP2_HitsCapped()
    {
        Battle();
        Give("B_Kail_EC_SP2");
        Assert.Equal(1, Hero.GetStat.MPR);
        Hero.Damage(Foe, 5);
        Assert.InRange(Hero.HP, 42, 43);
        int hp = Hero.HP;
        Hero.Damage(Foe, 40);
        // A 5 hit is expected to cost 7 or 8 HP and a 40 hit only 12; the call with the fifth
        // argument true costs nothing.
        Assert.Equal(hp - 12, Hero.HP);
        Hero.Damage(Foe, 10, false, false, true);
        Assert.Equal(hp - 12, Hero.HP);
    }

    [Fact]
    public void SP3_Alone()
    {
        Battle(2, true);
        Give("B_Kail_EC_SP3");
        Assert.True(B.AllyTeam.Chars[1].IsDead);
        var st = Hero.GetStat;
        Assert.Equal((17, 30), (Hero.Per.Damage, Hero.Per.Heal));
        // The ally is expected to die when the buff is given, leaving the hero with these solo
        // bonuses.
        Assert.Equal((-10f, 25f, 1, 5), (st.DMGTaken, st.DeadImmune, st.MPR, st.spd));
    }

    [Fact]
    public void SP4_NoDefence()
    {
        Battle();
        Give("B_Kail_EC_SP4");
        var late = B.AddEnemy("Enemy");
        // An enemy added after the buff is still expected to get B_Kail_EC_SP4_Ex.
        Assert.True(late.BuffFind("B_Kail_EC_SP4_Ex"));
        B.EndTurn();
        // Three enemy hits of 8 are expected at turn end, and every character's defence is
        // expected to end at -75.
        Assert.Equal(50 - 3 * 8, Hero.HP);
        Assert.All(B.AllyTeam.Chars.Concat(B.EnemyTeam.Chars), c => Assert.Equal(-75, c.GetStat.def));
    }
}
