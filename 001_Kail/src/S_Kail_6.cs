/*
 * Gives the skill one counter die whose range follows Kail's attack: 40% to 110%, rounded to whole
 * numbers. The die is rebuilt before each use and whenever the description is built, so a change
 * in attack shows at once. For attack 20 the die is 8~22.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class S_Kail_6 : S_Kail_Extended
	{
		public override void SkillUseSingle(Skill SkillD, List<BattleChar> Targets)
		{
			this.dices[0] = new S_Kail_Extended.Dice
			{
				min = Convert.ToInt32(this.BChar.GetStat.atk * 0.4),
				max = Convert.ToInt32(this.BChar.GetStat.atk * 1.1),
				kind = "CounterDice"
			};
			base.SkillUseSingle(SkillD, Targets);
		}

		public override void Init()
		{
			base.Init();
			this.dices.Add(new S_Kail_Extended.Dice
			{
				min = Convert.ToInt32(this.BChar.GetStat.atk * 0.4),
				max = Convert.ToInt32(this.BChar.GetStat.atk * 1.1),
				kind = "CounterDice"
			});
		}

		public override string DescExtended(string desc)
		{
			if (this.dices.Count > 0)
			{
				this.dices[0] = new S_Kail_Extended.Dice
				{
					min = Convert.ToInt32(this.BChar.GetStat.atk * 0.4),
					max = Convert.ToInt32(this.BChar.GetStat.atk * 1.1),
					kind = "CounterDice"
				};
			}
			return base.DescExtended(desc);
		}
	}
}
