/*
 * Enforcement is allowed when the main skill has AP 0 and counts, or has AP 1 or more; AP 0 with
 * NotCount is refused. After use it adds a B_Kail_P stack for each non-PlusHit skill, with no
 * 13-stack limit. It also contributes two 5~7 dice.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class SkillEn_Kail_1 : S_Kail_Extended, IP_SkillUse_User_After
	{
		public override bool CanSkillEnforce(Skill MainSkill)
		{
			return !(MainSkill.AP != 0 || MainSkill.NotCount) || MainSkill.AP >= 1;
		}

		public void SkillUseAfter(Skill SkillD)
		{
			if (!SkillD.PlusHit)
			{
				this.BChar.BuffAdd("B_Kail_P", this.BChar, false, 0, false, -1, false);
			}
			if (BattleSystem.instance.GetBattleValue<CounterDices>() != null)
			{
				this.CounterDiceShow();
			}
		}

		public override void Init()
		{
			base.Init();
			this.dices.Add(new S_Kail_Extended.Dice
			{
				min = 5,
				max = 7,
				kind = "CounterDice"
			});
			this.dices.Add(new S_Kail_Extended.Dice
			{
				min = 5,
				max = 7,
				kind = "CounterDice"
			});
		}
	}
}
