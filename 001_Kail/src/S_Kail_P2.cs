/*
 * Offers candidates from ECTier2, then runs the shared tier pick.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class S_Kail_P2 : S_Kail_P
	{
		public override void SkillUseAfter(Skill skillD)
		{
			this.list = this.ECTier2;
			base.SkillUseAfter(skillD);
		}
	}
}
