/*
 * Holds the shared pool of counter dice and turns one die into a free extra attack on an enemy.
 * CounterDice picks the first or last die, rolls its damage and builds a temporary skill. It
 * queues PlusHit_T to fire that skill after a short delay, removes the die, then raises
 * counterEffect for subscribed buffs. CounterDiceShow rewrites the B_Kail_CounterDices description
 * from the pool and re-adds that buff to its holders when the text changed. Buffs elsewhere add
 * dice to the list and subscribe to counterEffect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameDataEditor;
using UnityEngine;

namespace Kail
{
    class CounterDices
    {
        public List<S_Kail_Extended.Dice> dices = new List<S_Kail_Extended.Dice>();
        public event CounterEffect counterEffect = null;
        public delegate void CounterEffect(BattleChar User, BattleChar target, bool Top);
        public bool EC1 = false;
        public bool EC2 = false;
        public bool EC3 = false;
        public bool test = false;
        /// <summary>
        /// Does nothing when the pool is empty or no enemy is alive. A target that is dead or not
        /// on the enemy team is swapped for a random living enemy.
        /// </summary>
        public void CounterDice(BattleChar User , BattleChar target, bool Top)
        {
            if (dices.Count == 0 || BattleSystem.instance.EnemyTeam.AliveChars.Count == 0)
            {
            }
            else
            {
                if (target.IsDead || target.MyTeam != BattleSystem.instance.EnemyTeam)
                {
                    target = BattleSystem.instance.EnemyTeam.AliveChars.Random();
                }
                int index;
                // Top takes the die at the front of the list, otherwise the one at the end.
                if (Top)
                {
                    index = 0;
                }
                else
                {
                    index = dices.Count - 1;
                }
                int stackcount;
                if (User.BuffReturn("B_Kail_P") != null)
                { 
                    stackcount = User.BuffReturn("B_Kail_P").StackNum; 
                }
                else
                    stackcount = 0;
                var die = dices[index];
                // Next excludes its upper bound, hence max+1. A 2-6 die rolling 4, for a level 5
                // user with 7 B_Kail_P stacks, deals 4 + 2 + (5 - 3) = 8. At level 1 the level
                // term is -2.
                var damage = S_Kail_Extended.rnd.Next(die.min, die.max+1) + (stackcount - stackcount%3)/3 + User.Info.LV-3;
                Skill skill = Skill.TempSkill("S_Kail_dice_Sin", User, User.MyTeam);
                if (User.BuffFind("B_Kail_7_S"))
                {
                    skill = Skill.TempSkill("S_Kail_dice_Aoe", User, User.MyTeam);
                }
                // Only the particle path changes; one of four borrowed visuals is picked at
                // random.
                switch (S_Kail_Extended.rnd.Next(0, 4))
                {
                    case 0:
                        skill.MySkill.Particle_Path = Skill.TempSkill(GDEItemKeys.Skill_S_S4_King_P2_1).MySkill.Particle_Path;
                        break;
                    case 1:
                        skill.MySkill.Particle_Path = Skill.TempSkill(GDEItemKeys.Skill_S_DefultSkill_0).MySkill.Particle_Path;
                        break;
                    case 2:
                        skill.MySkill.Particle_Path = Skill.TempSkill(GDEItemKeys.Skill_S_Lian_7).MySkill.Particle_Path;
                        break;
                    case 3:
                        skill.MySkill.Particle_Path = Skill.TempSkill(GDEItemKeys.Skill_S_Lian_6).MySkill.Particle_Path;
                        break;

                }
                // With B_Kail_7_S and more than one living enemy, damage is scaled to 65%.
                if (User.BuffFind("B_Kail_7_S"))
                {
                    if (BattleSystem.instance.EnemyTeam.AliveChars.Count != 1)
                    {
                        // For example, 9 becomes Convert.ToInt32(5.85) = 6.
                        damage = Convert.ToInt32(damage * 0.65);
                    }
                }
                Skill_Extended extend = new Skill_Extended();
                extend.SkillBasePlus.Target_BaseDMG = damage;

                skill.isExcept = true;
                skill.FreeUse = true;
                skill.PlusHit = true;

                skill.ExtendedAdd(extend);
                if (User.BuffFind("B_Kail_R10_S"))
                {
                    // The 30% heal reads TargetDamage after the extension carrying the rolled
                    // damage is attached.
                    User.Heal(User, skill.TargetDamage * 0.30f, false, false, new BattleChar.ChineHeal());
                }
               
                List<BattleChar> list = new List<BattleChar>();
                list.Add(target);
                BattleSystem.DelayInput(this.PlusHit_T(skill, list));
                // The die is removed at once, before the queued hit fires.
                dices.RemoveAt(index);

                try
                {
                    // With no subscribers the event is null, so GetInvocationList throws and the
                    // catch below absorbs it. The die stays spent either way.
                    if (counterEffect.GetInvocationList().Length != 0)
                    {
                        counterEffect.Invoke(User, target, Top);
                    }
                }
                catch
                {
                    MonoBehaviour.print("反击骰子使用事件");
                }
            }

        }
        /// <summary>
        /// Any exception while building the text or re-adding the buff is swallowed.
        /// </summary>
        public void CounterDiceShow()
        {
            try
            {
            GDEBuffData gdebuffData = new GDEBuffData("B_Kail_CounterDices");
                string text = "";
                foreach (BattleChar ally in BattleSystem.instance.AllyTeam.AliveChars)
                {
                    if (ally.BuffFind("B_Kail_CounterDices", false))
                    {
                        // Each holder's text starts afresh, with that holder's bonus.
                        text = I2.Loc.LocalizationManager.GetTranslation("Buff/B_Kail_CounterDices_Description", true, 0, true, false, null, null);
                        // No B_Kail_P yet (turn 1, or a wearer of Equip_Kail_3) counts as 0 stacks.
                        int stacks = ally.BuffReturn("B_Kail_P")?.StackNum ?? 0;

                        foreach (S_Kail_Extended.Dice dice in dices)
                        {
                            // Each die adds a line such as 2~6(+2), where the bonus is the same
                            // stack-and-level term CounterDice adds. For example, 7 stacks at
                            // level 3 give +2.
                            text = text + "\n" + I2.Loc.LocalizationManager.GetTranslation("System/SkillSelect/S_Kail_Dice", true, 0, true, false, null, null)
                                + dice.min + "~" + dice.max + "(+" + ((stacks - stacks % 3)/3 +ally.Info.LV-3).ToString() + ")";
                        }
                        if (text != gdebuffData.Description)
                        {
                            gdebuffData.Description = text;
                            // Every copy is removed and a single fresh copy is added after the
                            // description is updated.
                            while (ally.BuffFind("B_Kail_CounterDices"))
                            {
                                ally.BuffRemove("B_Kail_CounterDices", true);
                            }
                            ally.BuffAdd("B_Kail_CounterDices", ally, false, 0, false, -1, false);
                        }
                    }

                }
            }
            catch { }
        }
        /// <summary>
        /// Waits 0.1 s, then fires the skill at the intended target if it is still a living enemy.
        /// Otherwise it fires at a random living enemy, since the target may die during the delay.
        /// </summary>
        public IEnumerator PlusHit_T(Skill AttackSkill, List<BattleChar> Targets)
        {
            yield return new WaitForSeconds(0.1f);
            if (!Targets[0].IsDead && Targets[0].MyTeam == BattleSystem.instance.EnemyTeam)
            {
                AttackSkill.Master.ParticleOut(AttackSkill, Targets[0]);
            }
            else
            {
                AttackSkill.Master.ParticleOut(AttackSkill, BattleSystem.instance.EnemyTeam.AliveChars.Random());
            }
        }

    }
}
