/*
 * On use, draws a card when the first target carries any debuff. It adds three dice (3~8, 3~7,
 * 3~7) to the shared pool through the base class, then rolls one counter die against that target
 * shortly after.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class S_Kail_2 : S_Kail_Extended
	{
		public override void SkillUseSingle(Skill SkillD, List<BattleChar> Targets)
		{
			if (Targets[0].GetBuffs(BattleChar.GETBUFFTYPE.DEBUFF, false, false).Count != 0)
			{
				BattleSystem.instance.AllyTeam.Draw();
			}
			// StartCoroutine runs PlusAttack only up to its first wait, so base.SkillUseSingle
			// adds this skill's dice before the pool is checked 0.1 seconds later.
			BattleSystem.instance.StartCoroutine(this.PlusAttack(Targets));
			base.SkillUseSingle(SkillD, Targets);
		}

		public IEnumerator PlusAttack(List<BattleChar> Targets)
		{
			yield return new WaitForSeconds(0.1f);
			if (BattleSystem.instance.GetBattleValue<CounterDices>() != null)
			{
				if (BattleSystem.instance.GetBattleValue<CounterDices>().dices.Count != 0)
				{
					this.CounterDice(Targets[0], false);
				}
			}
			yield break;
		}

		public override void Init()
		{
			base.Init();
			this.dices.Add(new S_Kail_Extended.Dice
			{
				min = 3,
				max = 8,
				kind = "CounterDice"
			});
			this.dices.Add(new S_Kail_Extended.Dice
			{
				min = 3,
				max = 7,
				kind = "CounterDice"
			});
			this.dices.Add(new S_Kail_Extended.Dice
			{
				min = 3,
				max = 7,
				kind = "CounterDice"
			});
		}
	}
}
