// Stand-in for SLMA, the game's modding library: the content dictionary (SLMALoader.SDic), factions and
// units (SLMATool), the spawn hooks (GOSLMA), reflection helpers (s) and the object pool (UPool.MyPool).
// Not SLMA's code: written from what the plug-ins call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DM;
using Landfall.TABS;
using UnityEngine;

namespace SLMA
{
    public class SLMALoader
    {
        static SLMALoader instance;
        /// <summary>The game's content by category and name.</summary>
        public static Dictionary<string, Dictionary<string, object>> SDic = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>The first call fills SDic from the game's content; later calls return the same loader.</summary>
        public static SLMALoader GetInstance()
        {
            if (instance != null) return instance;
            var db = ContentDatabase.Instance().LandfallContentDatabase;
            Fill("weapons", db.m_weapons.Values);
            Fill("clothes", db.m_characterProps.Values);
            Fill("moves", db.m_combatMoves.Values);
            Fill("projectiles", db.m_projectiles.Values);
            Fill("bases", db.m_unitBases.Values);
            Fill("blueprints", LandfallUnitDatabase.GetDatabase().Units);
            Fill("explosions", Resources.FindObjectsOfTypeAll<Explosion>().Select(e => e.gameObject));
            Fill("effects", Resources.FindObjectsOfTypeAll<UnitEffectBase>().Select(e => e.gameObject));
            Fill("sprites", Resources.FindObjectsOfTypeAll<Sprite>());
            Fill("materials", Resources.FindObjectsOfTypeAll<Material>());
            return instance = new SLMALoader();
        }

        static void Fill(string category, IEnumerable<UnityEngine.Object> items)
        {
            var named = SDic[category] = new Dictionary<string, object>();
            foreach (var item in items) named[item.name] = item;
        }
    }

    public static class SLMATool
    {
        /// <summary>The factions made here, by name.</summary>
        public static Dictionary<string, object> SLMADic = new Dictionary<string, object>();

        public static Faction CreateFaction(string name, UnitBlueprint[] units = null, Sprite icon = null, int id = 0)
        {
            var faction = new Faction { name = name, Units = units ?? new UnitBlueprint[0] };
            faction.Entity.Name = name;
            faction.Entity.SpriteIcon = icon;
            if (id != 0) faction.Entity.GUID = new DatabaseID(id);
            SLMADic[name] = faction;
            LandfallUnitDatabase.GetDatabase().Factions.Add(faction);
            return faction;
        }

        /// <summary>A copy of baseUnit, or a new blueprint on the Humanoid base, named, put in the faction
        /// and in the game's unit list.</summary>
        public static UnitBlueprint CreateUnit(string name, UnitBlueprint baseUnit = null, Faction faction = null, Sprite icon = null)
        {
            var unit = baseUnit ? UnityEngine.Object.Instantiate(baseUnit) : new UnitBlueprint { UnitBase = (GameObject)SLMALoader.SDic["bases"]["Humanoid"] };
            unit.name = unit.Entity.Name = name;
            unit.Entity.SpriteIcon = icon;
            unit.Entity.GUID = DatabaseID.NewID();
            if (faction) faction.Units = faction.Units.Append(unit).ToArray();
            LandfallUnitDatabase.GetDatabase().Units.Add(unit);
            return unit;
        }

        public static void UnitCost(UnitBlueprint unit, int cost) => unit.Cost = cost;

        /// <summary>The game's list of that name, as an array.</summary>
        public static T[] super组<T>(string name) => ((IEnumerable)s.GetField(LandfallUnitDatabase.GetDatabase(), name)).Cast<T>().ToArray();
    }

    /// <summary>The hooks SLMA runs on spawned content; the stand-in game calls them where SLMA's patches would.</summary>
    public static class GOSLMA
    {
        public static Action<GameObject, Team, Unit, MeleeWeapon, RangeWeapon, LandfallContentDatabase> EditWeapons;
        public static Action<GameObject, CharacterItem, PropItemData, Unit, int, LandfallContentDatabase> EditClothes;
        public static Action<GameObject, int, Unit, LandfallContentDatabase> EditCombatMoves;
        public static Action<Unit, LandfallContentDatabase> CodeAfterSpawn;
        public static Action<GameObject, ProjectileHit, Unit, LandfallContentDatabase> EditProjectiles;
    }

    /// <summary>Fields by name, private ones too.</summary>
    public static class s
    {
        public static void SetField<T>(T obj, string field, object value) => Field(obj.GetType(), field).SetValue(obj, value);
        public static object GetField<T>(T obj, string field) => Field(obj.GetType(), field).GetValue(obj);

        static FieldInfo Field(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f) return f;
            throw new MissingFieldException(type.Name, name);
        }
    }
}

namespace SLMA.UPool
{
    public static class MyPool
    {
        static readonly Dictionary<string, GameObject> pool = new Dictionary<string, GameObject>();

        /// <summary>Keeps a copy of original under name, a prefab that takes no part in play, with the
        /// flags given; an item copy takes the icon and, unless 0, the id. The original stays as it was.</summary>
        public static GameObject AddObject(string name, GameObject original, bool dontDestroyOnLoad, HideFlags hideFlags, Sprite icon, int id, bool unused = false)
        {
            var copy = (GameObject)UnityEngine.Object.Copy(original, null, true);
            copy.name = name;
            copy.hideFlags = hideFlags;
            if (dontDestroyOnLoad) UnityEngine.Object.DontDestroyOnLoad(copy);
            if (copy.GetComponent<CharacterItem>() is CharacterItem item)
            {
                item.Entity.SpriteIcon = icon;
                if (id != 0) item.Entity.GUID = new DatabaseID(id);
            }
            return pool[name] = copy;
        }

        /// <summary>The copy kept under name, or null.</summary>
        public static GameObject GetObject(string name) => pool.TryGetValue(name, out var copy) ? copy : null;
    }
}
