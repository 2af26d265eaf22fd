/*
 * Adds a 4~8 counter die. When used from hand, it deletes after a delay the last skill in the
 * team's hand other than this one. With no other skill there, nothing is deleted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class S_Kail_7 : S_Kail_Extended
	{
		public override void Init()
		{
			base.Init();
			this.dices.Add(new S_Kail_Extended.Dice
			{
				min = 4,
				max = 8,
				kind = "CounterDice"
			});
		}

		public override void SkillUseHand(BattleChar Target)
		{
			base.SkillUseHand(Target);
			List<Skill> list = new List<Skill>();
			list.AddRange(this.MySkill.Master.MyTeam.Skills);
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] == this.MySkill)
				{
					list.RemoveAt(i);
					break;
				}
			}
			if (list.Count >= 1)
			{
				BattleSystem.DelayInput(this.Waste(list[list.Count - 1]));
			}
		}

		public IEnumerator Waste(Skill SelectSkill)
		{
			SelectSkill.Delete(false);
			yield return null;
		}
	}
}
