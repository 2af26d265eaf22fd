/*
 * Adds a 2~6 counter die at Init, which the base class pushes into the shared pool on use, and
 * then gives the ally team one extra AP.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class S_Kail_1 : S_Kail_Extended
	{
		public override void SkillUseSingle(Skill SkillD, List<BattleChar> Targets)
		{
			base.SkillUseSingle(SkillD, Targets);
			BattleSystem.instance.AllyTeam.AP++;
		}

		public override void Init()
		{
			base.Init();
			this.dices.Add(new S_Kail_Extended.Dice
			{
				min = 2,
				max = 6,
				kind = "CounterDice"
			});
		}
	}
}
