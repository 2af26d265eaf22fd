/*
 * Offers ECTier3 plus up to two distinct ECTier4 keys, each added by its own chance. num rises by
 * one for each added key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class S_Kail_P3 : S_Kail_P
	{
		public override void SkillUseAfter(Skill skillD)
		{
			// A copy of ECTier3, so the Add calls below never grow the tier list itself.
			this.list = new List<string>(this.ECTier3);
			bool hasEquip3 = false;
			foreach (ItemBase itemBase in this.BChar.Info.Equip)
			{
				if (itemBase != null)
				{
					if (itemBase.itemkey == "Equip_Kail_3")
					{
						hasEquip3 = true;
					}
				}
			}
			bool allyHasEC18 = false;
			foreach (BattleChar battleChar in BattleSystem.instance.AllyTeam.AliveChars)
			{
				if (battleChar.BuffFind("B_Kail_EC_18", false))
				{
					allyHasEC18 = true;
				}
			}
			// random(0, 100) gives 0~99, so <= 33 is a 34% chance and <= 22 below is 23%.
			// Equip_Kail_3 makes either certain. B_Kail_EC_18 on an ally gives a further roll of
			// 77 or less, a 78% chance.
			if ((this.random(0, 100) <= 33 | hasEquip3) || (allyHasEC18 && this.random(0, 100) <= 77))
			{
				this.list.Add(this.ECTier4[this.random(0, this.ECTier4.Count)]);
				this.num++;
			}
			if ((this.random(0, 100) <= 22 | hasEquip3) || (allyHasEC18 && this.random(0, 100) <= 77))
			{
				string special = this.ECTier4[this.random(0, this.ECTier4.Count)];
				while (list.Contains(special))
				{
					special = this.ECTier4[this.random(0, this.ECTier4.Count)];
				}
				this.list.Add(special);
				this.num++;
			}
			base.SkillUseAfter(skillD);
		}
	}
}
