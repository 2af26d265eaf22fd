// Stand-in for the game's battle: teams, stats, turns, cards, hits, buffs and the IP_ calls that
// reach the mod's classes. Plain rules only, written from what the mod calls; randomness goes
// through Misc.Rng, which a test can seed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using GameDataEditor;
using UnityEngine;

public class Stat
{
    public float atk, def, dod, hit, cri, reg, DMGTaken, HEALTaken, PlusCriDmg, Penetration, RES_CC, RES_DEBUFF, RES_DOT, HIT_CC, HIT_DOT, HIT_DEBUFF, AggroPer, CRIGetDMG, DeadImmune;
    public int maxhp, spd, MPR, PlusDraw;
    public bool Strength, Weak;

    /// <summary>Adds every number of o; a flag set on either stays set.</summary>
    public void Add(Stat o)
    {
        foreach (var f in typeof(Stat).GetFields())
        {
            var a = f.GetValue(this);
            var b = f.GetValue(o);
            f.SetValue(this, a is float x ? x + (float)b : a is int i ? i + (int)b : (object)((bool)a || (bool)b));
        }
    }

    internal static Stat From(JsonObject d)
    {
        var s = new Stat();
        foreach (var f in typeof(Stat).GetFields())
        {
            if (d?[f.Name] is JsonNode n) f.SetValue(s, f.FieldType == typeof(float) ? (float)n : f.FieldType == typeof(int) ? (int)n : (object)(bool)n);
        }
        return s;
    }
}

public class PerStat
{
    public int Damage, Heal, MaxHP;

    internal void Add(PerStat o)
    {
        Damage += o.Damage;
        Heal += o.Heal;
        MaxHP += o.MaxHP;
    }
}

public class SkillBasestat
{
    public int Target_BaseDMG;
}

public interface IP_BattleStart_Ones { void BattleStart(BattleSystem Ins); }
public interface IP_BattleEnd { void BattleEnd(); }
public interface IP_PlayerTurn { void Turn(); }
public interface IP_TurnEnd { void TurnEnd(); }
public interface IP_StageStart { void StageStart(); }
public interface IP_EnemyAwake { void EnemyAwake(BattleChar Enemy); }
public interface IP_SomeOneDead { void SomeOneDead(BattleChar DeadChar); }
public interface IP_HPChange { void HPChange(BattleChar Char, bool Healed); }
public interface IP_Hit { void Hit(SkillParticle SP, int Dmg, bool Cri); }
public interface IP_DealDamage { void DealDamage(BattleChar Take, int Damage, bool IsCri, bool IsDot); }
public interface IP_DamageTake { void DamageTake(BattleChar User, int Dmg, bool Cri, ref bool resist, bool NODEF = false, bool NOEFFECT = false, BattleChar Target = null); }
public interface IP_DamageTakeChange { int DamageTakeChange(BattleChar User, int Dmg, bool Cri, bool NODEF = false, bool NOEFFECT = false); }
public interface IP_DamageChange { int DamageChange(Skill SkillD, BattleChar Target, int Damage, ref bool Cri, bool View); }
public interface IP_SkillUse_User { void SkillUse(Skill SkillD, List<BattleChar> Targets); }
public interface IP_SkillUse_User_After { void SkillUseAfter(Skill SkillD); }
public interface IP_SkillUse_Target { void AttackEffect(BattleChar hit, SkillParticle SP, int DMG, bool Cri); }
public interface IP_BuffAdd { void Buffadded(BattleChar BuffUser, BattleChar BuffTaker, Buff addedbuff); }
public interface IP_Draw { IEnumerator Draw(Skill Drawskill, bool NotDraw); }
public interface IP_Discard { void Discard(bool Click, Skill skill, bool HandFullWaste); }
public interface IP_UsedDeckToDeck { IEnumerator UsedDeckToDeck(); }
public interface IP_WaitButton { void UseWaitButton(); }
public interface PassiveItem_EnableItem { void EnableItem(); }

public class SkillParticle
{
    public Skill SkillData;
    public BattleChar UseStatus;
}

public class SkillButton
{
    public delegate void SkillClickDel(SkillButton Mybutton);

    public Skill Myskill;
}

/// <summary>A pick waiting for the player: Pick(i) answers it.</summary>
public class SkillSelection : IWaitForPlayer
{
    public List<Skill> Skills;
    public SkillButton.SkillClickDel Del;
    public string Title;

    public bool Done { get; private set; }

    public void Pick(int index)
    {
        Done = true;
        BattleSystem.instance.Choice = null;
        Del(new SkillButton { Myskill = Skills[index] });
        BattleSystem.instance.Settle();
    }
}

public class Passive_Char
{
    public BattleChar BChar;
    public bool OnePassive;

    public virtual void Init() { }
}

public class EquipBase
{
    public BattleChar BChar;
    public Character MyChar;
    public Stat PlusStat = new Stat();
    public PerStat PlusPerStat = new PerStat();

    public virtual void Init() { }

    public virtual string DescExtended(string desc) => desc;
}

public class PassiveItemBase
{
    public bool OnePassive;
    public Stat PlusStat = new Stat();
    public PerStat PlusPerStat = new PerStat();

    public virtual void Init() { }

    public virtual void FixedUpdate() { }

    public virtual string DescExtended(string desc) => desc;
}

public class Buff : MonoBehaviour
{
    public BattleChar BChar, Usestate_F, Usestate_L;
    public GDEBuffData BuffData;
    public Stat PlusStat = new Stat();
    public PerStat PlusPerStat = new PerStat();
    public int StackNum;
    public int PlusDamageTick;
    public int BarrierHP;
    public int LifeTime;

    public virtual void Init() { }

    public virtual void FixedUpdate() { }

    public virtual void BuffOneAwake() { }

    /// <summary>The lifetime ran out: a stack goes, and the rest start a new lifetime.</summary>
    public virtual void DestroyByTurn()
    {
        SelfStackDestroy();
        LifeTime = BuffData.LifeTime;
    }

    public virtual void SelfdestroyPlus() { }

    public virtual string DescExtended() => BuffData.Description;

    public void SelfDestroy()
    {
        if (BChar.Buffs.Remove(this)) SelfdestroyPlus();
    }

    public void SelfStackDestroy()
    {
        if (--StackNum <= 0) SelfDestroy();
    }

    internal void Countdown()
    {
        if (LifeTime > 0 && --LifeTime == 0) DestroyByTurn();
    }
}

public class B_Taunt : Buff { }

public class Common_Buff_Rest : Buff
{
    public bool flag;

    /// <summary>Called at every turn end in place of the plain lifetime count.</summary>
    public virtual void TurnUpdate() => Countdown();
}

public class Skill_Extended : MonoBehaviour
{
    public Skill MySkill;
    public string Name;
    public BattleChar BChar;
    public int Counting;
    public bool CountingExtedned;
    public int APChange;
    public PerStat PlusPerStat = new PerStat();
    public PerStat PlusSkillPerStat = new PerStat();
    public SkillBasestat SkillBasePlus = new SkillBasestat();

    public static Skill_Extended DataToExtended(string key)
    {
        var e = GDEStore.Create<Skill_Extended>(key);
        e.Name = key;
        return e;
    }

    /// <summary>Adds a buff to the card's effect on its targets (or on its user).</summary>
    public void SkillBuffAdd(string key, bool self, int per) =>
        (self ? MySkill.MySkill.Effect_Self : MySkill.MySkill.Effect_Target).Buffs.Add(new GDEBuffData(key));

    public virtual void Init() { }
    public virtual void FixedUpdate() { }
    public virtual string DescExtended(string desc) => desc;
    public virtual bool CanSkillEnforce(Skill MainSkill) => true;
    public virtual bool TargetHit(BattleChar Target) => false;
    public virtual void BattleStartDeck(List<Skill> Skills_Deck) { }
    public virtual void SkillUseHand(BattleChar Target) { }
    public virtual void SkillUseSingle(Skill SkillD, List<BattleChar> Targets) { }
    public virtual void SkillUseSingleAfter(Skill SkillD, List<BattleChar> Targets) { }
    public virtual void AttackEffectSingle(BattleChar hit, SkillParticle SP, int DMG, int Heal) { }
    public virtual void SkillKill(SkillParticle SP) { }
    public virtual void DiscardSingle(bool Click) { }
    public virtual void UseWaste() { }
}

public class Skill
{
    public GDESkillData MySkill;
    public BattleChar Master;
    public List<Skill_Extended> AllExtendeds = new List<Skill_Extended>();
    public bool FreeUse, isExcept, PlusHit, Fatal, Track, IgnoreTaunt;
    public int UsedApNum;
    int ap, counting;

    public Skill() { }

    public int AP { get => ap + AllExtendeds.Sum(e => e.APChange); set => ap = value; }

    public int Counting { get => counting + AllExtendeds.Where(e => e.CountingExtedned).Sum(e => e.Counting); set => counting = value; }

    public bool NotCount => MySkill.NotCount;

    public bool IsDamage => MySkill.Effect_Target.DMG_Per > 0 || MySkill.Effect_Target.DMG_Base > 0 || AllExtendeds.Any(e => e.SkillBasePlus.Target_BaseDMG > 0);

    /// <summary>The damage before the user's and the target's changes.</summary>
    public int TargetDamage => (int)((Master?.GetStat.atk ?? 0) * MySkill.Effect_Target.DMG_Per / 100f) + MySkill.Effect_Target.DMG_Base + AllExtendeds.Sum(e => e.SkillBasePlus.Target_BaseDMG);

    /// <summary>A card made from data, with the classes its entry names.</summary>
    public static Skill TempSkill(string key, BattleChar master = null, BattleTeam team = null)
    {
        var s = new Skill { MySkill = new GDESkillData(key), Master = master };
        s.ap = s.MySkill.UseAp;
        s.counting = s.MySkill.Counting;
        foreach (var name in s.MySkill.Extendeds)
        {
            var e = GDEStore.CreateClass<Skill_Extended>(name);
            e.Name = name;
            s.ExtendedAdd(e);
        }
        return s;
    }

    public void ExtendedAdd(Skill_Extended e)
    {
        AllExtendeds.Add(e);
        if (e.MySkill != null) return;
        e.MySkill = this;
        e.BChar = Master;
        e.Init();
    }

    public void ExtendedAdd_Battle(Skill_Extended e) => ExtendedAdd(e);

    public Skill_Extended ExtendedFind_DataName(string name) => AllExtendeds.Find(e => e.Name == name);

    public void ExtendedDelete_Dataname(string name) => ExtendedDelete(name);

    public void ExtendedDelete(string name) => AllExtendeds.RemoveAll(e => e.Name == name);

    /// <summary>Takes the card out of the hand and both piles.</summary>
    public void Delete(bool b = false)
    {
        var team = BattleSystem.instance.AllyTeam;
        team.Skills.Remove(this);
        team.Skills_Deck.Remove(this);
        team.Skills_UsedDeck.Remove(this);
    }

    /// <summary>The text shown for the card: its description through each extended.</summary>
    public string ShowDescription()
    {
        var text = MySkill.Description;
        foreach (var e in AllExtendeds.ToList()) text = e.DescExtended(text);
        return text;
    }
}

public class BattleChar
{
    public enum GETBUFFTYPE { DEBUFF, CC, DOT }

    public class ChineHeal { }

    public int HP;
    public Character Info;
    public BattleTeam MyTeam;
    public bool IsDead;
    public Stat BaseStat = new Stat();
    public PerStat BasePerStat = new PerStat();
    public List<Buff> Buffs = new List<Buff>();
    public Passive_Char Passive;
    public List<EquipBase> Equips = new List<EquipBase>();
    public string AttackSkill;

    public int Overload { get; set; }

    public BattleSystem BattleInfo => BattleSystem.instance;

    bool Ally => BattleSystem.instance != null && MyTeam == BattleSystem.instance.AllyTeam;

    IEnumerable<(Stat, PerStat)> Mods()
    {
        foreach (var b in Buffs) yield return (b.PlusStat, b.PlusPerStat);
        foreach (var e in Equips) yield return (e.PlusStat, e.PlusPerStat);
        if (Ally)
        {
            foreach (var r in PlayData.Relics()) yield return (r.PlusStat, r.PlusPerStat);
        }
    }

    /// <summary>Base stats plus every buff, equipment and relic; max HP by its percentage.</summary>
    public Stat GetStat
    {
        get
        {
            var s = new Stat();
            s.Add(BaseStat);
            foreach (var (st, _) in Mods()) s.Add(st);
            s.maxhp = s.maxhp * (100 + Per.MaxHP) / 100;
            return s;
        }
    }

    public PerStat Per
    {
        get
        {
            var p = new PerStat();
            p.Add(BasePerStat);
            foreach (var (_, ps) in Mods()) p.Add(ps);
            return p;
        }
    }

    /// <summary>Buffs, passive and equipment: the objects that IP_ calls reach.</summary>
    public IEnumerable<object> Objects()
    {
        foreach (var b in Buffs.ToList()) yield return b;
        if (Passive != null) yield return Passive;
        foreach (var e in Equips) yield return e;
    }

    public Buff BuffAdd(string key, BattleChar User, bool hide = false, int PlusPer = 0, bool CantResist = false, int LifeTime = -1, bool view = false)
    {
        if (IsDead) return null;
        var b = BuffReturn(key);
        if (b != null)
        {
            if (b.StackNum < b.BuffData.MaxStack) b.StackNum++;
            b.Usestate_L = User;
            b.LifeTime = LifeTime > 0 ? LifeTime : b.BuffData.LifeTime;
            b.Init();
        }
        else
        {
            b = GDEStore.Create<Buff>(key);
            b.BuffData = new GDEBuffData(key);
            b.BChar = this;
            b.Usestate_F = b.Usestate_L = User;
            b.StackNum = 1;
            b.LifeTime = LifeTime > 0 ? LifeTime : b.BuffData.LifeTime;
            Buffs.Add(b);
            b.Init();
            b.BuffOneAwake();
        }
        BattleSystem.Call<IP_BuffAdd>(BattleSystem.instance.All(), o => o.Buffadded(User, this, b));
        return b;
    }

    public bool BuffFind(string key, bool b = false) => BuffReturn(key) != null;

    public Buff BuffReturn(string key, bool b = false) => Buffs.Find(x => x.BuffData.Key == key);

    public void BuffRemove(string key, bool b = false) => BuffReturn(key)?.SelfDestroy();

    public List<Buff> GetBuffs(GETBUFFTYPE type, bool a, bool b) => Buffs.FindAll(x =>
        type == GETBUFFTYPE.DEBUFF ? x.BuffData.Debuff
        : type == GETBUFFTYPE.CC ? x.BuffData.BuffTag.Key == GDEItemKeys.BuffTag_CrowdControl
        : x.BuffData.BuffTag.Key == "DOT");

    public void Damage(BattleChar User, int Dmg, bool Cri = false, bool Pain = false, bool NODEF = false, int PlusPenetration = 0, bool Dodge = false, bool NOEFFECT = false, bool IgnoreHeal = false)
        => TakeDamage(User, Dmg, Cri, Pain, NODEF, null);

    /// <summary>
    /// The target's changes, defence unless NODEF, damage taken, barriers, IP_DamageTake on the
    /// target, then HP; IP_Hit (for a card's hit) on the target, IP_DealDamage on the dealer.
    /// </summary>
    internal int TakeDamage(BattleChar User, int dmg, bool cri, bool dot, bool nodef, SkillParticle sp)
    {
        if (IsDead) return 0;
        BattleSystem.Call<IP_DamageTakeChange>(Objects(), o => dmg = o.DamageTakeChange(User, dmg, cri, nodef, false));
        var st = GetStat;
        if (!nodef) dmg = (int)(dmg * (100 - st.def) / 100f);
        dmg = Math.Max(0, dmg + (int)st.DMGTaken);
        foreach (var b in Buffs.Where(b => b.BarrierHP > 0))
        {
            var absorbed = Math.Min(b.BarrierHP, dmg);
            b.BarrierHP -= absorbed;
            dmg -= absorbed;
        }
        bool nearDeath = BuffFind(GDEItemKeys.Buff_B_Neardeath);
        bool resist = false;
        BattleSystem.Call<IP_DamageTake>(Objects(), o => o.DamageTake(User, dmg, cri, ref resist, nodef, false, this));
        HP -= dmg;
        if (sp != null) BattleSystem.Call<IP_Hit>(Objects(), o => o.Hit(sp, dmg, cri));
        if (dmg > 0 && User != null) BattleSystem.Call<IP_DealDamage>(User.Objects(), o => o.DealDamage(this, dmg, cri, dot));
        HPChanged(false);
        if (HP > 0) BuffRemove(GDEItemKeys.Buff_B_Neardeath);
        else if (!Ally || nearDeath) Dead(false);
        else BuffAdd(GDEItemKeys.Buff_B_Neardeath, this);
        return dmg;
    }

    public void Heal(BattleChar User, float Amount, bool Cri = false, bool Force = false, ChineHeal chine = null)
    {
        if (IsDead) return;
        var per = User?.Per.Heal ?? 0;
        var st = GetStat;
        HP = Math.Min(st.maxhp, HP + (int)(Amount * (100 + per) / 100f * (100 + st.HEALTaken) / 100f));
        HPChanged(true);
        if (HP > 0) BuffRemove(GDEItemKeys.Buff_B_Neardeath);
    }

    void HPChanged(bool healed) => BattleSystem.Call<IP_HPChange>(BattleSystem.instance.All(), o => o.HPChange(this, healed));

    public void Dead(bool b = false)
    {
        if (IsDead) return;
        IsDead = true;
        BattleSystem.Call<IP_SomeOneDead>(BattleSystem.instance.All(), o => o.SomeOneDead(this));
    }

    public void ParticleOut(Skill SkillD, BattleChar Target) => BattleSystem.instance.Fire(SkillD, Target, false);

    public void ParticleOut(Skill Main, Skill SkillD, BattleChar Target) => ParticleOut(SkillD, Target);

    public static int CalculationResult(float stat, int per, int plus) => (int)(stat * per / 100f) + plus;
}

public class BattleEnemy : BattleChar { }

public class BattleTeam
{
    public List<BattleChar> Chars = new List<BattleChar>();
    public List<Skill> Skills = new List<Skill>();
    public List<Skill> Skills_Deck = new List<Skill>();
    public List<Skill> Skills_UsedDeck = new List<Skill>();
    public int AP;

    public List<BattleChar> AliveChars => Chars.FindAll(c => !c.IsDead);

    public int WaitCount { get; set; }

    public int DiscardCount { get; set; }

    /// <summary>Draws from the draw pile; an empty one takes the shuffled discard pile first.</summary>
    public void Draw(int num = 1)
    {
        for (int i = 0; i < num; i++)
        {
            if (Skills_Deck.Count == 0)
            {
                if (Skills_UsedDeck.Count == 0) return;
                Skills_Deck.AddRange(Skills_UsedDeck.Random(Skills_UsedDeck.Count));
                Skills_UsedDeck.Clear();
                BattleSystem.Call<IP_UsedDeckToDeck>(BattleSystem.instance.All(), o => Coroutines.Queue(o.UsedDeckToDeck()));
            }
            var s = Skills_Deck[0];
            Skills_Deck.RemoveAt(0);
            ToHand(s);
        }
    }

    void ToHand(Skill s)
    {
        Skills.Add(s);
        BattleSystem.Call<IP_Draw>(BattleSystem.instance.All(), o => Coroutines.Queue(o.Draw(s, false)));
    }

    public void Add(Skill s, bool b) => Skills.Add(s);

    /// <summary>Draws the first card of that character from the draw pile.</summary>
    public void CharacterDraw(BattleChar Char, object o = null)
    {
        var s = Skills_Deck.Find(x => x.Master == Char);
        if (s == null) return;
        Skills_Deck.Remove(s);
        ToHand(s);
    }
}

public class BattleSystem : MonoBehaviour
{
    public static BattleSystem instance;
    public BattleTeam AllyTeam = new BattleTeam();
    public BattleTeam EnemyTeam = new BattleTeam();
    public BattleChar DummyChar;
    public List<object> BattleValues = new List<object>();
    public int TurnNum;
    public bool BossBattle;
    public bool Ended;
    public SkillSelection Choice;
    bool settling;

    public List<BattleEnemy> EnemyList => EnemyTeam.AliveChars.OfType<BattleEnemy>().ToList();

    public T GetBattleValue<T>() where T : class => BattleValues.OfType<T>().LastOrDefault();

    public IEnumerator ForceAction(Skill SkillD, BattleChar Target, bool a, bool b, bool c, Skill d)
    {
        Fire(SkillD, Target, false);
        yield break;
    }

    public static void DelayInput(IEnumerator routine) => Coroutines.Queue(routine);

    public static void DelayInputAfter(IEnumerator routine) => Coroutines.QueueAfter(routine);

    /// <summary>Offers the cards and waits until the player picks one (Choice.Pick).</summary>
    public static IEnumerator I_OtherSkillSelect(List<Skill> Skills, SkillButton.SkillClickDel Del, string Title, bool a, bool b, bool c, bool d, bool e)
    {
        var sel = new SkillSelection { Skills = Skills, Del = Del, Title = Title };
        instance.Choice = sel;
        while (!sel.Done) yield return sel;
    }

    internal static void Call<T>(IEnumerable<object> objects, Action<T> call)
    {
        foreach (var o in objects.ToList())
        {
            if (o is Buff b && !b.BChar.Buffs.Contains(b)) continue;
            if (o is T t) call(t);
        }
    }

    /// <summary>Every living character's objects, then the party's relics.</summary>
    internal IEnumerable<object> All()
    {
        foreach (var c in AllyTeam.AliveChars.Concat(EnemyTeam.AliveChars))
        {
            foreach (var o in c.Objects()) yield return o;
        }
        foreach (var r in PlayData.Relics()) yield return r;
    }

    /// <summary>Starts a battle: the party against the named enemies, then the first turn.</summary>
    public static BattleSystem Begin(params string[] enemies)
    {
        Coroutines.Clear();
        var bs = instance = new BattleSystem();
        bs.DummyChar = new BattleChar { Info = new Character { KeyData = "DummyChar" }, MyTeam = bs.AllyTeam, BaseStat = Stat.From(GDEStore.Get("DummyChar")["Stat"]?.AsObject()) };
        foreach (var c in PlayData.TSavedata.Party) bs.AddAlly(c);
        foreach (var key in enemies) bs.AddEnemy(key);
        foreach (var ally in bs.AllyTeam.Chars)
        {
            foreach (var n in GDEStore.Get(ally.Info.KeyData)["Skills"]?.AsArray() ?? new JsonArray()) bs.AllyTeam.Skills_Deck.Add(Skill.TempSkill((string)n, ally, bs.AllyTeam));
        }
        foreach (var key in PlayData.TSavedata.LucySkills) bs.AllyTeam.Skills_Deck.Add(Skill.TempSkill(key, bs.DummyChar, bs.AllyTeam));
        bs.AllyTeam.Skills_Deck = bs.AllyTeam.Skills_Deck.Random(bs.AllyTeam.Skills_Deck.Count);
        foreach (var s in bs.AllyTeam.Skills_Deck.ToList())
        {
            foreach (var e in s.AllExtendeds.ToList()) e.BattleStartDeck(bs.AllyTeam.Skills_Deck);
        }
        Call<IP_BattleStart_Ones>(bs.All(), o => o.BattleStart(bs));
        bs.PlayerTurn();
        return bs;
    }

    void AddAlly(Character c)
    {
        var d = GDEStore.Get(c.KeyData);
        var bc = new BattleChar { Info = c, MyTeam = AllyTeam, BaseStat = Stat.From(d["Stat"]?.AsObject()) };
        AllyTeam.Chars.Add(bc);
        if (d["Passive"] != null)
        {
            bc.Passive = GDEStore.CreateClass<Passive_Char>((string)d["Passive"]);
            bc.Passive.BChar = bc;
            bc.Passive.Init();
        }
        foreach (var item in c.Equip.OfType<Item_Equip>())
        {
            item.ItemScript.BChar = bc;
            item.ItemScript.MyChar = c;
            item.ItemScript.Init();
            bc.Equips.Add(item.ItemScript);
        }
        bc.HP = bc.GetStat.maxhp;
    }

    /// <summary>An enemy joins (with the difficulty's enemy stats): IP_EnemyAwake on all.</summary>
    public BattleEnemy AddEnemy(string key)
    {
        var d = GDEStore.Get(key);
        var e = new BattleEnemy { Info = new Character { KeyData = key, Ally = false }, MyTeam = EnemyTeam, BaseStat = Stat.From(d["Stat"]?.AsObject()), AttackSkill = (string)d["Attack"] };
        var rule = PlayData.TSavedata?.bMist?.RuleChange;
        if (rule != null)
        {
            e.BaseStat.Add(rule.EnemyStat);
            e.BasePerStat.Add(rule.EnemyPerStat);
        }
        e.HP = e.GetStat.maxhp;
        EnemyTeam.Chars.Add(e);
        Call<IP_EnemyAwake>(All(), o => o.EnemyAwake(e));
        return e;
    }

    /// <summary>Fires a card: hooks, each target's hit, the data's buffs, then the after hooks.</summary>
    internal void Fire(Skill s, BattleChar target, bool fromHand)
    {
        var user = s.Master;
        var exts = s.AllExtendeds.ToList();
        var other = user.MyTeam == AllyTeam ? EnemyTeam : AllyTeam;
        var targets = s.MySkill.Target.Key switch
        {
            "self" => new List<BattleChar> { user },
            "all_enemy" => other.AliveChars,
            "all_ally" => user.MyTeam.AliveChars,
            _ => new List<BattleChar> { target ?? user },
        };
        if (fromHand)
        {
            foreach (var e in exts) e.SkillUseHand(target);
            AllyTeam.Skills.Remove(s);
        }
        Call<IP_SkillUse_User>(user.Objects(), o => o.SkillUse(s, targets));
        foreach (var e in exts) e.SkillUseSingle(s, targets);
        foreach (var t in targets) Strike(s, t);
        foreach (var b in s.MySkill.Effect_Target.Buffs) targets.ForEach(t => t.BuffAdd(b.Key, user));
        foreach (var b in s.MySkill.Effect_Self.Buffs) user.BuffAdd(b.Key, user);
        foreach (var e in exts) e.SkillUseSingleAfter(s, targets);
        Call<IP_SkillUse_User_After>(user.Objects().Concat(s.AllExtendeds), o => o.SkillUseAfter(s));
    }

    void Strike(Skill s, BattleChar t)
    {
        var user = s.Master;
        var et = s.MySkill.Effect_Target;
        var us = user.GetStat;
        if (t.IsDead) return;
        if (s.IsDamage)
        {
            if (!s.AllExtendeds.Any(e => e.TargetHit(t)) && Misc.Rng.Next(100) >= et.HIT + us.hit - t.GetStat.dod) return;
            bool cri = Misc.Rng.Next(100) < et.CRI + us.cri;
            int per = 100 + user.Per.Damage + s.AllExtendeds.Sum(e => e.PlusPerStat.Damage + e.PlusSkillPerStat.Damage);
            int dmg = s.TargetDamage * per / 100;
            Call<IP_DamageChange>(user.Objects(), o => dmg = o.DamageChange(s, t, dmg, ref cri, false));
            if (cri) dmg = (int)(dmg * (150 + us.PlusCriDmg) / 100f);
            var sp = new SkillParticle { SkillData = s, UseStatus = user };
            dmg = t.TakeDamage(user, dmg, cri, false, false, sp);
            Call<IP_SkillUse_Target>(user.Objects(), o => o.AttackEffect(t, sp, dmg, cri));
            foreach (var e in s.AllExtendeds.ToList()) e.AttackEffectSingle(t, sp, dmg, 0);
            if (t.IsDead) foreach (var e in s.AllExtendeds.ToList()) e.SkillKill(sp);
        }
        if (et.HEAL_Per > 0 || et.HEAL_Base > 0) t.Heal(user, us.atk * et.HEAL_Per / 100f + et.HEAL_Base);
    }

    /// <summary>After an action: coroutines run, the battle may end, then every FixedUpdate.</summary>
    public void Settle()
    {
        if (settling) return;
        settling = true;
        Coroutines.Run();
        foreach (var c in AllyTeam.AliveChars.Concat(EnemyTeam.AliveChars)) c.HP = Math.Min(c.HP, c.GetStat.maxhp);
        if (!Ended && (EnemyTeam.AliveChars.Count == 0 || AllyTeam.AliveChars.Count == 0)) EndBattle();
        var frame = AllyTeam.AliveChars.Concat(EnemyTeam.AliveChars).SelectMany(c => c.Buffs).Cast<object>()
            .Concat(PlayData.Relics()).Concat(AllyTeam.Skills.SelectMany(x => x.AllExtendeds));
        foreach (var o in frame.ToList())
        {
            try
            {
                (o as Buff)?.FixedUpdate();
                (o as PassiveItemBase)?.FixedUpdate();
                (o as Skill_Extended)?.FixedUpdate();
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }
        settling = false;
    }

    /// <summary>TurnNum+1, AP refilled, a draw, then IP_PlayerTurn on all.</summary>
    void PlayerTurn()
    {
        TurnNum++;
        var allies = AllyTeam.AliveChars;
        AllyTeam.AP = 3 + allies.Sum(c => c.GetStat.MPR);
        allies.ForEach(c => c.Overload = 0);
        AllyTeam.WaitCount = AllyTeam.DiscardCount = 1;
        AllyTeam.Draw(2 + allies.Sum(c => c.GetStat.PlusDraw));
        Call<IP_PlayerTurn>(All(), o => o.Turn());
        Settle();
    }

    /// <summary>Uses a card from the hand: false when it is not there or the AP falls short.</summary>
    public bool UseSkill(Skill s, BattleChar target)
    {
        if (Ended || !AllyTeam.Skills.Contains(s) || (!s.FreeUse && AllyTeam.AP < s.AP)) return false;
        s.UsedApNum = s.FreeUse ? 0 : Math.Max(0, s.AP);
        AllyTeam.AP -= s.UsedApNum;
        s.Master.Overload++;
        Fire(s, target, true);
        if (!s.isExcept && !s.MySkill.Except && !s.MySkill.Disposable) AllyTeam.Skills_UsedDeck.Add(s);
        Settle();
        return true;
    }

    public void Wait()
    {
        AllyTeam.WaitCount--;
        Call<IP_WaitButton>(All(), o => o.UseWaitButton());
        Settle();
    }

    public void Discard(Skill s)
    {
        AllyTeam.DiscardCount--;
        AllyTeam.Skills.Remove(s);
        AllyTeam.Skills_UsedDeck.Add(s);
        foreach (var e in s.AllExtendeds.ToList()) e.DiscardSingle(true);
        Call<IP_Discard>(All(), o => o.Discard(true, s, false));
        Settle();
    }

    /// <summary>
    /// IP_TurnEnd, each living enemy without a stun attacks (a taunt's user first), lifetimes count
    /// down and DOTs tick, then the next player turn.
    /// </summary>
    public void EndTurn()
    {
        Call<IP_TurnEnd>(All(), o => o.TurnEnd());
        Settle();
        foreach (var e in EnemyTeam.AliveChars)
        {
            if (Ended || e.IsDead || e.AttackSkill == null || e.GetBuffs(BattleChar.GETBUFFTYPE.CC, false, false).Count > 0) continue;
            var taunt = e.Buffs.OfType<B_Taunt>().FirstOrDefault(b => !b.Usestate_L.IsDead);
            Fire(Skill.TempSkill(e.AttackSkill, e, EnemyTeam), taunt?.Usestate_L ?? AllyTeam.AliveChars.Random(), false);
            Settle();
        }
        if (Ended) return;
        foreach (var c in AllyTeam.AliveChars.Concat(EnemyTeam.AliveChars))
        {
            foreach (var b in c.Buffs.ToList())
            {
                if (b.PlusDamageTick > 0) c.Damage(b.Usestate_F, b.PlusDamageTick * b.StackNum, false, true, true);
                if (b is Common_Buff_Rest r) r.TurnUpdate();
                else b.Countdown();
            }
        }
        Settle();
        if (!Ended) PlayerTurn();
    }

    public void EndBattle()
    {
        Ended = true;
        Call<IP_BattleEnd>(All(), o => o.BattleEnd());
    }
}
