/*
 * Adds two counter dice, 5~10 and 7~12, which go into the shared pool each time the skill is used.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	internal class S_Kail_9 : S_Kail_Extended
	{
		public override void Init()
		{
			base.Init();
			this.dices.Add(new S_Kail_Extended.Dice
			{
				min = 5,
				max = 10,
				kind = "CounterDice"
			});
			this.dices.Add(new S_Kail_Extended.Dice
			{
				min = 7,
				max = 12,
				kind = "CounterDice"
			});
		}
	}
}
