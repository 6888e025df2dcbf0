// Stand-in for the game itself: its start (Game.Start), its services (ServiceLocator, the save loader,
// the sound player), the content database (namespace DM) and its content, read from content.txt, and the
// unit creator scene. Not the game's code: the plainest form that lets the plug-ins run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DM;
using Landfall.TABS;
using Landfall.TABS.UnitEditor;
using Landfall.TABS.Workshop;
using UnityEngine;
using UnityEngine.SceneManagement;

public interface ISaveLoaderService
{
    bool HasUnlockedSecret(string key);
}

public class SaveLoader : ISaveLoaderService
{
    public readonly HashSet<string> unlockedSecrets = new HashSet<string>();
    public bool HasUnlockedSecret(string key) => unlockedSecrets.Contains(key);
}

[Serializable]
public class SoundBankCategory
{
    public string CategoryName;
}

public class SoundBank : ScriptableObject
{
    public SoundBankCategory[] Categories = new SoundBankCategory[0];
}

public class SoundPlayer : MonoBehaviour
{
    public SoundBank soundBank;
}

public class ServiceLocator : MonoBehaviour
{
    static readonly List<object> services = new List<object>();
    public static T GetService<T>() => services.OfType<T>().FirstOrDefault();

    /// <summary>The services come up on the game's first frame.</summary>
    void Start()
    {
        var sound = gameObject.AddComponent<SoundPlayer>();
        sound.soundBank = new SoundBank { name = "Game", Categories = new[] { new SoundBankCategory { CategoryName = "Units" } } };
        services.AddRange(new object[] { new SaveLoader(), sound, new CustomContentLoaderModIO() });
    }
}

public static class Game
{
    /// <summary>Starts the game: its content and the ServiceLocator object, whose services appear on the
    /// first frame.</summary>
    public static void Start()
    {
        ContentDatabase.instance = new ContentDatabase();
        LoadContent();
        var locator = new GameObject("ServiceLocator");
        UnityEngine.Object.DontDestroyOnLoad(locator);
        locator.AddComponent<ServiceLocator>();
        // Unity's SceneManager has no such field and loads scenes that are built into the player
        // or come from asset bundles; in this stub, a scene's root objects are whatever BuildScene
        // returns for its name.
        SceneManager.build = BuildScene;
    }

    static void LoadContent()
    {
        var db = ContentDatabase.Instance().LandfallContentDatabase;
        var loader = ContentDatabase.Instance().AssetLoader;
        var byName = new Dictionary<string, UnityEngine.Object>();
        using var stream = typeof(Game).Assembly.GetManifestResourceStream("content");
        foreach (var line in new StreamReader(stream).ReadToEnd().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
        {
            var p = line.Split('|');
            if (p[0] == "sprites") byName[p[1]] = new Sprite { name = p[1] };
            else if (p[0] == "materials") byName[p[1]] = new Material(Shader.Find("Standard")) { name = p[1] };
            else if (p[0] == "blueprints") byName[p[1]] = Blueprint(p, byName);
            else
            {
                var go = AssetBundle.Asset(p[1], p[2]);
                byName[p[1]] = go;
                var entity = go.GetComponent<CharacterItem>()?.Entity ?? go.GetComponent<Unit>()?.Entity ?? new DatabaseEntity();
                var table = p[0] switch { "weapons" => db.m_weapons, "clothes" => db.m_characterProps, "bases" => db.m_unitBases, "moves" => db.m_combatMoves, "projectiles" => db.m_projectiles, _ => null };
                if (table == null) continue;
                table[entity.GUID] = go;
                loader.Assets[entity.GUID] = go;
            }
        }
        GameObject Get(string name) => (GameObject)byName[name];
        foreach (var r in db.m_weapons.Values.Select(w => w.GetComponent<RangeWeapon>()).Where(r => r)) r.ObjectToSpawn = Get("P_Winchester");
        Get("Leg_WizardStaff").GetComponent<RangeWeapon>().ObjectToSpawn = Get("E_Leg_WizardThrow_Spell");
        var missile = Get("P_MagicMissile").GetComponent<MoveTransformMissile>();
        missile.upTarget = missile.transform.GetChild(0);
        missile.upForceOverRange = new AnimationCurve(new Keyframe(0, 0), new Keyframe(10, 1));
        missile.upForceOverTimes = new AnimationCurve(new Keyframe(0, 1), new Keyframe(2, 0));
        missile.dragOverTime = new AnimationCurve(new Keyframe(0, 0.1f), new Keyframe(1, 0.5f));
        missile.forceOverTime = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 2));
        var witches = Get("Move_Spawn_witches");
        // Unity's UnityEvent has no AddPersistentListener at run time, only AddListener, and its
        // persistent listeners come from serialized data or the editor-only UnityEventTools; this
        // stub instead wires the delayed event in code, so that it calls this object's
        // UnitSpawner.Spawn.
        witches.GetComponent<DelayEvent>().delayedEvent.AddPersistentListener(witches.GetComponent<UnitSpawner>(), nameof(UnitSpawner.Spawn));
        foreach (var dodge in db.m_combatMoves.Values.SelectMany(m => m.GetComponentsInChildren<DodgeMove>()))
            dodge.moves = new[] { new CombatMoveDataInstance { force = 3000, forceCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0)) } };
    }

    /// <summary>A blueprint line: blueprints|name|base|right weapon|left weapon|props|moves|death sound|voice.</summary>
    static UnitBlueprint Blueprint(string[] p, Dictionary<string, UnityEngine.Object> byName)
    {
        string Part(int i) => p.Length > i ? p[i] : "";
        GameObject[] Get(int i) => Part(i).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(n => (GameObject)byName[n]).ToArray();
        var blueprint = new UnitBlueprint { name = p[1], UnitBase = Get(2)[0], RightWeapon = Get(3).FirstOrDefault(), LeftWeapon = Get(4).FirstOrDefault(), m_props = Get(5), objectsToSpawnAsChildren = Get(6) };
        blueprint.Entity.Name = p[1];
        SLMA.s.SetField(blueprint, "deathRef", Part(7));
        SLMA.s.SetField(blueprint, "vocalRef", Part(8));
        LandfallUnitDatabase.GetDatabase().Units.Add(blueprint);
        return blueprint;
    }

    /// <summary>The unit creator scene holds a UnitEditorManager with the game's unit bases and a weapon
    /// cell for each game weapon; other scenes start empty.</summary>
    static GameObject[] BuildScene(string name)
    {
        if (name != "UnitCreator_GamepadUI") return new GameObject[0];
        var db = ContentDatabase.Instance().LandfallContentDatabase;
        var wobbler = LandfallUnitDatabase.GetDatabase().Units.First(u => u.name == "CustomWobbler");
        var editor = new GameObject("UnitEditor");
        editor.AddComponent<UnitEditorManager>().UnitBases = db.m_unitBases.Values
            .Select(b => new UnitEditorManager.UnitBaseWrapper { BaseDisplayName = b.name, UnitBaseBlueprint = wobbler }).ToArray();
        var roots = new List<GameObject> { editor };
        foreach (var weapon in db.m_weapons.Values)
        {
            var cell = new GameObject("Cell " + weapon.name);
            var c = cell.AddComponent<UnitEditorWeaponCell>();
            c.Item = weapon.GetComponent<CharacterItem>();
            c.weaponTypeIcon = cell.AddComponent<UnityEngine.UI.Image>();
            cell.AddComponent<UnityEngine.UI.Button>();
            cell.AddComponent<ScaleJiggleAnimation>();
            roots.Add(cell);
        }
        return roots.ToArray();
    }
}

namespace DM
{
    public class ContentDatabase
    {
        internal static ContentDatabase instance;
        public static ContentDatabase Instance() => instance;
        public LandfallContentDatabase LandfallContentDatabase = new LandfallContentDatabase();
        public AssetLoader AssetLoader = new AssetLoader();
    }

    /// <summary>The game's tables of content by DatabaseID.</summary>
    public class LandfallContentDatabase
    {
        internal Dictionary<DatabaseID, GameObject> m_weapons = new Dictionary<DatabaseID, GameObject>(), m_characterProps = new Dictionary<DatabaseID, GameObject>(),
            m_unitBases = new Dictionary<DatabaseID, GameObject>(), m_combatMoves = new Dictionary<DatabaseID, GameObject>(), m_projectiles = new Dictionary<DatabaseID, GameObject>();

        /// <summary>The table a weapon, prop or unit base belongs in; null for anything else.</summary>
        internal Dictionary<DatabaseID, GameObject> TableFor(GameObject go) =>
            go.GetComponent<WeaponItem>() ? m_weapons : go.GetComponent<PropItem>() ? m_characterProps : go.GetComponent<Unit>() ? m_unitBases : null;
    }

    public class AssetLoader
    {
        private Dictionary<DatabaseID, UnityEngine.Object> m_nonStreamableAssets = new Dictionary<DatabaseID, UnityEngine.Object>();
        internal Dictionary<DatabaseID, UnityEngine.Object> Assets => m_nonStreamableAssets;
    }
}
