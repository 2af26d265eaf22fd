/*
 * Two pieces of equipment. Equip_Kail_3 creates the shared CounterDices value at battle start if
 * it is missing, gives its holder B_Kail_CounterDices (whose battle-end hook clears that value),
 * adds a 4–8 counter die on odd turns, and rolls counter dice when hit by a damaging skill.
 * Equip_Kail_Bird scales its holder's damage to 70%, and after each non-DOT hit applies the same
 * amount again to the target, with the target as the source.
 */
using System;
using UnityEngine;

namespace Kail
{
	public class Equip_Kail_3 : EquipBase, IP_PlayerTurn, IP_BattleStart_Ones, IP_Hit
	{
        public override void Init()
        {
            PlusStat.def = 15f;
            PlusStat.HIT_CC = 20f;
            PlusStat.hit = 15f;
            base.Init();
        }

        public void Turn()
        {
            if(BattleSystem.instance.GetBattleValue<CounterDices>() != null)
            {
                // Only odd turns add a die, but the display refreshes every turn.
                if (BattleSystem.instance.TurnNum%2 != 0) BattleSystem.instance.GetBattleValue<CounterDices>().dices.Add(new S_Kail_Extended.Dice() { min = 4, max = 8, kind = "CounterDice" });
                CounterDiceShow();
            }

        } 
        public void BattleStart(BattleSystem Ins)
        {
            if (BattleSystem.instance.GetBattleValue<CounterDices>() == null)
            {
                BattleSystem.instance.BattleValues.Add(new CounterDices());
            }
            BChar.BuffAdd("B_Kail_CounterDices", BChar, false, 0, false, -1, false);
        }
        public void Hit(SkillParticle sp, int dmg, bool cri)
        {
            if (BattleSystem.instance.GetBattleValue<CounterDices>() != null && sp.SkillData.IsDamage)
            {
                BattleSystem.instance.GetBattleValue<CounterDices>().CounterDice(BChar, sp.UseStatus, true);
                // The second roll happens only if two or more dice remain after the first.
                if (BattleSystem.instance.GetBattleValue<CounterDices>().dices.Count >= 2)
                {
                    BattleSystem.instance.GetBattleValue<CounterDices>().CounterDice(BChar, sp.UseStatus, true);
                }
                CounterDiceShow();

            }
        }
        public void CounterDiceShow()
        {
            BattleSystem.instance.GetBattleValue<CounterDices>().CounterDiceShow();
        }
        /// <summary>
        /// Fills the &amp;a placeholder with extra text only when a character keyed "Kail" holds
        /// the item. Otherwise the placeholder is removed.
        /// </summary>
        public override string DescExtended(string desc)
        {
            if (MyChar != null)
            {
                if(MyChar.KeyData == "Kail")
                {
                    return base.DescExtended(desc).Replace("&a", I2.Loc.LocalizationManager.GetTranslation("System/Item/Equip_Kail_3", true, 0, true, false));
                }
            }
            return base.DescExtended(desc).Replace("&a", "");
        }
    }
	public class Equip_Kail_Bird : EquipBase, IP_DamageChange, IP_DealDamage
    {
        public override void Init()
        {
            base.Init();
            PlusStat.atk = 2f;
        }
        public int DamageChange(Skill SkillD, BattleChar Target, int Damage, ref bool Cri, bool View)
        {
            return System.Convert.ToInt32(Misc.PerToNum(Damage, 70f));
        }
        public void DealDamage(BattleChar battleChar, int dmg, bool cri, bool dot)
        {
            if (!dot)
            {
                battleChar.Damage(battleChar, dmg, false, true, false, 0, false, false, false);
            }
        }
    }
}
