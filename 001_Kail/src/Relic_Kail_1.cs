/*
 * A relic whose rewards and enemy penalties depend on the run's bMist level. Each tier is applied
 * at most once per relic instance, tracked in BM, and both EnableItem and StageStart can apply it,
 * whichever gets there first. In battle it adds 2 to WaitCount and DiscardCount each player turn
 * and keeps Relic_Kail_1_Ex on every hand card but the first. At level 4 or more it strips the two
 * ProgramMaster LucyMain buffs as they are added. Holding it also stops B_Kail_R10_S from losing
 * stacks to hits.
 */
using System;
using GameDataEditor;
using UnityEngine;

namespace Kail
{
    class Relic_Kail_1: PassiveItemBase, IP_PlayerTurn, IP_StageStart, IP_BuffAdd , PassiveItem_EnableItem
    {
        public override void Init()
        {
            base.Init();
            OnePassive = true;
            // Records the stage number so StageStart can recognise a repeated stage. If save data
            // is missing, the exception is ignored and stagenum stays 0.
            try { stagenum = PlayData.TSavedata.StageNum; }
            catch { }
        }
        public void Turn()
        {
            BattleSystem.instance.AllyTeam.WaitCount += 2;
            BattleSystem.instance.AllyTeam.DiscardCount += 2;
        }
        /// <summary>
        /// On each call, every hand card except the first gains Relic_Kail_1_Ex if it lacks it, and
        /// the first card loses it, so the mark follows whichever card sits at index 0.
        /// </summary>
        public override void FixedUpdate()
        {
            if (BattleSystem.instance != null)
            {
                foreach (var s in BattleSystem.instance.AllyTeam.Skills)
                {
                    if (s.ExtendedFind_DataName("Relic_Kail_1_Ex") == null && s != BattleSystem.instance.AllyTeam.Skills[0])
                    {
                        s.ExtendedAdd(Skill_Extended.DataToExtended("Relic_Kail_1_Ex"));
                    }
                }
                if(BattleSystem.instance.AllyTeam.Skills.Count != 0 && BattleSystem.instance.AllyTeam.Skills[0].ExtendedFind_DataName("Relic_Kail_1_Ex") != null)
                {
                    BattleSystem.instance.AllyTeam.Skills[0].ExtendedDelete_Dataname("Relic_Kail_1_Ex");
                }
            }
        }
        int level = 0;
        /// <summary>
        /// One flag per tier, 1 to 4. A flag is set once that tier's effects are applied, so
        /// neither EnableItem nor StageStart repeats them.
        /// </summary>
        bool[] BM = new bool[4];
        /// <summary>
        /// A value of 0 means no stage has been recorded yet.
        /// </summary>
        int stagenum = 0;
        /// <summary>
        /// Uses level &gt;= n, so a relic enabled at level 3 applies tiers 1, 2 and 3 in a single
        /// call.
        /// </summary>
        public void EnableItem()
        {
            if (PlayData.TSavedata.bMist != null) level = PlayData.TSavedata.bMist.Level;
            if (level >= 1 && !BM[0])
            {
                BM[0] = true;
                Debug.Log("BloodMist1");
                PlayData.TSavedata.bMist.RuleChange.EnemyPerStat.MaxHP = 40;
                PlayData.TSavedata.bMist.RuleChange.EnemyStat.atk = 1;
                PlusPerStat.Damage = 15;
                PlusPerStat.Heal = 15;
            }
            if (level >= 2 && !BM[1])
            {
                BM[1] = true;
                Debug.Log("BloodMist2");
                InventoryManager.Reward(ItemBase.GetItem(GDEItemKeys.Item_Consume_SkillBookCharacter, 1));
            }
            if (level >= 3 && !BM[2])
            {
                BM[2] = true;
                
                Debug.Log("BloodMist3");
                InventoryManager.Reward(ItemBase.GetItem(GDEItemKeys.Item_Consume_SkillBookCharacter_Rare, 1));
                // Adding S_Transcendence_Main to LucySkills pairs with B_Kail_R10_S, which at
                // level 3 or more grants a draw and 1 AP when that skill is drawn.
                PlayData.TSavedata.LucySkills.Add(GDEItemKeys.Skill_S_Transcendence_Main);
            }
            if (level >= 4 && !BM[3])
            {
                BM[3] = true;
                Debug.Log("BloodMist4");
                PlayData.TSavedata.bMist.RuleChange.EnemyPerStat.MaxHP = 50;
                PlayData.TSavedata.bMist.RuleChange.EnemyStat.atk = 1;
                PlayData.TSavedata.bMist.Level3_Option = 0;
            }
        }
        public void StageStart()
        {
            if (PlayData.TSavedata.bMist != null) level = PlayData.TSavedata.bMist.Level;
            // Computed before stagenum is overwritten. If Init stored stage 2 and StageStart then
            // sees stage 2, sameStage is true; a later call at stage 3 makes it false.
            var sameStage = stagenum != 0 && stagenum == PlayData.TSavedata.StageNum;
            stagenum = PlayData.TSavedata.StageNum;
            if (level >= 1 && !BM[0])
            {
                BM[0] = true;
                Debug.Log("BloodMist1");
                PlayData.TSavedata.bMist.RuleChange.EnemyPerStat.MaxHP = 40;
                PlayData.TSavedata.bMist.RuleChange.EnemyStat.atk = 1;
                PlusPerStat.Damage = 15;
                PlusPerStat.Heal = 15;
            }
            // Here tiers 2 and 3 need an exact level match plus sameStage, where EnableItem uses
            // level >= n.
            if (level == 2 && !BM[1] && sameStage)
            {
                BM[1] = true;
                Debug.Log("BloodMist2");
                InventoryManager.Reward(ItemBase.GetItem(GDEItemKeys.Item_Consume_SkillBookCharacter, 1));
            }
            if (level == 3 && !BM[2] && sameStage)
            {
                BM[2] = true;

                Debug.Log("BloodMist3");
                InventoryManager.Reward(ItemBase.GetItem(GDEItemKeys.Item_Consume_SkillBookCharacter_Rare, 1));
                PlayData.TSavedata.LucySkills.Add(GDEItemKeys.Skill_S_Transcendence_Main);
            }
            if (level >= 4 && !BM[3])
            {
                BM[3] = true;
                Debug.Log("BloodMist4");
                PlayData.TSavedata.bMist.RuleChange.EnemyPerStat.MaxHP = 50;
                PlayData.TSavedata.bMist.RuleChange.EnemyStat.atk = 1;
                PlayData.TSavedata.bMist.Level3_Option = 0;
                PlusPerStat.Damage = 15;
                PlusPerStat.Heal = 15;
            }
        }
        public void Buffadded(BattleChar BuffUser, BattleChar BuffTaker, Buff addedbuff)
        {
            // Takes effect only after EnableItem, StageStart or DescExtended has read the level as
            // 4 or more.
            if(level >= 4 && (addedbuff.BuffData.Key == GDEItemKeys.Buff_B_ProgramMaster_LucyMain_Ally || addedbuff.BuffData.Key == GDEItemKeys.Buff_B_ProgramMaster_LucyMain))
            {
                addedbuff.SelfDestroy();
            }
        }
        /// <summary>
        /// Level 0 yields only the _0 line. Level 2 yields the _1 and _2 lines followed by _5, each
        /// on a new line, and the result replaces &amp;a.
        /// </summary>
        public override string DescExtended(string desc)
        {
            if (PlayData.TSavedata.bMist != null) level = PlayData.TSavedata.bMist.Level;
            var str = "";
            for (var i = 1; i <= level; i++)
            {
                str += "\n" + I2.Loc.LocalizationManager.GetTranslation("System/Item/Relic_Kail_1_" + i);
            }
            if (level == 0)
            {
                str = "\n" + I2.Loc.LocalizationManager.GetTranslation("System/Item/Relic_Kail_1_0");
            }
            else
            {
                str += "\n" + I2.Loc.LocalizationManager.GetTranslation("System/Item/Relic_Kail_1_5");
            }
            return base.DescExtended(desc).Replace("&a", str);
        }
    }
}
