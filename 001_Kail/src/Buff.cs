/*
 * Defines the buffs used in battle. Most set stat modifiers in Init, and many react to battle
 * hooks through the IP_ interfaces they implement. Several attach a handler to the counterEffect
 * delegate of the shared CounterDices battle value, and detach it when the buff ends. B_Kail_9_T
 * is a stacking debuff whose cap and penalties are recalculated at several points. B_Kail_R12
 * merges a list of picked skills into one combined skill and keeps copies of that skill in the
 * deck and the discard pile rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Kail
{
	/// <summary>
	/// Adds MaxHP through PlusPerStat and sets the Strength flag. It has no battle hooks.
	/// </summary>
	class B_Kail_4 : Buff
	{
        public override void Init()
        {
            PlusPerStat.MaxHP = 10;
            PlusStat.Strength=true;
            base.Init();
        }

	}
    class B_Kail_9_S : Buff
    {
        public override void Init()
        {
            PlusStat.cri = 10f;
            PlusStat.HEALTaken = 10f;
            // The handler is attached only if CounterDices already exists when Init runs. If the
            // value is created later, this buff never sees counter events.
            if(BattleSystem.instance.GetBattleValue<CounterDices>() != null)
            {
                // Removing before adding keeps one subscription when Init runs more than once,
                // because removal matches the same method on the same buff instance.
                BattleSystem.instance.GetBattleValue<CounterDices>().counterEffect -= new CounterDices.CounterEffect(CounterEffectPlus);
                BattleSystem.instance.GetBattleValue<CounterDices>().counterEffect += new CounterDices.CounterEffect(CounterEffectPlus);
            }
            base.Init();
        }
        /// <summary>
        /// CounterDices calls this for a counter. The user must still carry B_Kail_9_S. If the user
        /// also has B_Kail_7_S, every living enemy gets B_Kail_9_T; otherwise only the counter
        /// target gets it.
        /// </summary>
        public void CounterEffectPlus(BattleChar User, BattleChar target, bool Top)
        {
            if (User.BuffFind("B_Kail_9_S", false))
            {
                if (User.BuffFind("B_Kail_7_S", false))
                {
                    foreach (BattleChar i in BattleSystem.instance.EnemyTeam.AliveChars)
                    {
                        i.BuffAdd("B_Kail_9_T", User, false, 0, false, -1, false);
                    }
                }
                else
                {
                    target.BuffAdd("B_Kail_9_T", User, false, 0, false, -1, false);
                }
            }
        }
        /// <summary>
        /// Detaches the handler both here and in SelfdestroyPlus, so the dice value stops calling
        /// this buff however it ends.
        /// </summary>
        public override void DestroyByTurn()
        {
            base.DestroyByTurn();
            if (BattleSystem.instance.GetBattleValue<CounterDices>() != null)
            {
                BattleSystem.instance.GetBattleValue<CounterDices>().counterEffect -= new CounterDices.CounterEffect(CounterEffectPlus);
            }
        }
        public override void SelfdestroyPlus()
        {
            base.SelfdestroyPlus();
            if (BattleSystem.instance.GetBattleValue<CounterDices>() != null)
            {
                BattleSystem.instance.GetBattleValue<CounterDices>().counterEffect -= new CounterDices.CounterEffect(CounterEffectPlus);
            }
        }

    }
    /// <summary>
    /// Besides its defense bonus, this buff's presence makes B_Kail_9_S counters hit all living
    /// enemies.
    /// </summary>
    class B_Kail_7_S : Buff
    {
        public override void Init()
        {
            PlusStat.def = 20f;
            base.Init();
        }

    }
    /// <summary>
    /// A stacking debuff. Init, Buffadded and DestroyByTurn each repeat the same recalculation: the
    /// stack cap is 5 if any living ally has B_Kail_EC_3 and 4 otherwise. Damage per stack is -20
    /// at exactly 5 stacks and -10 below that. Heal per stack is -20, and DMGTaken is 6 per stack.
    /// </summary>
    class B_Kail_9_T : Buff, IP_BuffAdd
    {
        public override void Init()
        {
            try
            {
                bool MoreStack = false;
                foreach (BattleChar i in BattleSystem.instance.AllyTeam.AliveChars)
                {
                    if (i.BuffFind("B_Kail_EC_3", false))
                    {
                        MoreStack = true;
                    }
                }
                if (MoreStack)
                {
                    BuffData.MaxStack = 5;
                }
                else
                {
                    BuffData.MaxStack = 4;
                }
                // The stronger -20 cut needs exactly 5 stacks. At 4 stacks or fewer the cut stays
                // at -10.
                if (StackNum == 5)
                {
                    PlusPerStat.Damage = -20;
                }
                else
                {
                    PlusPerStat.Damage = -10;
                }
            }
            catch
            {
                // If the ally scan or the BuffData access throws, the damage cut falls back to -10
                // and the rest of Init still runs.
                PlusPerStat.Damage = -10;
            }
            PlusPerStat.Heal = -20;
            // DMGTaken is a flat total that scales with stacks. For example, 3 stacks give 18 and
            // 5 stacks give 30.
            PlusStat.DMGTaken = 6 * StackNum;
            base.Init();
        }
        /// <summary>
        /// Repeats the Init recalculation whenever a buff add is reported, so the values follow the
        /// current stack count. base.Init is not called here.
        /// </summary>
        public void Buffadded(BattleChar BuffUser, BattleChar BuffTaker, Buff addedbuff)
        {
            bool MoreStack = false;
            try { 
                foreach (BattleChar i in BattleSystem.instance.AllyTeam.AliveChars)
                {
                    if (i.BuffFind("B_Kail_EC_3", false))
                    {
                        MoreStack = true;
                    }
                }
                if (MoreStack)
                {
                    BuffData.MaxStack = 5;
                }
                else
                {
                    BuffData.MaxStack = 4;
                }
            }
            catch {  }
            if (StackNum == 5)
            {
                PlusPerStat.Damage = -20;
            }
            else
            {
                PlusPerStat.Damage = -10;
            }
            PlusPerStat.Heal = -20;
            PlusStat.DMGTaken = 6 * StackNum;
        }
        /// <summary>
        /// Recalculates before base.DestroyByTurn, using the stack count at that moment.
        /// </summary>
        public override void DestroyByTurn()
        {
            bool MoreStack = false;
            try
            {
                foreach (BattleChar i in BattleSystem.instance.AllyTeam.AliveChars)
                {
                    if (i.BuffFind("B_Kail_EC_3", false))
                    {
                        MoreStack = true;
                    }
                }
                if (MoreStack)
                {
                    BuffData.MaxStack = 5;
                }
                else
                {
                    BuffData.MaxStack = 4;
                }
            }
            catch { }
            if (StackNum == 5)
            {
                PlusPerStat.Damage = -20;
            }
            else
            {
                PlusPerStat.Damage = -10;
            }
            PlusPerStat.Heal = -20;
            PlusStat.DMGTaken = 6 * StackNum;
            base.DestroyByTurn();
        }
    }
    class B_Kail_8 : Buff
    {
        public override void Init()
        {
            PlusPerStat.Damage = 15;
            PlusStat.Strength = true;
            PlusStat.HEALTaken = 20f;
            base.Init();
        }

    }
    /// <summary>
    /// Raises aggro by 40. At battle end it clears the shared counter dice value.
    /// </summary>
    class B_Kail_CounterDices : Buff, IP_BattleEnd
    {
        public void BattleEnd()
        {
            // Each pass removes the instance that GetBattleValue returns. The loop ends once no
            // CounterDices entry remains, so duplicate entries are removed too.
            while(BattleSystem.instance.GetBattleValue<CounterDices>() != null)
            {
                BattleSystem.instance.BattleValues.Remove(BattleSystem.instance.GetBattleValue<CounterDices>());
            }
        }
        public override void Init()
        {
            base.Init();
            PlusStat.AggroPer = 40;
        }
    }
    class B_Kail_dice_Def : Buff
    {
        public override void Init()
        {
            // Adds barrier HP from Usestate_L's reg stat, converted by Misc.PerToNum at 100 and
            // truncated to int. Usestate_L must be set before Init runs.
            BarrierHP += (int)Misc.PerToNum(Usestate_L.GetStat.reg, 100f);
            
            base.Init();
        }

    }
    /// <summary>
    /// Counts the HP healed since Init by comparing current HP with the last seen value on each
    /// HPChange, and turns that total into HIT_DEBUFF.
    /// </summary>
    class B_Kail_EC_15 : Buff, IP_HPChange
    {
        int heal;
        int hpBefore;
        public override void Init()
        {
            base.Init();
            heal = 0;
            hpBefore = BChar.HP;
        }
        public void HPChange(BattleChar bc, bool Healed)
        {
            // Only increases in HP add to the total. A loss just moves the baseline, so damage
            // never reduces the count.
            if(BChar.HP - hpBefore > 0)
            {
                heal += BChar.HP - hpBefore;
            }
            hpBefore = BChar.HP;
            // The bonus is 5 times the ratio of healed HP to max HP.
            PlusStat.HIT_DEBUFF = heal / BChar.GetStat.maxhp * 5;
            // Once the ratio exceeds 3, the value is set to 15, the amount a ratio of exactly 3
            // gives.
            if(heal / BChar.GetStat.maxhp > 3)
            {
                PlusStat.HIT_DEBUFF = 15;
            }
        }
    }
    class B_Kail_EC_12 : Buff, IP_WaitButton
    {
        public override void Init()
        {
            base.Init();
        }
        public void UseWaitButton()
        {
            // Using the wait button lowers Overload by 1, but only while it is positive.
            if (BChar.Overload > 0)
            {
                BChar.Overload -= 1;
            }
        }

    }
    class B_Kail_EC_13 : Buff, IP_SkillUse_User_After
    {
        public override void Init()
        {
            base.Init();
        }
        /// <summary>
        /// After each skill use that is not a PlusHit, deletes the first skill in the ally hand and
        /// gives the team 1 AP. With an empty hand nothing happens.
        /// </summary>
        public void SkillUseAfter(Skill SkillD)
        {
            if (!SkillD.PlusHit)
            {
                List<Skill> hand = new List<Skill>();
                hand.AddRange(BattleSystem.instance.AllyTeam.Skills);
                if (hand.Count >= 1)
                {
                    // The deletion is queued through BattleSystem.DelayInput, while the AP gain
                    // applies at once.
                    BattleSystem.DelayInput(Waste(hand[0]));
                    BattleSystem.instance.AllyTeam.AP += 1;
                }
            }
        }
        public IEnumerator Waste(Skill SelectSkill)
        {
            SelectSkill.Delete(false);
            yield return null;
        }
    }
    class B_Kail_EC_14 : Buff, IP_Hit
    {
        public override void Init()
        {
            base.Init();
        }
        public void Hit(SkillParticle SP, int Dmg, bool Cri)
        {
            // At or below 40% of max HP, each hit taken puts B_Kail_9_T on every living enemy. For
            // example, with 200 max HP this applies at 80 HP or less.
            if (BChar.HP <= BChar.GetStat.maxhp * 0.4f)
            {
                foreach (BattleChar i in BattleSystem.instance.EnemyTeam.AliveChars)
                {
                    i.BuffAdd("B_Kail_9_T", BChar, false, 0, false, -1, false);
                }
            }
        }
    }
    /// <summary>
    /// Raises the chance to inflict DOT by 20, makes counters put B_Kail_R11 on the target, and
    /// sets defense from the DOT stacks on living enemies.
    /// </summary>
    class B_Kail_EC_16 : Buff
    {
        public override void Init()
        {
            base.Init();
            PlusStat.HIT_DOT = 20f;
            // Subscribes only if the dice battle value already exists when this buff starts;
            // removing first keeps one subscription when Init runs again.
            if(BattleSystem.instance.GetBattleValue<CounterDices>() != null)
            {
                BattleSystem.instance.GetBattleValue<CounterDices>().counterEffect -= new CounterDices.CounterEffect(CounterEffectPlus);
                BattleSystem.instance.GetBattleValue<CounterDices>().counterEffect += new CounterDices.CounterEffect(CounterEffectPlus);
            }
        }
        public void CounterEffectPlus(BattleChar User, BattleChar target, bool Top)
        {
            // Applies B_Kail_R11 no matter which character made the counter, as long as this buff
            // is subscribed.
            target.BuffAdd("B_Kail_R11", BChar, false, 0, false, -1, false);
        }
        public override void SelfdestroyPlus()
        {
            base.SelfdestroyPlus();
            if (BattleSystem.instance.GetBattleValue<CounterDices>() != null)
            {
                BattleSystem.instance.GetBattleValue<CounterDices>().counterEffect -= new CounterDices.CounterEffect(CounterEffectPlus);
            }
        }

        /// <summary>
        /// Runs every frame. Defense is 2 per stack of every DOT on every living enemy; for
        /// example, DOTs of 3 and 2 stacks give def 10. Values from the previous frame are
        /// overwritten, not added to.
        /// </summary>
        public override void FixedUpdate()
        {
            int dotStacks = 0;
            foreach (BattleChar i in BattleSystem.instance.EnemyTeam.AliveChars)
            {
                List<Buff> dots = i.GetBuffs(BattleChar.GETBUFFTYPE.DOT, false, false);
                foreach (Buff dot in dots)
                {
                    dotStacks += dot.StackNum;
                }
            }
            PlusStat.def = dotStacks * 2;
        }
    }
    class B_Kail_EC_23 : Buff
    {
       
    }
    class B_Kail_EC_22_Ex : Buff
    {
        public override void Init()
        {
            base.Init();
          
            PlusStat.DMGTaken = 15f;
            PlusStat.RES_CC = -15f;
        }
    }
    /// <summary>
    /// Once per player turn, the first damage this holder deals to an enemy moves B_Kail_EC_22_Ex.
    /// It is removed from every living enemy and put on the one hit, so afterward at most one
    /// living enemy carries it.
    /// </summary>
    class B_Kail_EC_22 : Buff, IP_PlayerTurn, IP_DealDamage
    {
        /// <summary>
        /// Stays true until the first qualifying hit of a turn. Init and Turn set it back to true.
        /// </summary>
        bool effect;
        public override void Init()
        {
            base.Init();
            effect = true;
        }
        public void Turn()
        {
            effect = true;
        }
        public void DealDamage(BattleChar battleChar, int dmg, bool cri, bool dot)
        {
            // Damage dealt to allies does not use up the once-per-turn trigger.
            if (battleChar.MyTeam == BattleSystem.instance.EnemyTeam && effect)
            {
                effect = false;
                foreach (BattleChar i in BattleSystem.instance.EnemyTeam.AliveChars)
                {
                    if (i.BuffFind("B_Kail_EC_22_Ex", false))
                    {
                        i.BuffRemove("B_Kail_EC_22_Ex", true);
                    }
                }
                battleChar.BuffAdd("B_Kail_EC_22_Ex", BChar, false, 0, false, -1, false);
            }
        }
    }
   

    class B_Kail_EC_19 : Buff
    {
        public override void Init()
        {
          
        }
    }
    class B_Kail_EC_18 : Buff
    {
        public override void Init()
        {
          
        }
    }
    /// <summary>
    /// Counts crowd-control buffs as they are added and sets RES_CC to 5 per count. A CC buff added
    /// to an ally once the count is 4 or more is destroyed, and the count resets to 0.
    /// </summary>
    class B_Kail_EC_21 : Buff, IP_BuffAdd
    {
        int count = 0;
        public override void Init()
        {
            base.Init();
            PlusStat.HIT_CC = 70;
        }
        public void Buffadded(BattleChar BuffUser, BattleChar BuffTaker, Buff addedbuff)
        {
            if(addedbuff.BuffData.BuffTag.Key == GameDataEditor.GDEItemKeys.BuffTag_CrowdControl)
            {
                count++;
                // The reset needs an ally target. CC buffs on enemies keep raising the count, for
                // example to 5 and RES_CC 25, until a later CC lands on an ally.
                if(count >= 4 && BuffTaker.MyTeam == BattleSystem.instance.AllyTeam)
                {
                    addedbuff.SelfDestroy();
                    count = 0;
                }
                PlusStat.RES_CC = count * 5;
            }
        }
    }
    class B_Kail_EC_20 : Buff, IP_TurnEnd
    {
        public override void Init()
        {
            base.Init();
           
        }
        /// <summary>
        /// Needs the CounterDices battle value to exist. At each turn end it doubles the newest
        /// die's range, appends a new 3–6 counter die, and refreshes the dice display.
        /// </summary>
        public void TurnEnd()
        {
            if (BattleSystem.instance.GetBattleValue<CounterDices>().dices.Count != 0)
            {
                // Takes the last die and doubles its min and max, so a 4–8 die becomes 8–16.
                // Removing it and appending it again writes the changed die back into the last
                // slot.
                S_Kail_Extended.Dice newest = BattleSystem.instance.GetBattleValue<CounterDices>().dices[BattleSystem.instance.GetBattleValue<CounterDices>().dices.Count-1];
                newest.min *= 2;
                newest.max *= 2;
                BattleSystem.instance.GetBattleValue<CounterDices>().dices.RemoveAt(BattleSystem.instance.GetBattleValue<CounterDices>().dices.Count-1);
                BattleSystem.instance.GetBattleValue<CounterDices>().dices.Add(newest);

            }
            // The fresh die is added after the doubling, so it is not doubled until the next turn
            // end.
            BattleSystem.instance.GetBattleValue<CounterDices>().dices.Add(new S_Kail_Extended.Dice() { min = 3, max = 6,kind = "CounterDice" }); 

            BattleSystem.instance.GetBattleValue<CounterDices>().CounterDiceShow();
        }

    }
    /// <summary>
    /// Lowers debuff resistance by 10 and puts a temporary S_Kail_9 copy in the ally hand. That
    /// copy costs 2 less AP and has isExcept set. While a living ally holds this buff, the
    /// B_Kail_9_T stack cap is 5.
    /// </summary>
    class B_Kail_EC_3 : Buff
    {
        public override void Init()
        {
            base.Init();
            PlusStat.RES_DEBUFF = -10f;
            try
            {
                Skill ApUp = Skill.TempSkill("S_Kail_9", BChar, BChar.MyTeam);
                ApUp.isExcept = true;
                ApUp.AP = ApUp.AP - 2;
                BattleSystem.instance.AllyTeam.Add(ApUp, true);
            }catch
            {
                print("error in EC3");
            }
        }
    }

    class B_Kail_EC_17 : Buff, IP_PlayerTurn
    {
        public override void Init()
        {
            base.Init();
            // HEALTaken alternates with turn parity: 30 on even turns and -10 (30 - 40) on odd
            // turns. Turn repeats this so the value flips each player turn.
            int extra = BattleSystem.instance.TurnNum % 2;
            PlusStat.HEALTaken = 30 - (extra * 40);
        }

        public void Turn()
        {
            int extra = BattleSystem.instance.TurnNum % 2;
            PlusStat.HEALTaken = 30 - (extra * 40);
        }
    }

    class B_Kail_EC_7_Ex : Buff, IP_DealDamage
    {
        public override void Init()
        {
            base.Init();
            PlusPerStat.Damage = 13;
            PlusStat.cri = 13;
            PlusStat.PlusCriDmg = 13;
        }
        /// <summary>
        /// Each non-DOT damage this holder deals adds an extra 13% hit on the same target.
        /// Convert.ToInt32 rounds half to even, so 100 damage adds 13 and 50 damage adds 6 (6.5
        /// rounds down to 6).
        /// </summary>
        public void DealDamage(BattleChar battleChar, int dmg, bool cri, bool dot)
        {
            if (!dot)
            {
                battleChar.Damage(BChar, Convert.ToInt32(dmg * 0.13), cri, true, false, 0, false, false, false);
            }
        }
    }
    class B_Kail_EC_SP4_Ex : Buff
    {
        public override void Init()
        {
            base.Init();
            PlusStat.def = -75;
          
        }
    }
    /// <summary>
    /// Spreads B_Kail_EC_SP4_Ex to every living ally and enemy when first awakened and at each
    /// player turn, and also to each enemy as it awakens. DummyChar is the source and 500 is the
    /// fourth argument each time.
    /// </summary>
    class B_Kail_EC_SP4 : Buff, IP_EnemyAwake, IP_PlayerTurn
    {
        
        public override void Init()
        {
            base.Init();
        }
        public override void BuffOneAwake()
        {
            base.BuffOneAwake();
            // An exception stops the rest of the pass without reporting it, so characters later in
            // the lists may not receive the debuff.
            try
            {
                foreach (BattleChar i in BattleSystem.instance.AllyTeam.AliveChars)
                {
                    i.BuffAdd("B_Kail_EC_SP4_Ex", BattleSystem.instance.DummyChar, false, 500, false, -1, false);
                }
                foreach (BattleChar i in BattleSystem.instance.EnemyTeam.AliveChars)
                {
                    i.BuffAdd("B_Kail_EC_SP4_Ex", BattleSystem.instance.DummyChar, false, 500, false, -1, false);
                }
            }
            catch
            {
            }
        }
        public void Turn()
        {
            try
            {
                foreach (BattleChar i in BattleSystem.instance.AllyTeam.AliveChars)
                {
                    i.BuffAdd("B_Kail_EC_SP4_Ex", BattleSystem.instance.DummyChar, false, 500, false, -1, false);
                }
                foreach (BattleChar i in BattleSystem.instance.EnemyTeam.AliveChars)
                {
                    i.BuffAdd("B_Kail_EC_SP4_Ex", BattleSystem.instance.DummyChar, false, 500, false, -1, false);
                }
            }
            catch
            {
            }
        }
        public void EnemyAwake(BattleChar Enemy)
        {
            Enemy.BuffAdd("B_Kail_EC_SP4_Ex", BattleSystem.instance.DummyChar, false, 500, false, -1, false);
        }
    }
    class B_Kail_R10_T : Common_Buff_Rest
    {
        /// <summary>
        /// Enemies lose this buff at their first TurnUpdate. Allies first set the inherited flag
        /// and lose the buff on the following TurnUpdate.
        /// </summary>
        public override void TurnUpdate()
        {
            if (!BChar.Info.Ally)
            {
                DestroyAndRemoveStun();
            }
            else
            {
                if (!flag)
                {
                    flag = true;
                }
                else
                    DestroyAndRemoveStun();
            }
        }
        public void DestroyAndRemoveStun()
        {
            // The buff destroys itself first and then gives the holder Buff_B_RemoveStun.
            SelfDestroy();
            BChar.BuffAdd(GameDataEditor.GDEItemKeys.Buff_B_RemoveStun, BChar, false, 0, false, -1, false);
        }
    }
    /// <summary>
    /// Merges the skills in PickedSkills into one combined skill and keeps copies of it in the
    /// discard pile and deck rebuilt from the current list. It also raises crit and lowers crit
    /// damage taken.
    /// </summary>
    class B_Kail_R12 : Buff, IP_UsedDeckToDeck, IP_Draw, IP_Discard, IP_SkillUse_User_After, IP_SkillUse_User
    {
        /// <summary>
        /// The skill most recently built by the skill getter. AddSkill writes into it, so AddSkill
        /// works only while a build is in progress.
        /// </summary>
        public Skill OutPutSkill;
        public List<Skill> PickedSkills = new List<Skill>();
        public Skill skillNo;
        /// <summary>
        /// Each read builds a new combined skill from PickedSkills. Totals are halved, then DMG_Per
        /// gets +10 and HIT gets +20. The final cost is the summed AP minus 1. PickedSkills must hold
        /// at least one skill, because its first entry supplies the particle.
        /// </summary>
        public Skill skill
        {
            get
            {
                OutPutSkill = Skill.TempSkill("S_Kail_R12_Final", BChar, BChar.MyTeam);
                OutPutSkill.MySkill.Description = "";
                OutPutSkill.AP = 0;
                foreach (Skill i in PickedSkills)
                {
                    AddSkill(i);
                }
                // For example, a summed DMG_Per of 150 becomes 75 + 10 = 85, and a summed HIT of
                // 90 becomes 45 + 20 = 65. The other fields are halved with integer division.
                OutPutSkill.MySkill.Effect_Target.DMG_Per = Convert.ToInt32(OutPutSkill.MySkill.Effect_Target.DMG_Per * 0.5) + 10;
                OutPutSkill.MySkill.Effect_Target.DMG_Base /= 2;
                OutPutSkill.MySkill.Effect_Target.HEAL_Per /= 2;
                OutPutSkill.MySkill.Effect_Target.HEAL_Base /= 2;
                OutPutSkill.MySkill.Effect_Target.CRI /= 2;
                OutPutSkill.MySkill.Effect_Target.HIT = Convert.ToInt32(OutPutSkill.MySkill.Effect_Target.HIT *0.5) + 20;
                OutPutSkill.MySkill.Particle_Path =PickedSkills[0].MySkill.Particle_Path;
                // Cost is the picked skills' summed AP minus 1. For example, costs of 2 and 1 give
                // 2.
                OutPutSkill.AP -= 1;
                OutPutSkill.MySkill.Description += I2.Loc.LocalizationManager.GetTranslation("System/StatDesc/S_Kail_R12", true, 0, true, false);
                
                return OutPutSkill;
            }
        }
        public override void Init()
        {
            base.Init();

            PlusStat.CRIGetDMG = -25;
            PlusStat.cri = 15;
            if (PlayData.TSavedata.bMist != null)
            {
                // With a bMist entry in the save data, crit becomes 15 plus 3 per level. For
                // example, level 2 gives 21.
                PlusStat.cri = 15 + (3 * PlayData.TSavedata.bMist.Level);
            }
        }
        /// <summary>
        /// Skill use, discard and the skill-use hook all rebuild the combined skill in the discard
        /// pile.
        /// </summary>
        public void SkillUseAfter(Skill SkillD)
        {
            UsedDeckChange();
        }
        public void Discard(bool Click, Skill skill, bool HandFullWaste)
        {
            UsedDeckChange();
        }
        public void SkillUse(Skill SkillD, List<BattleChar> Targets)
        {
            UsedDeckChange();
        }
        public IEnumerator UsedDeckToDeck()
        {
            // Walks the deck from the end and replaces the first combined skill owned by this
            // holder with a fresh build. Each read of this.skill builds a separate object.
            for (int i = BattleSystem.instance.AllyTeam.Skills_Deck.Count-1; i >=0; i--)
            {
                if(BattleSystem.instance.AllyTeam.Skills_Deck[i].MySkill.KeyID == "S_Kail_R12_Final" && BattleSystem.instance.AllyTeam.Skills_Deck[i].Master == BChar && BattleSystem.instance.AllyTeam.Skills_Deck[i]!= this.skill)
                {
                    print("洗牌");
                    BattleSystem.instance.AllyTeam.Skills_Deck.RemoveAt(i);
                    BattleSystem.instance.AllyTeam.Skills_Deck.Add(this.skill);
                    break;
                }
            }

            yield return null;
        }
        /// <summary>
        /// Replaces the newest combined skill in the discard pile with a fresh build so its stats
        /// match the current PickedSkills.
        /// </summary>
        public void UsedDeckChange()
        {
            // Matches a combined skill by KeyID alone, whoever owns it, and replaces only the last
            // one found.
            for (int i = BattleSystem.instance.AllyTeam.Skills_UsedDeck.Count-1; i >=0; i--)
            {
                if (BattleSystem.instance.AllyTeam.Skills_UsedDeck[i].MySkill.KeyID == "S_Kail_R12_Final")
                {
                    BattleSystem.instance.AllyTeam.Skills_UsedDeck.RemoveAt(i);
                    BattleSystem.instance.AllyTeam.Skills_UsedDeck.Add(this.skill);
                    return;
                }
            }
        }
        public IEnumerator Draw(Skill Drawskill, bool NotDraw)
        {

            // When this holder draws its combined skill, each extended of every picked skill is
            // added unless the drawn skill already holds that same instance.
            if (!NotDraw && Drawskill.MySkill.KeyID == "S_Kail_R12_Final" && Drawskill.Master == BChar)
            {
                foreach (Skill i in PickedSkills)
                {
                    if (i.AllExtendeds.Count != 0)
                    {
                        foreach (Skill_Extended k in i.AllExtendeds)
                        {
                            if (!Drawskill.AllExtendeds.Contains(k))
                            {
                                Drawskill.ExtendedAdd_Battle(k);
                            }
                        }
                    }
                }

            }
            yield return null;
        }
        /// <summary>
        /// Folds one picked skill into OutPutSkill. It sums the target stats and AP, appends the
        /// target and self buff lists, copies the extendeds, turns on Fatal, Track and IgnoreTaunt
        /// if set, adds 20 DMG_Per for NotCount skills, and appends the description on a new line.
        /// </summary>
        public void AddSkill(Skill skillAdd)
        {
            // A skill with no Effect_Target adds no target stats or target buffs, but its other
            // parts are still merged.
            if (skillAdd.MySkill.Effect_Target != null)
            {
               
                try
                {
                    OutPutSkill.MySkill.Effect_Target.DMG_Per += skillAdd.MySkill.Effect_Target.DMG_Per;
                    OutPutSkill.MySkill.Effect_Target.DMG_Base += skillAdd.MySkill.Effect_Target.DMG_Base;
                    OutPutSkill.MySkill.Effect_Target.HEAL_Per += skillAdd.MySkill.Effect_Target.HEAL_Per;
                    OutPutSkill.MySkill.Effect_Target.HEAL_Base += skillAdd.MySkill.Effect_Target.HEAL_Base;
                    OutPutSkill.MySkill.Effect_Target.CRI += skillAdd.MySkill.Effect_Target.CRI;
                    OutPutSkill.MySkill.Effect_Target.HIT +=skillAdd.MySkill.Effect_Target.HIT;
                }
                catch
                {
                    print("赋值错误");
                }
                if (skillAdd.MySkill.Effect_Target.Buffs != null)
                {
                    OutPutSkill.MySkill.Effect_Target.Buffs.AddRange(skillAdd.MySkill.Effect_Target.Buffs);
                }

            }
            if (skillAdd.MySkill.Effect_Self.Buffs != null)
            {
                OutPutSkill.MySkill.Effect_Self.Buffs.AddRange(skillAdd.MySkill.Effect_Self.Buffs);
            }

            if (skillAdd.AP != 0)
            {
                OutPutSkill.AP += skillAdd.AP;
            }
            if (skillAdd.AllExtendeds.Count != 0)
            {
                foreach (Skill_Extended extended in skillAdd.AllExtendeds)
                {
                    OutPutSkill.ExtendedAdd_Battle(extended);
                }
            }

            if (skillAdd.Fatal)
            {
                OutPutSkill.Fatal = true;
            }
            if (skillAdd.Track)
            {
                OutPutSkill.Track = true;
            }
            if (skillAdd.IgnoreTaunt)
            {
                OutPutSkill.IgnoreTaunt = true;
            }
            if (skillAdd.NotCount)
            {
                OutPutSkill.MySkill.Effect_Target.DMG_Per += 20;
            }
            if (skillAdd.MySkill.Description != null)
            {
                OutPutSkill.MySkill.Description += "\n" + skillAdd.MySkill.Description;
                
            }
            if (skillAdd.Counting != 0)
            {
                OutPutSkill.Counting += skillAdd.MySkill.Counting;
            }
        }
    }
}
