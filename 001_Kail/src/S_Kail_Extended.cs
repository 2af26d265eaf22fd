/*
 * Base for Kail's skill extensions. Each subclass lists its own dice, which appear in the
 * description and are pushed into the shared CounterDices pool in BattleValues when the skill is
 * used. Init clears the list, so subclasses add their dice after calling base.Init. It also
 * supplies the coroutines that force follow-up casts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
	public class S_Kail_Extended : Skill_Extended
	{
		/// <summary>
		/// One generator is shared by every instance. random(a, b) returns a to b − 1, so random(0,
		/// 100) gives 0~99.
		/// </summary>
		internal static readonly System.Random rnd = new System.Random();

	    internal int random(int a, int b)
		{
			return rnd.Next(a, b);
		}

		public override void Init()
		{
			base.Init();
			this.dices.Clear();
		}

		public override string DescExtended(string desc)
		{
			return base.DescExtended(desc) + this.Diceshow();
		}

		public virtual string Diceshow()
		{
			string text = "";
			foreach (S_Kail_Extended.Dice dice in this.dices)
			{
				// The bonus is one per full three stacks, plus level, minus 3. For example, 7
				// stacks at level 4 gives 2 + 4 − 3 = +3.
				int bonus = (this.PassiveStacks - this.PassiveStacks % 3) / 3 + this.BChar.Info.LV - 3;
				text = text + "\n" + I2.Loc.LocalizationManager.GetTranslation("System/SkillSelect/S_Kail_Dice_S", true, 0, true, false, null, null) + dice.min + "~" + dice.max + "(+" + bonus + ")";
			}
			return text;
		}

		internal int PassiveStacks
		{
			get
			{
				int result;
				if (this.BChar.BuffReturn("B_Kail_P", false) == null)
				{
					result = 0;
				}
				else
				{
					result = this.BChar.BuffReturn("B_Kail_P", false).StackNum;
				}
				return result;
			}
		}

		public override void SkillUseSingle(Skill SkillD, List<BattleChar> Targets)
		{
			base.SkillUseSingle(SkillD, Targets);
			// Only dice of kind CounterDice enter the pool, and only when the pool exists.
			foreach (S_Kail_Extended.Dice dice in this.dices)
			{
				if (dice.kind == "CounterDice")
				{
					this.CounterDiceAdd(dice);
				}
			}
		}

		public void CounterDice(BattleChar bc, bool Top)
		{
			if (BattleSystem.instance.GetBattleValue<CounterDices>() != null)
			{
				BattleSystem.instance.GetBattleValue<CounterDices>().CounterDice(this.BChar, bc, Top);
			}
		}

		public IEnumerator PlusHit(Skill AttackSkill)
		{
			yield return new WaitForSeconds(0.2f);
			yield return BattleSystem.instance.ForceAction(AttackSkill, GameDataEditor.ListExtensions.Random<BattleEnemy>(BattleSystem.instance.EnemyList), false, false, true, null);
			yield break;
		}

		public IEnumerator PlusHit_T(Skill AttackSkill, List<BattleChar> Targets)
		{
			yield return new WaitForSeconds(0.2f);
			if (!Targets[0].IsDead && Targets[0].MyTeam == BattleSystem.instance.EnemyTeam)
			{
				yield return BattleSystem.instance.ForceAction(AttackSkill, Targets[0], false, false, true, null);
			}
			else
			{
				yield return BattleSystem.instance.ForceAction(AttackSkill, GameDataEditor.ListExtensions.Random<BattleEnemy>(BattleSystem.instance.EnemyList), false, false, true, null);
			}
			yield break;
		}

		public void CounterDiceAdd(S_Kail_Extended.Dice dice)
		{
			if (BattleSystem.instance.GetBattleValue<CounterDices>() != null)
			{
				this.GetBattleValue<CounterDices>().dices.Add(dice);
			}
		}

		/// <summary>
		/// There is no null check, so the pool must already exist before this is called.
		/// </summary>
		public void CounterDiceShow()
		{
			BattleSystem.instance.GetBattleValue<CounterDices>().CounterDiceShow();
		}

		/// <summary>
		/// Returns the last matching object, or null when none exists.
		/// </summary>
		public T GetBattleValue<T>() where T : class
		{
			T result = default(T);
			foreach (object obj in BattleSystem.instance.BattleValues)
			{
				if (obj is T)
				{
					result = (obj as T);
				}
			}
			return result;
		}

		public List<S_Kail_Extended.Dice> dices = new List<S_Kail_Extended.Dice>();

		/// <summary>
		/// A value type, so changing a die means replacing its list entry, as S_Kail_6 does.
		/// </summary>
		public struct Dice
		{
			public int min;

			public int max;

			public string kind;
        }
	}
}
