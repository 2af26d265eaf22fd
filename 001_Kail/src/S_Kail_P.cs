/*
 * Base for the three tier casts. After use it offers a pick of random candidates from the tier's
 * key list and applies the chosen key as a buff. Afterwards it checks whether the next tier can
 * fire. Subclasses set list before calling SkillUseAfter, and num is how many candidates are
 * offered. The buff key is the skill key with S_ replaced by B_, so S_Kail_EC_5 becomes
 * B_Kail_EC_5.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class S_Kail_P : S_Kail_Extended, IP_SkillUse_User_After
	{
		public virtual void SkillUseAfter(Skill skillD)
		{
			// When any living ally has B_Kail_EC_19, num becomes 999 and the clamp below cuts it
			// to the list size, so every candidate is offered.
			bool allyHasEC19 = false;
			foreach (BattleChar battleChar in BattleSystem.instance.AllyTeam.AliveChars)
			{
				if (battleChar.BuffFind("B_Kail_EC_19", false))
				{
					allyHasEC19 = true;
				}
			}
			if (allyHasEC19)
			{
				this.num = 999;
			}
			List<string> keys = new List<string>();
			if (this.num > this.list.Count)
			{
				this.num = this.list.Count;
			}
			keys.AddRange(GameDataEditor.ListExtensions.Random<string>(this.list, this.num));
			List<Skill> choices = new List<Skill>();
			foreach (string key in keys)
			{
				Skill item = Skill.TempSkill(key, this.BChar, this.BChar.MyTeam);
				choices.Add(item);
			}
			BattleSystem.DelayInput(BattleSystem.I_OtherSkillSelect(choices, new SkillButton.SkillClickDel(this.Skillbutton), I2.Loc.LocalizationManager.GetTranslation("System/SkillSelect/S_Kail_P1", true, 0, true, false, null, null), false, false, true, false, false));
			// Queued after the selection so the next tier check follows the pick.
			BattleSystem.DelayInputAfter(this.ContinueFind(this.BChar));
		}

		/// <summary>
		/// Uses the same ladder as P_Kail.Turn. The thresholds are 4, 8 and 13 stacks, and 13 also
		/// needs level 4. At most one tier fires per call, each once per pool. It reads the pool
		/// without a null check, so the pool must exist.
		/// </summary>
		public IEnumerator ContinueFind(BattleChar Target)
		{
			if (!this.GetBattleValue<CounterDices>().EC1 && (this.GetBattleValue<CounterDices>().test || this.PassiveStacks >= 4))
			{
				Skill skill = Skill.TempSkill("S_Kail_P1", this.BChar, this.BChar.MyTeam);
				skill.PlusHit = true;
				this.BChar.ParticleOut(skill, this.BChar);
				this.GetBattleValue<CounterDices>().EC1 = true;
			}
			else
			{
				if (!this.GetBattleValue<CounterDices>().EC2 && (this.GetBattleValue<CounterDices>().test || this.PassiveStacks >= 8))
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
			}
			yield break;
		}

		/// <summary>
		/// A key in ECToAlly opens a second choice with one copy of the skill per living ally, and
		/// the ally picked gets the buff. Any other key buffs the master of the clicked skill.
		/// </summary>
		public void Skillbutton(SkillButton mybutton)
		{
			if (this.ECToAlly.Contains(mybutton.Myskill.MySkill.KeyID))
			{
				List<Skill> list = new List<Skill>();
				foreach (BattleChar battleChar in BattleSystem.instance.AllyTeam.AliveChars)
				{
					Skill item = Skill.TempSkill(mybutton.Myskill.MySkill.KeyID, battleChar, battleChar.MyTeam);
					list.Add(item);
				}
				BattleSystem.DelayInput(BattleSystem.I_OtherSkillSelect(list, new SkillButton.SkillClickDel(this.AllyPicked), I2.Loc.LocalizationManager.GetTranslation("System/SkillSelect/S_Kail_P2", true, 0, true, false, null, null), false, false, true, false, true));
			}
			else
			{
				mybutton.Myskill.Master.BuffAdd(mybutton.Myskill.MySkill.KeyID.Replace("S_", "B_"), this.BChar, false, 0, false, -1, false);
			}
		}

		public void AllyPicked(SkillButton mybutton)
		{
			mybutton.Myskill.Master.BuffAdd(mybutton.Myskill.MySkill.KeyID.Replace("S_", "B_"), this.BChar, false, 0, false, -1, false);
		}

        /// <summary>
        /// Candidates offered per pick; it is clamped to the list size before the random draw.
        /// </summary>
        public int num = 3;

		public List<string> list = new List<string>();

		public List<string> ECTier1 = new List<string>
		{
			"S_Kail_EC_5",
			"S_Kail_EC_8",
			"S_Kail_EC_9",
			"S_Kail_EC_10",
			"S_Kail_EC_14",
			"S_Kail_EC_17",
			"S_Kail_EC_18",
			"S_Kail_EC_19"
		};

		public List<string> ECTier2 = new List<string>
		{
			"S_Kail_EC_2",
			"S_Kail_EC_4",
			"S_Kail_EC_6",
			"S_Kail_EC_11",
			"S_Kail_EC_12",
			"S_Kail_EC_15",
			"S_Kail_EC_22",
			"S_Kail_EC_23"
		};

		public List<string> ECTier3 = new List<string>
		{
			"S_Kail_EC_3",
			"S_Kail_EC_1",
			"S_Kail_EC_7",
			"S_Kail_EC_13",
			"S_Kail_EC_16",
			"S_Kail_EC_20",
			"S_Kail_EC_21"
		};

		public List<string> ECTier4 = new List<string>
		{
			"S_Kail_EC_SP1",
			"S_Kail_EC_SP2",
			"S_Kail_EC_SP3",
			"S_Kail_EC_SP4"
		};

		/// <summary>
		/// Keys whose buff goes to an ally chosen in a second selection rather than to the skill's
		/// master.
		/// </summary>
		public List<string> ECToAlly = new List<string>
		{
			"S_Kail_EC_1",
			"S_Kail_EC_4",
			"S_Kail_EC_5",
			"S_Kail_EC_8",
			"S_Kail_EC_10",
			"S_Kail_EC_12",
			"S_Kail_EC_17",
			"S_Kail_EC_22",
			"S_Kail_EC_SP1",
			"S_Kail_EC_SP2",
			"S_Kail_EC_SP3"
		};
	}
}
