/*
 * Builds one merged card from two picked skills. On use, the global skill list is filtered into an
 * enemy-targeting pool, and two selection windows are queued, each offering cards drawn by
 * RandomPlus. SkillPicked folds each chosen skill's stats, buffs, flags and text into OutPutSkill.
 * After the second pick it scales the totals down, passes the card to AllyTeam.Add and gives the
 * card and picks to the caster's B_Kail_R12 buff. After the use, a random whistle clip plays while
 * the battle music bus is faded out, and BGMback restores the bus when the clip ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameDataEditor;
using DarkTonic.MasterAudio;
using I2.Loc;
using SHAPHON;

namespace Kail
{
    class S_Kail_R12 : S_Kail_Extended
    {
        /// <summary>
        /// SkillUseSingle never clears this ally pool, so skills left over from one RandomPlus call
        /// stay available to later calls.
        /// </summary>
        List<Skill> allyskill = new List<Skill>();
        public List<Skill> PickedSkills = new List<Skill>();
        public Skill OutPutSkill;
        int PickCount;

        public override void SkillUseSingle(Skill SkillD, List<BattleChar> Targets)
        {
            List<Skill> allskill = new List<Skill>();

            // A fresh output card and pick list are built on every use; stats from both picks
            // accumulate onto them in SkillPicked.
            OutPutSkill = Skill.TempSkill("S_Kail_R12_Final", BChar, BChar.MyTeam);
            OutPutSkill.MySkill.Description = "";
            PickedSkills = new List<Skill>();

            foreach (var item in PlayData.ALLSKILLLIST)
            {
                // A skill enters the pool only if it targets enemies, has a user and is not
                // disposable, excluded, no-drop or locked, and it must be outside the two listed
                // categories. Each entry is a temporary copy owned by the caster.
                if (item.Target.Key == GDEItemKeys.s_targettype_enemy && !item.Disposable && !item.Except && item.User != ""
                    && item.Category.Key != GDEItemKeys.SkillCategory_LucySkill
                    && item.Category.Key != GDEItemKeys.SkillCategory_DefultSkill
                    && !item.NoDrop && !item.Lock)
                {
                    allskill.Add(Skill.TempSkill(item.Key, BChar, BChar.MyTeam));
                }
            }

            PickCount = 0;
            // Two selection windows are queued; SkillPicked counts the picks and builds the card
            // after the second.
            for (int pick = 0; pick < 2; pick++)
            {
                // Both RandomPlus calls run now, while the windows are being queued. The second
                // offer is therefore drawn after the first has removed its cards from both pools,
                // so the two windows never share a skill object.
                BattleSystem.DelayInput(
                BattleSystem.I_OtherSkillSelect(RandomPlus(allskill), new SkillButton.SkillClickDel(SkillPicked),
                LocalizationManager.GetTranslation("System/SkillSelect/S_Kail_R12"), false, true, true, false, false));
            }
        }

        public List<Skill> RandomPlus(List<Skill> list)
        {
            List<Skill> outlist = new List<Skill>();

            // Every pooled skill whose user is a living ally moves into allyskill and out of list.
            // Each offer then takes three draws from the ally pool and two from the rest.
            foreach (var item in BattleSystem.instance.AllyTeam.AliveChars)
            {
                foreach (var item1 in list)
                {
                    if (item1.MySkill.User == item.Info.KeyData)
                    {
                        allyskill.Add(item1);
                    }
                }
            }
            foreach (var item in allyskill)
            {
                list.Remove(item);
            }

            outlist.AddRange(allyskill.Random(3));
            outlist.AddRange(list.Random(2));

            // Offered skills are removed from both pools so that a later call on the same lists
            // cannot offer them again.
            foreach (var item in outlist)
            {
                if (list.Contains(item))
                {
                    list.Remove(item);
                }
                if (allyskill.Contains(item))
                {
                    allyskill.Remove(item);
                }
            }

            return outlist;
        }

        public void SkillPicked(SkillButton skillButton)
        {
            if (PickCount == 2)
            {
                return;
            }

            PickCount++;
            PickedSkills.Add(skillButton.Myskill);
            // Numeric target effects add up across both picks, starting from whatever the
            // S_Kail_R12_Final template already holds. A failure inside the try block is only
            // logged, and the values added before it stay in place.
            if (skillButton.Myskill.MySkill.Effect_Target != null)
            {
                try
                {
                    OutPutSkill.MySkill.Effect_Target.DMG_Per += skillButton.Myskill.MySkill.Effect_Target.DMG_Per;
                    OutPutSkill.MySkill.Effect_Target.DMG_Base += skillButton.Myskill.MySkill.Effect_Target.DMG_Base;
                    OutPutSkill.MySkill.Effect_Target.HEAL_Per += skillButton.Myskill.MySkill.Effect_Target.HEAL_Per;
                    OutPutSkill.MySkill.Effect_Target.HEAL_Base += skillButton.Myskill.MySkill.Effect_Target.HEAL_Base;
                    OutPutSkill.MySkill.Effect_Target.CRI += skillButton.Myskill.MySkill.Effect_Target.CRI;
                    OutPutSkill.MySkill.Effect_Target.HIT += skillButton.Myskill.MySkill.Effect_Target.HIT;
                }
                catch
                {
                    print("赋值错误");
                }
                

                if (skillButton.Myskill.MySkill.Effect_Target.Buffs != null)
                {
                    OutPutSkill.MySkill.Effect_Target.Buffs.AddRange(skillButton.Myskill.MySkill.Effect_Target.Buffs);
                }
            }
            if (skillButton.Myskill.MySkill.Effect_Self.Buffs != null)
            {
                OutPutSkill.MySkill.Effect_Self.Buffs.AddRange(skillButton.Myskill.MySkill.Effect_Self.Buffs);
            }
            if (skillButton.Myskill.AP != 0)
            {
                OutPutSkill.AP += skillButton.Myskill.AP;
            }
            if (skillButton.Myskill.AllExtendeds.Count != 0)
            {
                foreach (var item in skillButton.Myskill.AllExtendeds)
                {
                    OutPutSkill.ExtendedAdd_Battle(item);
                }
            }
            if (skillButton.Myskill.Fatal)
            {
                OutPutSkill.Fatal = true;
            }
            if (skillButton.Myskill.Track)
            {
                OutPutSkill.Track = true;
            }
            if (skillButton.Myskill.IgnoreTaunt)
            {
                OutPutSkill.IgnoreTaunt = true;
            }
            // A NotCount pick adds 20 to the damage percent. Any other pick lowers the card's AP
            // by the caster's Overload value.
            if (skillButton.Myskill.NotCount)
            {
                OutPutSkill.MySkill.Effect_Target.DMG_Per += 20;
            }
            else
            {
                OutPutSkill.AP -= BChar.Overload;
            }
            // Each pick's description goes on a new line after the emptied starting text, so the
            // card lists both descriptions in pick order.
            if (skillButton.Myskill.MySkill.Description != null)
            {
                OutPutSkill.MySkill.Description += 
                    "\n" + skillButton.Myskill.MySkill.Description;
            }
            if (skillButton.Myskill.Counting != 0)
            {
                OutPutSkill.Counting += skillButton.Myskill.MySkill.Counting;
            }

            if (PickCount >= 2)
            {
                
                // Convert.ToInt32 rounds halves to even, while / truncates. For example, an
                // accumulated DMG_Per of 155 becomes 78 + 10 = 88, a DMG_Base of 155 becomes 77,
                // and a HIT of 190 becomes 95 + 20 = 115.
                OutPutSkill.MySkill.Effect_Target.DMG_Per = Convert.ToInt32(OutPutSkill.MySkill.Effect_Target.DMG_Per * 0.5) + 10;
                OutPutSkill.MySkill.Effect_Target.DMG_Base = OutPutSkill.MySkill.Effect_Target.DMG_Base /2;
                OutPutSkill.MySkill.Effect_Target.HEAL_Per = OutPutSkill.MySkill.Effect_Target.HEAL_Per /2;
                OutPutSkill.MySkill.Effect_Target.HEAL_Base = OutPutSkill.MySkill.Effect_Target.HEAL_Base /2;
                OutPutSkill.MySkill.Effect_Target.CRI = OutPutSkill.MySkill.Effect_Target.CRI /2;
                OutPutSkill.MySkill.Effect_Target.HIT = Convert.ToInt32(OutPutSkill.MySkill.Effect_Target.HIT * 0.5) + 20;

                // Uses the first pick's particle, as B_Kail_R12 does.
                OutPutSkill.MySkill.Particle_Path = PickedSkills[0].MySkill.Particle_Path;
                // Takes one more AP off the summed cost, once per merged card.
                OutPutSkill.AP -= 1;
                OutPutSkill.MySkill.Description +=
                    LocalizationManager.GetTranslation("System/StatDesc/S_Kail_R12");
                BattleSystem.instance.AllyTeam.Add(OutPutSkill,true);
                // The caster's buff takes this use's picks only once both are in.
                if (BChar.BuffFind("B_Kail_R12") == true)
                {
                    (BChar.BuffReturn("B_Kail_R12") as B_Kail_R12).skillNo = OutPutSkill;
                    (BChar.BuffReturn("B_Kail_R12") as B_Kail_R12).PickedSkills = PickedSkills;
                }
                PickCount = 0;
                return;
            }
        }

        public override void SkillUseSingleAfter(Skill SkillD, List<BattleChar> Targets)
        {
            base.SkillUseSingleAfter(SkillD, Targets);

            // Checks the caster but adds the buff to the first target.
            if (BChar.BuffFind("B_Kail_R12") == false)
            {
                Targets[0].BuffAdd("B_Kail_R12", BChar);
            }

            BattleSystem.DelayInput(Whistles());
        }


        public System.Collections.IEnumerator Whistles()
        {
            yield return new WaitForSecondsRealtime(0.1f);
            List<string> whistles = new List<string>();
            // Builds three clip names numbered 1 to 3 and picks one at random.
            for (int i = 1; i <= 3; i++)
            {
                whistles.Add("Kail_CharacterMod-ModtheArk\\music.asset:Grbura (" + i + ")");
            }
            string play = whistles.Random();
            print("play " + play);

            MasterAudio.PlaySound("Kail_CharacterMod-ModtheArk\\music.asset:Dice");

            // Boss fights fade the BGM bus, and other battles fade the BattleBGM bus, to silence
            // over half a second. BGMback makes the same check, so it restores the bus that was
            // faded.
            if (BattleSystem.instance.BossBattle == true)
            {
                ModtheAudio.FadeBusToVolume("BGM", 0, 0.5f);
            }
            else
            {
                ModtheAudio.FadeBusToVolume("BattleBGM", 0, 0.5f);
            }
            var PSR = MasterAudio.PlaySound(play);
            // BGMback is attached to the finish event of the clip just started, so the music comes
            // back only when the whistle ends.
            PSR.ActingVariation.SoundFinished += BGMback;

            yield return new WaitForSecondsRealtime(0.1f);
        }

        public void BGMback()
        {
            MasterAudio.PlaySound("Kail_CharacterMod-ModtheArk\\music.asset:Dice");

            if (BattleSystem.instance.BossBattle == true)
            {
                // Brings the faded bus back to full volume over one second.
                ModtheAudio.FadeBusToVolume("BGM", 1, 1);
            }
            else
            {
                ModtheAudio.FadeBusToVolume("BattleBGM", 1, 1);
            }
        }
    }
}
