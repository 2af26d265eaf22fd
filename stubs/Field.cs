// Stand-in for the game's field: the run's save data, items, the party inventory, the store, the
// events on offer, an event's slots and buttons, and the item choice. Plain rules only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;

public class Misc
{
    /// <summary>The host's randomness; a test may seed it.</summary>
    public static System.Random Rng = new System.Random();

    public static float PerToNum(float num, float per) => num * per / 100f;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsFemale(string Key) => GDEStore.Has(Key) && ((bool?)GDEStore.Get(Key)["Female"] ?? false);
}

public class ItemBase
{
    public string itemkey;

    /// <summary>Makes an item from data: equipment, a relic or a consumable.</summary>
    public static ItemBase GetItem(string key, int count = 1)
    {
        switch ((string)GDEStore.Get(key)["Type"])
        {
            case "Equip":
                return new Item_Equip { itemkey = key, ItemScript = GDEStore.Create<EquipBase>(key) };
            case "Relic":
                var relic = new Item_Passive { itemkey = key, ItemScript = GDEStore.Create<PassiveItemBase>(key) };
                relic.ItemScript.Init();
                return relic;
            default:
                return new ItemBase { itemkey = key };
        }
    }

    /// <summary>The text shown for the item: its description through its script, as a card's.</summary>
    public string ShowDescription()
    {
        var desc = (string)GDEStore.Get(itemkey)["Description"] ?? "";
        return this is Item_Equip e ? e.ItemScript.DescExtended(desc) : this is Item_Passive p ? p.ItemScript.DescExtended(desc) : desc;
    }
}

public class Item_Equip : ItemBase
{
    public EquipBase ItemScript;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int Price() => (int?)GDEStore.Get(itemkey)["Price"] ?? 0;
}

public class Item_Passive : ItemBase
{
    public PassiveItemBase ItemScript;
}

public class Character
{
    public string KeyData;
    public int LV = 1;
    public bool Ally = true;
    public List<ItemBase> Equip = new List<ItemBase>();
}

public class RuleChange
{
    public Stat EnemyStat = new Stat();
    public PerStat EnemyPerStat = new PerStat();
}

public class Mist
{
    public int Level;
    public int Level3_Option;
    public RuleChange RuleChange = new RuleChange();
}

public class SaveData
{
    public int StageNum;
    public List<Character> Party = new List<Character>();
    public List<ItemBase> Passive_Itembase = new List<ItemBase>();
    public List<string> LucySkills = new List<string>();
    public Mist bMist;
}

public class PlayData
{
    public static SaveData TSavedata;

    public static List<GDESkillData> ALLSKILLLIST => GDEStore.Keys("Skill").Select(k => new GDESkillData(k)).ToList();

    /// <summary>A random key among the host's plain equipment.</summary>
    public static string GetEquipRandom(int tier) => Pool("Equip").Random();

    internal static List<string> Pool(string type) => GDEStore.Keys(type).Where(k => (bool?)GDEStore.Get(k)["Pool"] == true).ToList();

    internal static IEnumerable<PassiveItemBase> Relics() =>
        TSavedata?.Passive_Itembase.OfType<Item_Passive>().Select(r => r.ItemScript) ?? Enumerable.Empty<PassiveItemBase>();

    /// <summary>A new stage begins: IP_StageStart on the party's relics.</summary>
    public static void StageStart(int stageNum)
    {
        TSavedata.StageNum = stageNum;
        foreach (var r in Relics().OfType<IP_StageStart>().ToList()) r.StageStart();
    }
}

public class InventoryManager
{
    public List<ItemBase> InventoryItems = new List<ItemBase>();

    /// <summary>A relic joins the party's relics (EnableItem); anything else the inventory.</summary>
    public static void Reward(ItemBase item)
    {
        if (item is Item_Passive relic)
        {
            PlayData.TSavedata.Passive_Itembase.Add(relic);
            (relic.ItemScript as PassiveItem_EnableItem)?.EnableItem();
        }
        else
        {
            PartyInventory.InvenM.InventoryItems.Add(item);
        }
    }
}

public class PartyInventory
{
    public static InventoryManager InvenM;
}

public class FieldEventSelect
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<string> GetEventList() => PlayData.Pool("Event");
}

public class FieldStore
{
    public List<ItemBase> StoreItems = new List<ItemBase>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init() => StoreItems = PlayData.Pool("Equip").Select(k => ItemBase.GetItem(k)).ToList();
}

public class RandomEventUI
{
    public List<Button> ButtonList = new List<Button> { new Button(), new Button(), new Button() };
}

public class RandomEventBaseScript : MonoBehaviour
{
    public InventoryManager MyInven = new InventoryManager { InventoryItems = { null, null, null } };
    public RandomEventUI MyUI = new RandomEventUI();
    public string DisabledText;

    /// <summary>Opens an event by key: its class from data, three empty slots, three buttons.</summary>
    public static RandomEventBaseScript Open(string key) => GDEStore.Create<RandomEventBaseScript>(key);

    public void EventDisable(string text) => DisabledText = text;

    public virtual void UseButton1() { }
    public virtual void UseButton2() { }
    public virtual void UseButton3() { }
}

public class EffectView
{
    public static string LastText;

    public static void SimpleTextout(Transform transform, string text) => LastText = text;
}

public class UIManager
{
    public static UIManager inst = new UIManager();
    public GameObject SelectItemUI;

    UIManager()
    {
        SelectItemUI = new GameObject();
        SelectItemUI.AddComponent<SelectItemUI>();
    }

    /// <summary>A new active copy of the given window.</summary>
    public static GameObject InstantiateActive(GameObject prefab)
    {
        var copy = new GameObject();
        foreach (var c in prefab.Components) copy.AddComponent(c.GetType());
        return copy;
    }
}

public class SelectItemUI : MonoBehaviour
{
    public static SelectItemUI Current;
    public List<ItemBase> Items;
    Action<ItemBase> onPick;

    public void Init(List<ItemBase> items, Action<ItemBase> del)
    {
        Items = items;
        onPick = del;
        Current = this;
    }

    /// <summary>The player takes one of the offered items.</summary>
    public void Pick(int index)
    {
        Current = null;
        InventoryManager.Reward(Items[index]);
        onPick?.Invoke(Items[index]);
    }
}
