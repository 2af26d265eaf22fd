/*
 * Ties the skill to the target's status. Crowd control raises damage, debuffs make hits heal Kail,
 * and only targets with a damage-over-time effect are hit. A kill queues a free follow-up cast.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class S_Kail_3 : S_Kail_Extended
	{
		public override void SkillUseSingle(Skill SkillD, List<BattleChar> Targets)
		{
			base.SkillUseSingle(SkillD, Targets);
			if (Targets[0].GetBuffs(BattleChar.GETBUFFTYPE.CC, false, false).Count != 0)
			{
				// The bonus is reset on every use, so it is 20 only while the first target has CC.
				this.PlusPerStat.Damage = 20;
			}
			else
			{
				this.PlusPerStat.Damage = 0;
			}
		}

		public override void AttackEffectSingle(BattleChar hit, SkillParticle SP, int DMG, int Heal)
		{
			base.AttackEffectSingle(hit, SP, DMG, Heal);
			if (hit.GetBuffs(BattleChar.GETBUFFTYPE.DEBUFF, false, false).Count != 0)
			{
				this.BChar.Heal(this.BChar, DMG * 0.1f, false, false, null);
			}
		}

		public override void SkillKill(SkillParticle SP)
		{
			base.SkillKill(SP);
			// The follow-up copies every extended except this one and goes to a random enemy 0.2
			// seconds later.
			Skill skill = Skill.TempSkill("S_Kail_3_Plus", this.BChar, this.BChar.MyTeam);
			foreach (Skill_Extended skill_Extended in this.MySkill.AllExtendeds)
			{
				skill.ExtendedAdd(skill_Extended);
			}
			skill.ExtendedDelete(base.Name);
			skill.isExcept = true;
			skill.FreeUse = true;
			BattleSystem.DelayInput(this.PlusHit(skill));
		}

		public override bool TargetHit(BattleChar Target)
		{
			return Target.GetBuffs(BattleChar.GETBUFFTYPE.DOT, false, false).Count != 0;
		}

		public override void Init()
		{
			base.Init();
		}
	}
}
