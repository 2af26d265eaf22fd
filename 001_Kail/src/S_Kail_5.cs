/*
 * Spends all of the ally team's AP and repeats a follow-up hit once per AP spent, each hit
 * stronger than the last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class S_Kail_5 : S_Kail_Extended
	{
		public override void Init()
		{
			base.Init();
		}

		/// <summary>
		/// While Counting is 0, the cost tracks the team's current AP, and every extended's
		/// APChange is zeroed so nothing shifts that cost. Otherwise the cost is 0.
		/// </summary>
		public override void FixedUpdate()
		{
			if (this.MySkill.Counting == 0)
			{
				this.MySkill.AP = BattleSystem.instance.AllyTeam.AP;
				foreach (Skill_Extended skill_Extended in this.MySkill.AllExtendeds)
				{
					skill_Extended.APChange = 0;
				}
			}
			else
			{
				this.MySkill.AP = 0;
			}
		}

		public override void SkillUseSingle(Skill SkillD, List<BattleChar> Targets)
		{
			base.SkillUseSingle(SkillD, Targets);
			for (int i = 0; i < this.MySkill.UsedApNum; i++)
			{
				BattleSystem.DelayInput(this.Damage(Targets[0]));
			}

			this.hitNumber = 1;
		}

		public IEnumerator Damage(BattleChar Target)
		{
			yield return new WaitForSecondsRealtime(0.2f);
			// With no enemies left nothing is cast and hitNumber stays the same.
			if (this.BChar.BattleInfo.EnemyList.Count != 0)
			{
				Skill skill = Skill.TempSkill("S_Kail_5_Plus", this.BChar, this.BChar.MyTeam);
				Skill_Extended skill_Extended = new Skill_Extended();
				// The value given to PerToNum is 10 × hitNumber, so successive hits pass 10, 20,
				// 30.
				skill_Extended.PlusSkillPerStat.Damage = (int)Misc.PerToNum(skill.MySkill.Effect_Target.DMG_Per, 10f * this.hitNumber);
				skill.FreeUse = true;
				skill.PlusHit = true;
				skill.ExtendedAdd(skill_Extended);
				// A dead target is replaced by a random enemy.
				if (Target.IsDead)
				{
					this.BChar.ParticleOut(this.MySkill, skill, GameDataEditor.ListExtensions.Random<BattleEnemy>(this.BChar.BattleInfo.EnemyList));
				}
				else
				{
					this.BChar.ParticleOut(this.MySkill, skill, Target);
				}
				this.hitNumber++;
			}
		}

		public override void BattleStartDeck(List<Skill> Skills_Deck)
		{
			base.BattleStartDeck(Skills_Deck);
		}

		private int hitNumber = 1;
	}
}
