// Stand-in for the game's data store (GameDataEditor): one store of entries keyed by data key,
// loaded at first use from every data/*.json beside the program (the host's own entries and the
// mod's). A file may name the assembly that holds the classes its entries name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace GameDataEditor
{
    public static class GDEItemKeys
    {
        public static string Buff_B_Neardeath = "B_Neardeath";
        public static string Buff_B_RemoveStun = "B_RemoveStun";
        public static string BuffTag_CrowdControl = "CrowdControl";
        public static string Buff_B_ProgramMaster_LucyMain = "B_ProgramMaster_LucyMain";
        public static string Buff_B_ProgramMaster_LucyMain_Ally = "B_ProgramMaster_LucyMain_Ally";
        public static string Item_Consume_SkillBookCharacter = "SkillBookCharacter";
        public static string Item_Consume_SkillBookCharacter_Rare = "SkillBookCharacter_Rare";
        public static string Skill_S_Transcendence_Main = "S_Transcendence_Main";
        public static string Skill_S_S4_King_P2_1 = "S_S4_King_P2_1";
        public static string Skill_S_DefultSkill_0 = "S_DefultSkill_0";
        public static string Skill_S_Lian_7 = "S_Lian_7";
        public static string Skill_S_Lian_6 = "S_Lian_6";
        public static string s_targettype_enemy = "enemy";
        public static string SkillCategory_LucySkill = "LucySkill";
        public static string SkillCategory_DefultSkill = "DefultSkill";
    }

    public static class GDEStore
    {
        static Dictionary<string, JsonObject> entries;
        static Dictionary<string, string> strings;
        static Dictionary<string, Type> classes;

        public static Dictionary<string, string> Strings { get { Load(); return strings; } }

        static void Load()
        {
            if (entries != null) return;
            entries = new Dictionary<string, JsonObject>();
            strings = new Dictionary<string, string>();
            classes = new Dictionary<string, Type>();
            var assemblies = new List<Assembly> { typeof(GDEStore).Assembly };
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data"), "*.json").OrderBy(f => f))
            {
                var root = JsonNode.Parse(File.ReadAllText(file)).AsObject();
                if (root["Assembly"] != null) assemblies.Add(Assembly.Load((string)root["Assembly"]));
                foreach (var e in root["Entries"]?.AsObject() ?? new JsonObject())
                {
                    entries[e.Key] = e.Value.AsObject();
                }
                foreach (var s in root["Strings"]?.AsObject() ?? new JsonObject())
                {
                    strings[s.Key] = (string)s.Value;
                }
            }
            foreach (var t in assemblies.SelectMany(a => a.GetTypes()))
            {
                classes[t.Name] = t;
            }
        }

        public static JsonObject Get(string key)
        {
            Load();
            return entries.TryGetValue(key, out var e) ? e : throw new KeyNotFoundException("No data entry " + key);
        }

        public static bool Has(string key)
        {
            Load();
            return entries.ContainsKey(key);
        }

        public static IEnumerable<string> Keys(string type)
        {
            Load();
            return entries.Where(e => (string)e.Value["Type"] == type).Select(e => e.Key);
        }

        /// <summary>The entry's class from the mod's (or host's) assembly, else the base class T.</summary>
        public static T Create<T>(string key) where T : class
        {
            var name = (string)Get(key)["Class"];
            return (T)Activator.CreateInstance(name == null ? typeof(T) : classes[name], true);
        }

        public static T CreateClass<T>(string className) where T : class
        {
            Load();
            return (T)Activator.CreateInstance(classes[className], true);
        }
    }

    public class GDERef
    {
        public string Key = "";
    }

    /// <summary>A view of the shared entry: what the mod writes here, later reads see.</summary>
    public class GDEBuffData
    {
        readonly JsonObject data;

        public GDEBuffData(string key)
        {
            Key = key;
            data = GDEStore.Get(key);
        }

        public string Key;

        public string Description { get => (string)data["Description"] ?? ""; set => data["Description"] = value; }

        public int MaxStack { get => (int?)data["MaxStack"] ?? 1; set => data["MaxStack"] = value; }

        public int LifeTime => (int?)data["LifeTime"] ?? 0;

        public bool Debuff => (bool?)data["Debuff"] ?? false;

        public GDERef BuffTag => new GDERef { Key = (string)data["Tag"] ?? "" };
    }

    public class GDESkillEffectData
    {
        public int DMG_Per, DMG_Base, HEAL_Per, HEAL_Base, CRI;
        public int HIT = 100;
        public List<GDEBuffData> Buffs = new List<GDEBuffData>();

        internal GDESkillEffectData(JsonObject d)
        {
            if (d == null) return;
            DMG_Per = (int?)d["DMG_Per"] ?? 0;
            DMG_Base = (int?)d["DMG_Base"] ?? 0;
            HEAL_Per = (int?)d["HEAL_Per"] ?? 0;
            HEAL_Base = (int?)d["HEAL_Base"] ?? 0;
            CRI = (int?)d["CRI"] ?? 0;
            HIT = (int?)d["HIT"] ?? 100;
            foreach (var b in d["Buffs"]?.AsArray() ?? new JsonArray()) Buffs.Add(new GDEBuffData((string)b));
        }
    }

    /// <summary>A card's own copy of its entry: changing one card does not change another.</summary>
    public class GDESkillData
    {
        public string Key, KeyID, Description, Particle_Path, User;
        public bool Disposable, Except, NoDrop, Lock, NotCount;
        public int UseAp, Counting;
        public GDERef Target, Category;
        public GDESkillEffectData Effect_Target, Effect_Self;
        public List<string> Extendeds = new List<string>();

        public GDESkillData(string key)
        {
            var d = GDEStore.Get(key);
            Key = KeyID = key;
            Description = (string)d["Description"] ?? "";
            Particle_Path = (string)d["Particle_Path"] ?? "";
            User = (string)d["User"] ?? "";
            Disposable = (bool?)d["Disposable"] ?? false;
            Except = (bool?)d["Except"] ?? false;
            NoDrop = (bool?)d["NoDrop"] ?? false;
            Lock = (bool?)d["Lock"] ?? false;
            NotCount = (bool?)d["NotCount"] ?? false;
            UseAp = (int?)d["UseAp"] ?? 0;
            Counting = (int?)d["Counting"] ?? 0;
            Target = new GDERef { Key = (string)d["Target"] ?? "enemy" };
            Category = new GDERef { Key = (string)d["Category"] ?? "" };
            Effect_Target = new GDESkillEffectData(d["Effect_Target"]?.AsObject());
            Effect_Self = new GDESkillEffectData(d["Effect_Self"]?.AsObject());
            if (d["Class"] != null) Extendeds.Add((string)d["Class"]);
            foreach (var x in d["Extendeds"]?.AsArray() ?? new JsonArray()) Extendeds.Add((string)x);
        }
    }

    public static class ListExtensions
    {
        public static T Random<T>(this List<T> list) => list[Misc.Rng.Next(list.Count)];

        /// <summary>Up to count distinct elements in random order.</summary>
        public static List<T> Random<T>(this List<T> list, int count) =>
            list.OrderBy(_ => Misc.Rng.Next()).Take(count).ToList();
    }
}
