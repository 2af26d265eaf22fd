/*
 * Keeps one 4~8 counter die per living ally, rebuilt every FixedUpdate, so a use pushes as many
 * dice as there are living allies. It then draws a card for the first target and refreshes the
 * pool display. Its description lists the ranges without the stack bonus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class S_Kail_LucyD : S_Kail_Extended
	{
		public override void SkillUseSingle(Skill SkillD, List<BattleChar> Targets)
		{
			base.SkillUseSingle(SkillD, Targets);
			BattleSystem.instance.AllyTeam.CharacterDraw(Targets[0], null);

			this.CounterDiceShow();
		}

		public override void FixedUpdate()
		{
			this.dices.Clear();
			foreach (BattleChar battleChar in BattleSystem.instance.AllyTeam.AliveChars)
			{
				this.dices.Add(new S_Kail_Extended.Dice
				{
					min = 4,
					max = 8,
					kind = "CounterDice"
				});
			}
		}

		public override string Diceshow()
		{
			string text = "";
			foreach (S_Kail_Extended.Dice dice in this.dices)
			{
				text = text + "\n" + I2.Loc.LocalizationManager.GetTranslation("System/SkillSelect/S_Kail_Dice", true, 0, true, false, null, null) + dice.min + "~" + dice.max;
			}
			return text;
		}
	}
}
