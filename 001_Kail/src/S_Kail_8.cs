/*
 * Hits every living enemy for 90% of Kail's attack and every living ally-team member for 45%. It
 * puts B_Kail_8 on all of them and heals Kail from the summed amounts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class S_Kail_8 : S_Kail_Extended
	{
		public override void Init()
		{
			base.Init();
			base.SkillBuffAdd("B_Kail_8", false, 0);
		}

		public override string DescExtended(string desc)
		{
			string text = base.DescExtended(desc);
			text = text.Replace("&a", BattleChar.CalculationResult(this.BChar.GetStat.atk, 45, 0).ToString());
			text = text.Replace("&c", BattleChar.CalculationResult(this.BChar.GetStat.atk, 80, 0).ToString());
			return text.Replace("&b", (BattleChar.CalculationResult(this.BChar.GetStat.reg, 500, 0) + 8).ToString());
		}

		public override void SkillUseSingle(Skill SkillD, List<BattleChar> Targets)
		{
			base.SkillUseSingle(SkillD, Targets);
			float total = 0f;
			foreach (BattleChar battleChar in BattleSystem.instance.EnemyTeam.AliveChars)
			{
				battleChar.Damage(this.BChar, Convert.ToInt32(this.BChar.GetStat.atk * 0.9), false, true, false, 0, false, false, false);
				battleChar.BuffAdd("B_Kail_8", this.BChar, false, 200, false, -1, false);
				total += Convert.ToInt32(this.BChar.GetStat.atk * 0.9);
			}
			foreach (BattleChar battleChar2 in BattleSystem.instance.AllyTeam.AliveChars)
			{
				battleChar2.Damage(this.BChar, Convert.ToInt32(this.BChar.GetStat.atk * 0.45), false, true, false, 0, false, false, false);
				battleChar2.BuffAdd("B_Kail_8", this.BChar, false, 200, false, -1, false);
				total += Convert.ToInt32(this.BChar.GetStat.atk * 0.45);
			}
			// total adds the rounded amounts passed to Damage, not what was actually dealt.
			// Example: attack 20, one enemy and two allies gives 18 + 9 + 9 = 36, and with reg 2
			// the heal is 36 × 18 × 0.01 = 6.48.
			this.BChar.Heal(this.BChar, total * (this.BChar.GetStat.reg * 5f + 8f) * 0.01f, false, false, null);
		}
	}
}
