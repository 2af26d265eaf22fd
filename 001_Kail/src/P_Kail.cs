/*
 * Drives Kail's passive across a battle. It makes sure one shared CounterDices object sits in
 * BattleSystem.instance.BattleValues, and it counts skill uses as stacks of the B_Kail_P buff. At
 * turn start those stacks unlock up to three one-time tier casts. Damaging hits Kail takes roll
 * counter dice from the shared pool, and each step that changes the pool refreshes its display.
 * BattleStart creates the pool and adds the B_Kail_CounterDices buff, and Turn also creates the
 * pool if it is missing.
 */
using GameDataEditor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
    public class P_Kail : Passive_Char, IP_SkillUse_User_After, IP_PlayerTurn, IP_Hit, IP_BattleStart_Ones
    {
        public override void Init()
        {
            OnePassive = true;
            base.Init();
        }
        /// <summary>
        /// Each skill Kail uses that is not a PlusHit follow-up adds one B_Kail_P stack. The check
        /// is for exactly 13, so at 13 stacks this method adds no more. The dice display refreshes
        /// only when the pool exists and holds at least one die.
        /// </summary>
        public void SkillUseAfter(Skill SkillD)
        {
            if (!SkillD.PlusHit && this.PassiveStacks != 13)
            {
                this.BChar.BuffAdd("B_Kail_P", this.BChar, false, 0, false, -1, false);
            }
            if (BattleSystem.instance.GetBattleValue<CounterDices>() != null && this.GetBattleValue<CounterDices>().dices.Count > 0)
            {
                this.CounterDiceShow();
            }
        }

        /// <summary>
        /// Current B_Kail_P stack count, or 0 when Kail has no such buff.
        /// </summary>
        internal int PassiveStacks
        {
            get
            {
                int result;
                if (this.BChar.BuffReturn("B_Kail_P", false) == null)
                {
                    result = 0;
                }
                else
                {
                    result = this.BChar.BuffReturn("B_Kail_P", false).StackNum;
                }   return result;
            }
        }



        /// <summary>
        /// The else chain lets at most one tier fire per turn. EC1 needs 4 stacks and EC2 needs 8.
        /// EC3 needs 13 stacks and level 4 or more. The pool's test flag skips every threshold.
        /// Each flag is set once its tier is cast, so a tier fires once per pool. For example, with
        /// 9 stacks and no flags set, this turn casts S_Kail_P1 and the next turn casts S_Kail_P2.
        /// </summary>
        public void Turn()
        {
            if (BattleSystem.instance.GetBattleValue<CounterDices>() == null)
            {
                BattleSystem.instance.BattleValues.Add(new CounterDices());
            }
            if (!this.GetBattleValue<CounterDices>().EC1 && (this.GetBattleValue<CounterDices>().test || this.PassiveStacks >= 4))
            {
                Skill skill = Skill.TempSkill("S_Kail_P1", this.BChar, this.BChar.MyTeam);
                skill.PlusHit = true;
                this.BChar.ParticleOut(skill, this.BChar);
                this.GetBattleValue<CounterDices>().EC1 = true;
            }
            else if (!this.GetBattleValue<CounterDices>().EC2 && (this.GetBattleValue<CounterDices>().test || this.PassiveStacks >= 8))
            {
                Skill skill2 = Skill.TempSkill("S_Kail_P2", this.BChar, this.BChar.MyTeam);
                skill2.PlusHit = true;
                this.BChar.ParticleOut(skill2, this.BChar);
                this.GetBattleValue<CounterDices>().EC2 = true;
            }
            else
            {
                if (!this.GetBattleValue<CounterDices>().EC3 && (this.GetBattleValue<CounterDices>().test || this.PassiveStacks >= 13) && (this.GetBattleValue<CounterDices>().test || this.BChar.Info.LV >= 4))
                {
                    Skill skill3 = Skill.TempSkill("S_Kail_P3", this.BChar, this.BChar.MyTeam);
                    skill3.PlusHit = true;
                    this.BChar.ParticleOut(skill3, this.BChar);
                    this.GetBattleValue<CounterDices>().EC3 = true;
                }
            }
            if (BattleSystem.instance.GetBattleValue<CounterDices>() != null)
            {
                // On odd turns (1, 3, 5, ...) a 4~8 counter die joins the pool; even turns add
                // none.
                if (BattleSystem.instance.TurnNum % 2 != 0)
				{ 
                    this.GetBattleValue<CounterDices>().dices.Add(new S_Kail_Extended.Dice
                    {
                        min = 4,
                        max = 8,
                        kind = "CounterDice"
                    });
                }
                this.CounterDiceShow();
            }
        }
        public void BattleStart(BattleSystem Ins)
        {
            if (BattleSystem.instance.GetBattleValue<CounterDices>() == null)
            {
                BattleSystem.instance.BattleValues.Add(new CounterDices());
            }
            this.BChar.BuffAdd("B_Kail_CounterDices", this.BChar, false, 0, false, -1, false);
        }

        /// <summary>
        /// Only damaging skills trigger counters. The first roll always happens. A second roll
        /// happens when the pool count, read after the first roll, is 2 or more. A third happens
        /// when Kail has the B_Kail_EC_23 buff.
        /// </summary>
        public void Hit(SkillParticle sp, int dmg, bool cri)
        {
            if (BattleSystem.instance.GetBattleValue<CounterDices>() != null && sp.SkillData.IsDamage)
            {
                BattleSystem.instance.GetBattleValue<CounterDices>().CounterDice(this.BChar, sp.UseStatus, true);
                if (this.GetBattleValue<CounterDices>().dices.Count >= 2)
                {
                    BattleSystem.instance.GetBattleValue<CounterDices>().CounterDice(this.BChar, sp.UseStatus, true);
                }
                if (this.BChar.BuffFind("B_Kail_EC_23", false))
                {
                    BattleSystem.instance.GetBattleValue<CounterDices>().CounterDice(this.BChar, sp.UseStatus, true);
                }
                this.CounterDiceShow();
            }
        }

        public void CounterDiceShow()
        {
            BattleSystem.instance.GetBattleValue<CounterDices>().CounterDiceShow();
        }

        /// <summary>
        /// Waits 0.2 seconds, then forces AttackSkill on the first target if it is alive and on the
        /// enemy team, otherwise on a random enemy. Targets must hold at least one entry.
        /// </summary>
        public IEnumerator PlusHit_T(Skill AttackSkill, List<BattleChar> Targets)
        {
            yield return new WaitForSeconds(0.2f);
            if (!Targets[0].IsDead && Targets[0].MyTeam == BattleSystem.instance.EnemyTeam)
            {
                yield return BattleSystem.instance.ForceAction(AttackSkill, Targets[0], false, false, true, null);
            }
            else
            {
                yield return BattleSystem.instance.ForceAction(AttackSkill, GameDataEditor.ListExtensions.Random<BattleEnemy>(BattleSystem.instance.EnemyList), false, false, true, null);
            }
            yield break;
        }

        /// <summary>
        /// The loop keeps going after a match, so this returns the last object of type T in
        /// BattleValues, or null when there is none.
        /// </summary>
        public T GetBattleValue<T>() where T : class
        {
            T result = default(T);
            foreach (object obj in BattleSystem.instance.BattleValues)
            {
                if (obj is T)
                {
                    result = (obj as T);
                }
            }
            return result;
        }
    }
}
