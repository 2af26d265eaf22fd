/*
 * When this card is discarded it is used up through UseWaste and puts B_Kail_8 on every living
 * enemy and ally. It then deals 80% of Kail's attack to Kail.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class S_Kail_8_Plus : S_Kail_Extended
	{
		public override void DiscardSingle(bool Click)
		{
			base.DiscardSingle(Click);
			base.UseWaste();
			foreach (BattleChar battleChar in BattleSystem.instance.EnemyTeam.AliveChars)
			{
				battleChar.BuffAdd("B_Kail_8", this.BChar, false, 200, false, -1, false);
			}
			foreach (BattleChar battleChar2 in BattleSystem.instance.AllyTeam.AliveChars)
			{
				battleChar2.BuffAdd("B_Kail_8", this.BChar, false, 200, false, -1, false);
			}
			this.BChar.Damage(this.BChar, Convert.ToInt32(this.BChar.GetStat.atk * 0.8), false, true, false, 0, false, false, false);
		}
	}
}
