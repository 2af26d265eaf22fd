/*
 * Offers candidates from ECTier1, then runs the shared tier pick.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class S_Kail_P1 : S_Kail_P
	{
		public override void SkillUseAfter(Skill skillD)
		{
			this.list = this.ECTier1;
			base.SkillUseAfter(skillD);
		}
	}
}
