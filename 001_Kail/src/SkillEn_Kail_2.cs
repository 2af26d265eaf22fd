using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	/// <summary>
	/// Enhancement that adds a random 0 to 49 to the skill's damage percentage.
	/// </summary>
	internal class SkillEn_Kail_2 : S_Kail_Extended
	{
		public override bool CanSkillEnforce(Skill MainSkill)
		{
			return MainSkill.IsDamage;
		}

		public override void SkillUseSingle(Skill SkillD, List<BattleChar> Targets)
		{
			base.SkillUseSingle(SkillD, Targets);
			// The upper bound of Random.Next is exclusive, so 50 is never rolled. This adds to the
			// existing value, so it grows again on each use.
			PlusPerStat.Damage += this.random(0, 50);
        }
    }
}
