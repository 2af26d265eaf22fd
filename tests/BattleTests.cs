/*
 * Builds small battles through the helpers imported statically from Run (Battle, New, Fight, Use,
 * Hand, Dice, Stacks, and the shared B, Hero, Foe, Pool) and checks the Kail kit: passive stacks,
 * the counter dice pool, each card, relic and enchant. Every test starts its own battle, changes
 * state directly (buffs, base stats, HP, AP), then moves play on with B.EndTurn, B.Settle or
 * B.UseSkill before asserting. The expected numbers assume the foe starts at 60 HP and the hero at
 * 50, as the untouched assertions show. Because Pool is replaced per battle and becomes null after
 * EndBattle, it is read again after each new Battle call rather than cached.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using Kail;
using Xunit;
using static Run;

public class BattleTests
{
    [Fact]
    public void K1_PassiveStacks()
    {
        Battle();
        Use("S_Kail_1");
        Assert.Equal(1, Stacks(Hero, "B_Kail_P"));
        Pool.CounterDice(Hero, Foe, true);
        B.Settle();
        Assert.Equal(1, Stacks(Hero, "B_Kail_P"));
        // Fifteen uses in all but 13 stacks expected, so the passive is expected to stop growing
        // at 13; the earlier counter left the count at 1, so counters add no stacks.
        for (int i = 0; i < 14; i++) Use("S_Kail_1");
        Assert.Equal(13, Stacks(Hero, "B_Kail_P"));
    }

    [Fact]
    public void K2_EnhancementTiers()
    {
        New(false, 3);
        Fight(1);
        // Clearing every enemy AttackSkill keeps enemy attacks out of the turn ends, so only the
        // hero's own turn-end checks run.
        B.EnemyTeam.Chars.ForEach(e => e.AttackSkill = null);
        for (int i = 0; i < 3; i++) Hero.BuffAdd("B_Kail_P", Hero);
        B.EndTurn();
        // Three stacks are too few for an enhancement offer; after five more (eight in all) the
        // first tier is offered and only its keys appear.
        Assert.Null(B.Choice);
        for (int i = 0; i < 5; i++) Hero.BuffAdd("B_Kail_P", Hero);
        B.EndTurn();
        Assert.True(Pool.EC1);
        Assert.False(Pool.EC2);
        Assert.All(B.Choice.Skills, s => Assert.Contains(s.MySkill.KeyID, new S_Kail_P().ECTier1));
        while (B.Choice != null) B.Choice.Pick(0);
        for (int i = 0; i < 5; i++) Hero.BuffAdd("B_Kail_P", Hero);
        B.EndTurn();
        Assert.Null(B.Choice);
        Assert.False(Pool.EC3);
        // Thirteen stacks alone do not unlock the third tier; the same end of turn only sets EC3
        // once the hero's level is 4.
        Hero.Info.LV = 4;
        B.EndTurn();
        Assert.True(Pool.EC3);
    }

    [Fact]
    public void K3_DicePool()
    {
        Battle();
        Assert.True(Hero.BuffFind("B_Kail_CounterDices"));
        Assert.Equal(40, Hero.GetStat.AggroPer);
        Assert.Equal((4, 8), (Pool.dices[0].min, Pool.dices[0].max));
        B.EnemyTeam.Chars.ForEach(e => e.AttackSkill = null);
        B.EndTurn();
        Assert.Single(Pool.dices);
        B.EndTurn();
        Assert.Equal(2, Pool.dices.Count);
        B.EndBattle();
        // The pool belongs to one battle: after EndBattle the shared Pool reference is expected to
        // be null.
        Assert.Null(Pool);
    }

    [Fact]
    public void K4_CounterOnHit()
    {
        Battle(1);
        for (int i = 0; i < 3; i++) Hero.BuffAdd("B_Kail_P", Hero);
        int counters = 0;
        Pool.counterEffect += (u, t, top) => counters++;
        // Six forced rolls of 6; the assertions below expect two counters of 8 each (60 - 16 = 44)
        // and one die left in the pool.
        Dice(6, 6, 6, 6, 6, 6);
        B.EndTurn();
        Assert.Equal(60 - 2 * 8, Foe.HP);
        Assert.Single(Pool.dices);
        Assert.Equal(2, counters);
        // With these two buffs the next turn end is expected to give three counters of 8 (44 - 24
        // = 20), the hero losing 4 once and healing 2 per counter.
        Hero.BuffAdd("B_Kail_EC_23", Hero);
        Hero.BuffAdd("B_Kail_R10_S", Hero);
        Dice(6, 6, 6, 6, 6, 6);
        int hp = Hero.HP;
        B.EndTurn();
        Assert.Equal(44 - 3 * 8, Foe.HP);
        Assert.Equal(hp - 4 + 3 * 2, Hero.HP);
    }

    [Fact]
    public void K4_CounterTargets()
    {
        Battle(1);
        // With the pool as Dice() leaves it, the counter below deals nothing and the foe stays at
        // 60.
        Dice();
        Pool.CounterDice(Hero, Foe, true);
        B.Settle();
        Assert.Equal(60, Foe.HP);
        Dice(6, 6);
        // Even aimed at the hero with false, the counter is expected to leave the hero at 50 and
        // hit the foe for 7.
        Pool.CounterDice(Hero, Hero, false);
        B.Settle();
        Assert.Equal((50, 60 - 7), (Hero.HP, Foe.HP));
    }

    [Fact]
    public void K5_DiceText()
    {
        New(false, 5);
        Fight();
        // Each die shows as "Die min~max(+bonus)" on its own line under the header; S_Kail_1
        // appends a 2~6 die as a second line.
        Assert.Equal("Counter dice:\nDie 4~8(+2)", Hero.BuffReturn("B_Kail_CounterDices").DescExtended());
        var lucy = Hand("S_Kail_LucyD");
        Use("S_Kail_1");
        var text = Hero.BuffReturn("B_Kail_CounterDices").DescExtended();
        Assert.Equal("Counter dice:\nDie 4~8(+2)\nDie 2~6(+2)", text);
        Assert.EndsWith("\nAdds die 3~8(+2)\nAdds die 3~7(+2)\nAdds die 3~7(+2)", Hand("S_Kail_2").ShowDescription());
        Assert.Equal("\nDie 4~8", lucy.ShowDescription());
    }

    [Fact]
    public void S1_ApAndDie()
    {
        Battle();
        Use("S_Kail_1");
        // The AP and the newest die's 2~6 range are what S_Kail_1 is expected to leave.
        Assert.Equal(20, B.AllyTeam.AP);
        Assert.Equal((2, 6), (Pool.dices.Last().min, Pool.dices.Last().max));
    }

    [Fact]
    public void S2_DrawDiceCounter()
    {
        Battle();
        Dice();
        Foe.BuffAdd("B_Taunt", Hero);
        int hand = B.AllyTeam.Skills.Count;
        Use("S_Kail_2");
        Assert.Equal(hand + 1, B.AllyTeam.Skills.Count);
        Assert.Equal(2, Pool.dices.Count);
        // Four fixed damage plus one die of 4~8, so the foe ends between 48 and 52.
        Assert.InRange(Foe.HP, 60 - 4 - 8, 60 - 4 - 4);
        // Aimed at the second enemy instead of the taunting foe, the card is expected to leave the
        // hand count unchanged.
        Use("S_Kail_2", B.EnemyTeam.Chars[1]);
        Assert.Equal(hand + 1, B.AllyTeam.Skills.Count);
    }

    [Fact]
    public void S3_ConditionalHits()
    {
        Battle();
        var other = B.EnemyTeam.Chars[1];
        // At 40 attack and 10 HP with the foe carrying B_Kail_R10_T, the first hit is expected to
        // deal 48 and heal the hero by 4.
        Hero.BaseStat.atk = 40;
        Hero.HP = 10;
        Foe.BuffAdd("B_Kail_R10_T", Hero);
        Use("S_Kail_3");
        Assert.Equal(60 - 48, Foe.HP);
        Assert.Equal(14, Hero.HP);
        Use("S_Kail_3");
        // The second use is expected to kill the foe and also take 20 from the other enemy.
        Assert.True(Foe.IsDead);
        Assert.Equal(60 - 20, other.HP);
        // Dodge 1000 makes the next hit miss (other stays at 40); once B_Kail_R11 is on the
        // target, the same card lands for the full 40.
        other.BaseStat.dod = 1000;
        Use("S_Kail_3", other);
        Assert.Equal(40, other.HP);
        other.BuffAdd("B_Kail_R11", Hero);
        Use("S_Kail_3", other);
        Assert.Equal(0, other.HP);
    }

    [Fact]
    public void S4_MaxHpAndStrength()
    {
        Battle();
        Use("S_Kail_4");
        Assert.Equal(55, Hero.GetStat.maxhp);
        Assert.True(Hero.GetStat.Strength);
    }

    [Fact]
    public void S5_AllApHits()
    {
        Battle(1);
        Hero.BaseStat.atk = 40;
        B.AllyTeam.AP = 2;
        var s = Hand("S_Kail_5");
        // The card's cost is expected to equal all current AP (2), and using it is expected to
        // spend that AP and hit twice, for 21 and 22 at 40 attack.
        Assert.Equal(2, s.AP);
        Assert.True(B.UseSkill(s, Foe));
        Assert.Equal(0, B.AllyTeam.AP);
        Assert.Equal(60 - 21 - 22, Foe.HP);
    }

    [Fact]
    public void S6_AttackDie()
    {
        Battle();
        Use("S_Kail_6");
        Assert.Equal((3, 9), (Pool.dices.Last().min, Pool.dices.Last().max));
    }

    [Fact]
    public void S7_DeleteAndAoeCounters()
    {
        Battle();
        var last = Hand("S_Kail_1");
        Use("S_Kail_7");
        // The chosen card is expected to be gone from both the hand and the used deck, so it is
        // removed outright, not discarded.
        Assert.DoesNotContain(last, B.AllyTeam.Skills);
        Assert.DoesNotContain(last, B.AllyTeam.Skills_UsedDeck);
        Assert.Equal((4, 8), (Pool.dices.Last().min, Pool.dices.Last().max));
        Dice(10, 10);
        // Two forced 10s: the hero is expected to lose 4 twice and each of the two enemies 7, so
        // these counters strike every enemy.
        B.EndTurn();
        Assert.Equal(50 - 4 - 4, Hero.HP);
        Assert.Equal(new[] { 60 - 7, 60 - 7 }, B.EnemyTeam.Chars.Select(e => e.HP));
    }

    [Fact]
    public void S8_AllHitAndDiscard()
    {
        Battle(2, true);
        var card = Hand("S_Kail_8");
        // Discarding, not playing, is expected to put B_Kail_8 on every character and cost the
        // hero 6 (50 to 44).
        Assert.Equal("Deal 3 to allies, heal 23%; discarded, lose 6.", card.ShowDescription());
        B.Discard(card);
        Assert.All(B.AllyTeam.Chars.Concat(B.EnemyTeam.Chars), c => Assert.True(c.BuffFind("B_Kail_8")));
        Assert.Equal(44, Hero.HP);
        Battle(2, true);
        Hero.HP = 20;
        Use("S_Kail_8");
        // Played from 20 HP, the card is expected to leave both enemies and the ally at 53, 53 and
        // 36, and the hero at 20 - 4 + 6.
        Assert.Equal(new[] { 53, 53, 36 }, B.EnemyTeam.Chars.Concat(B.AllyTeam.Chars.Skip(1)).Select(c => c.HP));
        Assert.All(B.AllyTeam.Chars.Concat(B.EnemyTeam.Chars), c => Assert.True(c.BuffFind("B_Kail_8")));
        Assert.Equal(20 - 4 + 6, Hero.HP);
    }

    [Fact]
    public void S9_CounterMarks()
    {
        Battle();
        var other = B.EnemyTeam.Chars[1];
        Use("S_Kail_9");
        // S_Kail_9 is expected to add a 5~10 and a 7~12 die after the existing first die.
        Assert.Equal(new[] { (5, 10), (7, 12) }, Pool.dices.Skip(1).Select(d => (d.min, d.max)));
        Use("S_Kail_2");
        Assert.Equal(1, Stacks(Foe, "B_Kail_9_T"));
        Assert.Equal(0, Stacks(other, "B_Kail_9_T"));
        // Without B_Kail_7_S the mark lands only on the target; with it every enemy gets one, so
        // the foe reaches two.
        Hero.BuffAdd("B_Kail_7_S", Hero);
        Use("S_Kail_2");
        Assert.Equal(new[] { 2, 1 }, B.EnemyTeam.Chars.Select(e => Stacks(e, "B_Kail_9_T")));
        for (int i = 0; i < 3; i++) Foe.BuffAdd("B_Kail_9_T", Hero);
        Assert.Equal(4, Stacks(Foe, "B_Kail_9_T"));
        // At four stacks the mark is expected to give 24 damage taken and -10 damage / -20 heal on
        // the foe.
        Assert.Equal(24, Foe.GetStat.DMGTaken);
        Assert.Equal((-10, -20), (Foe.Per.Damage, Foe.Per.Heal));
        // With B_Kail_EC_3 two more applications stop at five stacks, with -20 damage and 30
        // damage taken.
        Hero.BuffAdd("B_Kail_EC_3", Hero);
        Foe.BuffAdd("B_Kail_9_T", Hero);
        Foe.BuffAdd("B_Kail_9_T", Hero);
        Assert.Equal(5, Stacks(Foe, "B_Kail_9_T"));
        Assert.Equal((-20, 30), (Foe.Per.Damage, (int)Foe.GetStat.DMGTaken));
    }

    [Fact]
    public void SL_LucyDraw()
    {
        New(true).LucySkills.Add("S_Kail_LucyD");
        Fight(1);
        var ally = B.AllyTeam.Chars[1];
        var lucy = B.AllyTeam.Skills_Deck.Concat(B.AllyTeam.Skills).Single(s => s.Master == B.DummyChar);
        // The Lucy card may be in the deck or already in hand; it is moved to hand only when it
        // was in the deck.
        if (B.AllyTeam.Skills_Deck.Remove(lucy)) B.AllyTeam.Add(lucy, true);
        B.Settle();
        int dice = Pool.dices.Count;
        Foe.BuffAdd("B_Taunt", ally);
        Assert.True(B.UseSkill(lucy, ally));
        Assert.Same(ally, B.AllyTeam.Skills.Last().Master);
        Assert.Equal(dice + 2, Pool.dices.Count);
        B.EndTurn();
        // The ally is expected to lose 5 and heal 4 at turn end, starting from 40.
        Assert.Equal(40 - 5 + 4, ally.HP);
    }

    [Fact]
    public void R10_StunAndGuard()
    {
        Battle(1);
        Use("S_Kail_R10");
        Assert.Contains("Kail_CharacterMod-ModtheArk\\music.asset:Dice", MasterAudio.Played);
        Assert.Equal(10, Hero.GetStat.def);
        Assert.True(Foe.BuffFind("B_Kail_R10_T"));
        Hero.BuffAdd("B_Kail_R10_T", Hero);
        B.EndTurn();
        // The hero carrying B_Kail_R10_T is expected to take no damage; the foe's stun ends with
        // B_RemoveStun, and by the next turn end the hero's guard and stun are gone.
        Assert.Equal(50, Hero.HP);
        Assert.False(Foe.BuffFind("B_Kail_R10_T"));
        Assert.True(Foe.BuffFind("B_RemoveStun"));
        Assert.True(Hero.BuffFind("B_Kail_R10_T"));
        B.EndTurn();
        Assert.False(Hero.BuffFind("B_Kail_R10_S"));
        Assert.False(Hero.BuffFind("B_Kail_R10_T"));
    }

    [Fact]
    public void R10_MistTiers()
    {
        New().bMist = new Mist { Level = 3 };
        Fight();
        Hero.BuffAdd("B_Kail_R10_S", Hero);
        Assert.Equal(15, Hero.GetStat.def);
        Assert.True(Hero.GetStat.Strength);
        // Drawing the placed S_Transcendence_Main is expected to raise the hand by two and AP by
        // one under Mist level 3.
        B.AllyTeam.Skills_Deck.Insert(0, Skill.TempSkill("S_Transcendence_Main", B.DummyChar, B.AllyTeam));
        int hand = B.AllyTeam.Skills.Count, ap = B.AllyTeam.AP;
        B.AllyTeam.Draw();
        B.Settle();
        Assert.Equal((hand + 2, ap + 1), (B.AllyTeam.Skills.Count, B.AllyTeam.AP));
        New().bMist = new Mist { Level = 4 };
        // At Mist level 4 with Relic_Kail_1, B_Kail_R10_S is expected to give 75 max HP and to
        // last past a turn end.
        InventoryManager.Reward(ItemBase.GetItem("Relic_Kail_1"));
        Fight(1);
        Hero.BuffAdd("B_Kail_R10_S", Hero);
        Assert.Equal(75, Hero.GetStat.maxhp);
        B.EndTurn();
        Assert.True(Hero.BuffFind("B_Kail_R10_S"));
    }

    [Fact]
    public void R11_RollAllDice()
    {
        Battle(1);
        Dice(1, 1, 1, 1);
        Use("S_Kail_R11");
        Assert.Empty(Pool.dices);
        // All dice are spent; four fixed damage plus their total gives a foe HP between 13 and 27.
        Assert.InRange(Foe.HP, 60 - 4 - 43, 60 - 4 - 29);
        Assert.Contains("Kail_CharacterMod-ModtheArk\\music.asset:Dice", MasterAudio.Played);
    }

    [Fact]
    public void R11_DotMark()
    {
        Battle(1);
        Hero.BaseStat.atk = 40;
        Foe.BuffAdd("B_Kail_R11", Hero);
        // The first stack adds no extra tick damage; with B_Kail_EC_18 a second stack is expected
        // to make the turn end cost 2 * 6.
        Assert.Equal(0, Foe.BuffReturn("B_Kail_R11").PlusDamageTick);
        Assert.Equal(-15, Foe.Per.Damage);
        Hero.BuffAdd("B_Kail_EC_18", Hero);
        Foe.BuffAdd("B_Kail_R11", Hero);
        Dice();
        B.EndTurn();
        Assert.Equal(60 - 2 * 6, Foe.HP);
    }

    [Fact]
    public void SE1_DiceEnchant()
    {
        Battle();
        var card = Hand("S_Kail_1");
        card.ExtendedAdd(Skill_Extended.DataToExtended("SkillEn_Kail_1"));
        Dice();
        B.AllyTeam.AP = 5;
        B.UseSkill(card, Hero);
        Assert.Equal(2, Stacks(Hero, "B_Kail_P"));
        // One enchanted use is expected to leave exactly three dice, so the assertion relies on
        // Dice() leaving none beforehand.
        Assert.Equal(new[] { (2, 6), (5, 7), (5, 7) }, Pool.dices.Select(d => (d.min, d.max)));
    }

    [Fact]
    public void SE2_DamageEnchant()
    {
        Battle();
        var en = Skill_Extended.DataToExtended("SkillEn_Kail_2");
        // This enchant is expected to accept S_Kail_3 but not S_Kail_1.
        Assert.False(en.CanSkillEnforce(Skill.TempSkill("S_Kail_1")));
        var card = Hand("S_Kail_3");
        Assert.True(en.CanSkillEnforce(card));
        card.ExtendedAdd(en);
        Hero.BaseStat.atk = 10;
        B.UseSkill(card, Foe);
        int first = en.PlusPerStat.Damage;
        Assert.InRange(first, 0, 49);
        // Integer division: with a roll of 25 at attack 10, 10 * 125 / 100 is 12, so the foe ends
        // at 48.
        Assert.Equal(60 - 10 * (100 + first) / 100, Foe.HP);
        B.AllyTeam.Skills.Add(card);
        B.UseSkill(card, Foe);
        // The second use adds another 0 to 49 to the same enchant, so the bonus builds up across
        // uses.
        Assert.InRange(en.PlusPerStat.Damage - first, 0, 49);
    }
}
