/*
 * Only plays the Dice sound on use. base.SkillUseSingle isn't called, so no dice go into the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class S_Kail_R10 : S_Kail_Extended
	{
		public override void Init()
		{
			base.Init();
		}

		public override void SkillUseSingle(Skill SkillD, List<BattleChar> Targets)
		{

			DarkTonic.MasterAudio.MasterAudio.PlaySound("Kail_CharacterMod-ModtheArk\\music.asset:Dice", 1f, null, 0f, null, null, false, false);
		}
	}
}
