// Stand-in for the game's units (namespace Landfall.TABS and below): blueprints, items, factions, the
// unit database, the AI's unit state, the unit editor and the workshop loader. Not the game's code.
using System;
using System.Collections.Generic;
using System.Linq;
using DM;
using Landfall.TABS.AI;
using Landfall.TABS.AI.Components.Modifiers;
using Landfall.TABS.AI.Components.Tags;
using UnityEngine;

namespace Landfall.TABS
{
    public enum Team { Red, Blue }

    public record struct DatabaseID(int Value)
    {
        static int last;
        internal static DatabaseID NewID() => new DatabaseID(++last);
    }

    [Serializable]
    public class DatabaseEntity
    {
        public string Name;
        public DatabaseID GUID = DatabaseID.NewID();
        public Sprite SpriteIcon;
        public string UnlockKey;
    }

    public class Faction : ScriptableObject
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public UnitBlueprint[] Units = new UnitBlueprint[0];
    }

    /// <summary>The game's unit list and faction list.</summary>
    public class LandfallUnitDatabase : ScriptableObject
    {
        static LandfallUnitDatabase database;
        public List<UnitBlueprint> Units = new List<UnitBlueprint>();
        public List<Faction> Factions = new List<Faction>();
        public static LandfallUnitDatabase GetDatabase() => database ??= new LandfallUnitDatabase();
    }

    public class CharacterItem : MonoBehaviour
    {
        public enum UnitBaseRestrictions { None }
        public DatabaseEntity Entity = new DatabaseEntity();
    }

    public class WeaponItem : CharacterItem { }

    public class PropItem : CharacterItem
    {
        public UnitRig.GearType GearT;
    }

    [Serializable]
    public class PropItemData
    {
        public int[] m_colors = new int[0];
        public bool[] m_isTeamColor = new bool[0];
        public Vector3 m_positionOffset, m_scale = Vector3.one;
    }

    public class Unit : MonoBehaviour
    {
        public DataHandler data;
        public UnitBlueprint unitBlueprint;
        public Team Team;
        public UnitAPI api;
        public HoldingHandler holdingHandler;
        public DatabaseEntity Entity = new DatabaseEntity();
        public bool dead;
    }

    public class UnitBlueprint : ScriptableObject
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public GameObject UnitBase, RightWeapon, LeftWeapon;
        public GameObject[] m_props = new GameObject[0], objectsToSpawnAsChildren = new GameObject[0];
        public PropItemData[] m_propData = new PropItemData[0];
        public UnitBlueprint Mount;
        public bool forceNoRandomSize, holdinigWithTwoHands;
        public float health = 100, movementSpeedMuiltiplier = 1, animationMultiplier = 1, attackSpeedMultiplier = 1,
            massMultiplier = 1, sizeMultiplier = 1, minSizeRandom = 0.9f, maxSizeRandom = 1.1f;
        public int Cost = 100;
        public List<IMovementComponent> MovementComponents = new List<IMovementComponent>();
        public ITargetingComponent TargetingComponent;
        private UnitBlueprint[] Riders = new UnitBlueprint[0];
        private string deathRef, vocalRef;

        /// <summary>Builds a unit from this blueprint: its base, its rigs, the weapons in its hands, its
        /// props, its moves as children, size, health and team, then its riders. SLMA's hooks run where
        /// its patches would: on each weapon, prop and move, then after the spawn.</summary>
        public GameObject[] Spawn(Vector3 position, Quaternion rotation, Team team, float sizeMultiplier = 1f, object poolInfo = null)
        {
            var db = ContentDatabase.Instance().LandfallContentDatabase;
            var go = Instantiate(UnitBase, position, rotation);
            go.name = Entity.Name;
            var unit = go.GetComponent<Unit>();
            var data = unit.data = go.GetComponent<DataHandler>();
            unit.unitBlueprint = this;
            unit.Entity = Entity;
            unit.Team = data.team = team;
            unit.api = go.GetComponent<UnitAPI>();
            unit.holdingHandler = go.GetComponent<HoldingHandler>();
            data.health = health;
            data.healthHandler = new HealthHandler { unit = unit };
            data.weaponHandler = new WeaponHandler();
            var rigs = (data.allRigs = new RigidbodyHolder { AllRigs = go.GetComponentsInChildren<Rigidbody>() }).AllRigs;
            data.mainRig = rigs[0];
            (data.hip, data.torso, data.head) = (rigs[0].transform, rigs[1].transform, rigs[2].transform);
            go.transform.localScale = Vector3.one * (sizeMultiplier * this.sizeMultiplier * (forceNoRandomSize ? 1 : UnityEngine.Random.Range(minSizeRandom, maxSizeRandom)));
            foreach (var color in go.GetComponentsInChildren<TeamColor>()) color.SetTeamColor(team);
            var held = new List<GameObject>();
            SetWeapon(unit, team, RightWeapon, null, HoldingHandler.HandType.rightHand, rotation, held);
            SetWeapon(unit, team, LeftWeapon, null, HoldingHandler.HandType.leftHand, rotation, held);
            for (int i = 0; i < m_props.Length; i++)
            {
                var propData = i < m_propData.Length ? m_propData[i] : new PropItemData();
                var prop = Instantiate(m_props[i], go.transform);
                prop.transform.localPosition = propData.m_positionOffset;
                prop.transform.localScale = propData.m_scale;
                SLMA.GOSLMA.EditClothes?.Invoke(prop, prop.GetComponent<CharacterItem>(), propData, unit, i, db);
            }
            for (int i = 0; i < objectsToSpawnAsChildren.Length; i++)
                SLMA.GOSLMA.EditCombatMoves?.Invoke(Instantiate(objectsToSpawnAsChildren[i], go.transform), i, unit, db);
            unit.api.UpdateECSValues();
            SLMA.GOSLMA.CodeAfterSpawn?.Invoke(unit, db);
            return new[] { go }.Concat(Riders.SelectMany(r => r.Spawn(position, rotation, team, sizeMultiplier))).ToArray();
        }

        /// <summary>Puts a copy of the weapon in the unit's hand (a null weapon empties that hand); SLMA's
        /// EditWeapons runs on it.</summary>
        public GameObject SetWeapon(Unit unit, Team team, GameObject weapon, PropItemData propData, HoldingHandler.HandType hand, Quaternion rotation, List<GameObject> spawned)
        {
            var hands = unit.holdingHandler;
            Holdable holdable = null;
            if (weapon)
            {
                var copy = Instantiate(weapon, unit.data.mainRig.position, rotation, unit.transform);
                holdable = copy.GetComponent<Holdable>() ?? copy.AddComponent<Holdable>();
                spawned.Add(copy);
            }
            if (hand == HoldingHandler.HandType.rightHand) hands.rightObject = holdable;
            else hands.leftObject = holdable;
            if (!holdable) return null;
            if (hand == HoldingHandler.HandType.rightHand) hands.rightHandActivity = HoldingHandler.HandActivity.holding;
            else hands.leftHandActivity = HoldingHandler.HandActivity.holding;
            var w = holdable.gameObject;
            SLMA.GOSLMA.EditWeapons?.Invoke(w, team, unit, w.GetComponentInChildren<MeleeWeapon>(), w.GetComponentInChildren<RangeWeapon>(), ContentDatabase.Instance().LandfallContentDatabase);
            return w;
        }
    }
}

namespace Landfall.TABS.AI
{
    public class UnitAPI : MonoBehaviour
    {
        private bool m_isRangedUnit;
        /// <summary>The unit's live state, taken by UpdateECSValues.</summary>
        public bool IsRanged;
        public List<IMovementComponent> Movement = new List<IMovementComponent>();

        public void UpdateECSValues()
        {
            IsRanged = m_isRangedUnit;
            Movement = new List<IMovementComponent>(GetComponent<Unit>().unitBlueprint.MovementComponents);
        }
    }
}

namespace Landfall.TABS.AI.Components.Modifiers
{
    public interface IMovementComponent { }
    public struct KeepRangedDistance : IMovementComponent { }
    public struct KeepPreferredDistance : IMovementComponent { }
    public struct NeverStopRunning : IMovementComponent { }
}

namespace Landfall.TABS.AI.Components.Tags
{
    public interface ITargetingComponent { }
    public struct EnemyLeastWeightTargeting : ITargetingComponent { }
}

namespace Landfall.TABS.UnitEditor
{
    public class UnitEditorManager : MonoBehaviour
    {
        public UnitBaseWrapper[] UnitBases = new UnitBaseWrapper[0];

        public class UnitBaseWrapper
        {
            public UnitBlueprint UnitBaseBlueprint;
            public string BaseDisplayName;
            public Sprite BaseIcon;
            public CharacterItem.UnitBaseRestrictions UnitBaseRestriction;
        }
    }
}

namespace Landfall.TABS.Workshop
{
    public enum WorkshopContentType { Mods }

    public class CustomContentLoaderModIO
    {
        /// <summary>Takes the mod content that the asset loader holds into the content database's
        /// tables, then calls onDone.</summary>
        public void QuickRefresh(WorkshopContentType contentType, Action onDone)
        {
            var db = ContentDatabase.Instance().LandfallContentDatabase;
            foreach (var (id, asset) in ContentDatabase.Instance().AssetLoader.Assets)
                if (asset is GameObject go)
                {
                    db.TableFor(go)?.TryAdd(id, go);
                }
            onDone?.Invoke();
        }
    }
}
