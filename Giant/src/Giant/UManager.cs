/*
 * Sets up a mod's units and assets. Init first calls LoadAsset, which loads the embedded bundle
 * under the key "giants" and registers its weapons, props, unit bases and sound categories with
 * the game. Init then builds pooled copies of stock moves, a weapon, a projectile and a humanoid
 * base, creates a faction and two units, and loads GiantMoves and GiantFluid from the bundle.
 * EditBlueprint acts only on the blueprint named "艾伦野鸽". It clothes that unit and builds a larger
 * "进击的巨人" blueprint, then attaches a pooled copy of GiantMoves whose UnitSpawner spawns it.
 * EditBlueprint reads GiantMoves and the pool keys "巨人踩踏" and "巨人走路", so Init must have run before
 * it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.IO;
using GiantContent;
using Landfall.TABS;
using HarmonyLib;
using DM;
using SLMA;
using FhpSLib;

using static GiantContent.GiantContentDatas;
using static FhpSLib.HelpLibrary;
using static SLMA.SLMATool;
using static SLMA.SLMALoader;

namespace Giant
{
    public static class UManager
    {
        public static string modname = "Giant";
        public static string modder = "NorriRo";
        /// <summary>
        /// Assigned only near the end of Init, from the "giants" bundle. EditBlueprint copies it
        /// into the pool, so until Init has run, that copy is made from a null source.
        /// </summary>
        public static GameObject GiantMoves { get; set; }
        /// <summary>
        /// Loaded in Init from the same bundle and at the same point as GiantMoves, after LoadAsset
        /// has registered that bundle.
        /// </summary>
        public static GameObject GiantFluid { get; set; }
        static string com;
        public static void SetRiders(this UnitBlueprint me, UnitBlueprint[] riders) { s.SetField(me, "Riders", riders); }
        /// <summary>
        /// Matches on the exact entity name; every other blueprint leaves unchanged. Each matching
        /// call builds a new "进击的巨人" blueprint and adds another "野鸽变身" pool entry, so this work
        /// repeats for every call on that unit.
        /// </summary>
        public static void EditBlueprint(UnitBlueprint unit, LandfallContentDatabase db)
        {
            if (unit.Entity.Name == "艾伦野鸽")
            {
                unit.health = 500f;
                unit.movementSpeedMuiltiplier = 2f;
                // The fourteen props here line up by index with the fourteen PropItemData entries
                // below. Adding, removing or reordering a prop needs the matching data entry moved
                // with it.
                unit.m_props = new GameObject[] { (GameObject)SDic["clothes"]["Medieval_CalfArmor002"], (GameObject)SDic["clothes"]["Pirate_Shirt004"],
                    (GameObject)SDic["clothes"]["WW_GrenadeBelt001"], (GameObject)SDic["clothes"]["Pirate_Jacket001"],
                    (GameObject)SDic["clothes"]["Ancient_Hair001"],(GameObject)SDic["clothes"]["wilnyl_hair001"], (GameObject)SDic["clothes"]["Halloween_cape001"],
                    (GameObject)SDic["clothes"]["ottomanian_scarf001"], (GameObject)SDic["clothes"]["ottomanian_torso001"], (GameObject)SDic["clothes"]["Ancient_Skirt001"],
                    (GameObject)SDic["clothes"]["asia_chukonu_armor001"], (GameObject)SDic["clothes"]["legacy_blowdart_pants001"],
                    (GameObject)SDic["clothes"]["Good_TimeNinjaShoes001"],(GameObject)SDic["clothes"]["Western_pants001"]};
                // In every entry, m_colors and m_isTeamColor have the same length, one flag per
                // color. The third entry (WW_GrenadeBelt001) has the four colors 62,62,-1,63 and
                // four false flags. All offsets are zero and all scales are one.
                unit.m_propData = new PropItemData[]
                {
                new PropItemData(){m_colors = new int[]{53,53 }, m_isTeamColor = new bool[]{false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{62 }, m_isTeamColor = new bool[]{false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{62,62,-1,63 }, m_isTeamColor = new bool[]{false,false,false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{62,62 }, m_isTeamColor = new bool[]{false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{53}, m_isTeamColor = new bool[]{false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{53}, m_isTeamColor = new bool[]{false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{19,19,44 }, m_isTeamColor = new bool[]{false,false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{19 }, m_isTeamColor = new bool[]{false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{62,62,53,74, 52}, m_isTeamColor = new bool[]{false,false,false,false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{53,53,53}, m_isTeamColor = new bool[]{false,false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{54 }, m_isTeamColor = new bool[]{false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{53,53,43 }, m_isTeamColor = new bool[]{false,false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{53,53 }, m_isTeamColor = new bool[]{false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{43 }, m_isTeamColor = new bool[]{false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                };

                // Unlike the CreateUnit calls in Init, this call passes no faction. The new
                // blueprint is reached only through the spawner set up at the end of this block.
                UnitBlueprint unit2 = CreateUnit("进击的巨人");
                unit2.health = 4000f;
                // The base size and both random bounds are all scaled by 2.8, so the random range
                // grows with the base. A range of 0.9 to 1.1 would become 2.52 to 3.08.
                unit2.sizeMultiplier *= 2.8f;
                unit2.maxSizeRandom *= 2.8f;
                unit2.minSizeRandom *= 2.8f;
                // Animation speed is multiplied onto the current value, while movement speed, mass
                // and attack speed below replace whatever was set before.
                unit2.animationMultiplier *= 1.2f;
                unit2.movementSpeedMuiltiplier = 5f;
                unit2.massMultiplier = 10f;
                // The same pooled GiantPunch prefab fills both hands.
                unit2.RightWeapon = (GameObject)SDic["weapons"]["GiantPunch"];
                unit2.LeftWeapon = (GameObject)SDic["weapons"]["GiantPunch"];
                unit2.attackSpeedMultiplier = 10;
                // Holds two copies of "巨人踩踏" and two of "巨人走路", fetched by key. Init creates both
                // keys, so renaming a key here or there must be done in both places.
                unit2.objectsToSpawnAsChildren = new GameObject[] { SLMA.UPool.MyPool.GetObject("巨人踩踏"), SLMA.UPool.MyPool.GetObject("巨人踩踏"), SLMA.UPool.MyPool.GetObject("巨人走路"), SLMA.UPool.MyPool.GetObject("巨人走路") };
                // The second fourteen-prop list, again matched index by index with the
                // PropItemData entries that follow.
                unit2.m_props = new GameObject[]{(GameObject)SDic["clothes"]["Ancient_ChestArmor002"], (GameObject)SDic["clothes"]["Medieval_CalfArmor002"],
                (GameObject)SDic["clothes"]["Crusader_Knight_KneeArmor"], (GameObject)SDic["clothes"]["SkeletonSuit001"], (GameObject)SDic["clothes"]["Vlad_Pantsandshoes001"],
                 (GameObject)SDic["clothes"]["SkullMask002"],(GameObject)SDic["clothes"]["Halloween_Vampire_hair002"],(GameObject)SDic["clothes"]["SpawnEyes_Ghost"],
                  (GameObject)SDic["clothes"]["Mask001"],(GameObject)SDic["clothes"]["Medieval_ShoulderPad003"],(GameObject)SDic["clothes"]["davinci_hair001"],
                  (GameObject)SDic["clothes"]["Asia_Armor002"],(GameObject)SDic["clothes"]["misc_artemis_hair001"],(GameObject)SDic["clothes"]["Viking_Shirt003"]};
                // The eighth entry, SpawnEyes_Ghost, takes four -1 colors. Every other entry uses
                // only the values 60, 49 and 40.
                unit2.m_propData = new PropItemData[]
                {
                new PropItemData(){m_colors = new int[]{60,60,60,60 }, m_isTeamColor = new bool[]{false,false,false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{60,60 }, m_isTeamColor = new bool[]{false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{60,60,60 }, m_isTeamColor = new bool[]{false,false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{60,60 }, m_isTeamColor = new bool[]{false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors =new int[]{60,60,60 }, m_isTeamColor = new bool[]{false,false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{60,40 }, m_isTeamColor = new bool[]{false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{60,49,60 }, m_isTeamColor = new bool[]{false,false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{-1,-1,-1,-1 }, m_isTeamColor = new bool[]{false,false,false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{60}, m_isTeamColor = new bool[]{false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{60}, m_isTeamColor = new bool[]{false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{49}, m_isTeamColor = new bool[]{false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                       new PropItemData(){m_colors = new int[]{60,60 }, m_isTeamColor = new bool[]{false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{49,49,49 }, m_isTeamColor = new bool[]{false,false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)},
                new PropItemData(){m_colors = new int[]{60,60,60 }, m_isTeamColor = new bool[]{false,false,false},
                m_positionOffset=new Vector3(0,0,0),m_scale=new Vector3(1,1,1)}
                };
                // Copies GiantMoves into the pool under "野鸽变身". The UnitSpawner inside that copy
                // is then pointed at the freshly built blueprint.
                GameObject hen = SLMA.UPool.MyPool.AddObject("野鸽变身",GiantMoves,true,HideFlags.DontSave,null,0,false);
                hen.GetComponentInChildren<UnitSpawner>().unitBlueprint = unit2;
                // transferHp is switched off on the same spawner that received unit2.
                hen.GetComponentInChildren<UnitSpawner>().transferHp = false;
                // Replaces any children the blueprint already had, rather than adding to them, so
                // this object is its only spawned child.
                unit.objectsToSpawnAsChildren = new GameObject[] { hen };
            }
        }
        public static void EditClothes(GameObject cloth, CharacterItem item, PropItemData data, Unit unit, int index, LandfallContentDatabase db)
        {
        }
        public static void EditProjectiles(GameObject proj, ProjectileHit projhit, Unit unit, LandfallContentDatabase db)
        {
        }
        public static void EditCombatMoves(GameObject move, int index, Unit unit,LandfallContentDatabase db)
        {

        }
        public static void CodeAfterSpawn(Unit unit, LandfallContentDatabase db)
        {

        }
        public static void Init(LandfallContentDatabase db)
        {
            // Must come first: the next line reads the "giants" bundle, which LoadAsset registers.
            LoadAsset();
            AssetBundle bundle = GiantContentDatas.GetAssetBundle("giants");
            // Each of these three entries is created only when its key is missing from the pool,
            // so a second Init leaves them as they are. The walk move is a Hover copy with
            // flightForce lowered to 0.01.
            if (!SLMA.UPool.MyPool.GetObject("巨人走路")) SLMA.UPool.MyPool.AddObject("巨人走路", (GameObject)SDic["moves"]["Hover"], true, HideFlags.DontSave, null, -6, false).GetComponentInChildren<Wings>().flightForce = 0.01f;
            // The stomp copy keeps its GiantFootStomp setup, but its DodgeMove is disabled.
            if (!SLMA.UPool.MyPool.GetObject("巨人踩踏")) SLMA.UPool.MyPool.AddObject("巨人踩踏", (GameObject)SDic["moves"]["GiantFootStomp"], true, HideFlags.DontSave, null, -4, true).GetComponentInChildren<DodgeMove>().enabled = false;
            if (!SLMA.UPool.MyPool.GetObject("巨人咬"))
            {
                GameObject bite = SLMA.UPool.MyPool.AddObject("巨人咬", (GameObject)SDic["moves"]["Vampirebite"], true, HideFlags.DontSave, null, -5, true);
                DodgeMove DM1 = bite.GetComponent<DodgeMove>();
                // The original bite move keeps one third of its force and now pushes toward the
                // target. DM2 to DM4 copy this reduced force and the same curve, so they must be
                // built after these two lines.
                DM1.moves[0].force /= 3;
                DM1.moves[0].forceDirection = CombatMoveDataInstance.ForceDirection.TowardTarget;
                // DM2, DM3 and DM4 each hold one auto-aimed move, for the jaw, head and torso in
                // that order. Each is hidden and not saved with the scene.
                DodgeMove DM2 = bite.AddComponent<DodgeMove>(); DM2.hideFlags = HideFlags.HideAndDontSave; DM2.moves = new CombatMoveDataInstance[] { new CombatMoveDataInstance() { rigidbodyToMove = CombatMoveDataInstance.RigidBodyToMove.Jaw, forceDirection = CombatMoveDataInstance.ForceDirection.ExternalAutoAim, force = DM1.moves[0].force, forceCurve = DM1.moves[0].forceCurve } };
                DodgeMove DM3 = bite.AddComponent<DodgeMove>(); DM3.hideFlags = HideFlags.HideAndDontSave; DM3.moves = new CombatMoveDataInstance[] { new CombatMoveDataInstance() { rigidbodyToMove = CombatMoveDataInstance.RigidBodyToMove.Head, forceDirection = CombatMoveDataInstance.ForceDirection.ExternalAutoAim, force = DM1.moves[0].force, forceCurve = DM1.moves[0].forceCurve } };
                DodgeMove DM4 = bite.AddComponent<DodgeMove>(); DM4.hideFlags = HideFlags.HideAndDontSave; DM4.moves = new CombatMoveDataInstance[] { new CombatMoveDataInstance() { rigidbodyToMove = CombatMoveDataInstance.RigidBodyToMove.Torso, forceDirection = CombatMoveDataInstance.ForceDirection.ExternalAutoAim, force = DM1.moves[0].force, forceCurve = DM1.moves[0].forceCurve } };
                bite.name = "giantbite";
                bite.hideFlags = HideFlags.HideAndDontSave;
                // Unity's Destroy takes effect at the end of the frame, so the component is still
                // attached while the lines below run.
                GameObject.Destroy(bite.GetComponent<VapireBite>());
                ConditionalEvent conditionalEvent = bite.GetComponent<ConditionalEvent>();
                // Replaces every existing event with a single event that has two conditions, a
                // constant test and a FacesTarget test at 1.1. Its move list is DM1, then DM3
                // (head), then DM2 (jaw).
                conditionalEvent.events = new ConditionalEventInstance[] { new ConditionalEventInstance() { conditions = new EventCondition[] { new EventCondition() { valueType = EventCondition.ValueType.Constant, value = 1, conditionType = EventCondition.ConditionType.Greater }, new EventCondition() { value = 1.1f, conditionType = EventCondition.ConditionType.FacesTarget } }, moves = new Move[] { DM1, DM3, DM2 } } };
            }
            // The faction is shared by both units created below.
            Faction faction = CreateFaction("巨人", null, null, 1145144);
            UnitBlueprint serumUnit = CreateUnit("巨人血清", null, faction);
            // Unlike the three moves above, the gun, serum and base entries below are added on
            // every Init with no check for existing keys.
            GameObject Gun = SLMA.UPool.MyPool.AddObject("血清枪", (GameObject)SDic["weapons"]["Vss"], true, HideFlags.DontSave, null, -1, true);
            // The serum projectile is a bow-arrow copy with a SpinalFluid component added.
            GameObject serum = SLMA.UPool.MyPool.AddObject("血清", (GameObject)SDic["projectiles"]["P_Bow"], true, HideFlags.DontSave, null, -2, true);
            serum.AddComponent<SpinalFluid>();
            // With magSize 1, each shot empties the magazine. The gun then goes through its
            // cooldown of 10 and counter of 10 before it fires again, and each shot spawns the
            // serum projectile.
            Gun.GetComponentInChildren<RangeWeapon>().internalCooldown = 10; Gun.GetComponentInChildren<RangeWeapon>().internalCounter = 10;
            Gun.GetComponentInChildren<RangeWeapon>().magSize = 1; Gun.GetComponentInChildren<RangeWeapon>().ObjectToSpawn = serum;
            GameObject giantBase = SLMA.UPool.MyPool.AddObject("Giant", (GameObject)SDic["bases"]["Humanoid"],true,HideFlags.DontSave,null,-3,true);
            
            // The base loses its TeamColor component before its materials are replaced below.
            GameObject.Destroy(giantBase.GetComponentInChildren<TeamColor>());
            // Reading materials in Unity returns a new array, so changing its elements would not
            // reach the renderer. A full array is built and assigned back instead.
            foreach (var r in giantBase.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                List<Material> woodMaterials = new List<Material>();
                // One wood material is added per existing slot, so slot counts are kept: a
                // renderer with three materials gets three copies of the wood material.
                foreach (var mat in r.materials) woodMaterials.Add((Material)SDic["materials"]["M_Renaissance_Wood001"]);
                r.materials = woodMaterials.ToArray();
            }
            
            // These assignments happen only after LoadAsset has registered "giants", which is why
            // EditBlueprint depends on Init having run.
            GiantMoves = bundle.LoadAsset<GameObject>("巨人变身");
            GiantFluid = bundle.LoadAsset<GameObject>("巨人脊髓液");
            serumUnit.RightWeapon = Gun;
            // This is the blueprint that EditBlueprint later matches by name and turns into the
            // transforming unit.
            CreateUnit("艾伦野鸽", null, faction);
            
        }
        public static void EditWeapons(GameObject weapon, Team team, Unit unit, MeleeWeapon melee, RangeWeapon range, LandfallContentDatabase db)
        { 
        }
        /// <summary>
        /// Loads the bundle from the embedded resource "giant" and registers it as "giants". It
        /// then hooks that bundle's contents into the game's lookup tables, sound bank and content
        /// refresh.
        /// </summary>
        public static void LoadAsset()
        {
            AssetBundle bundle;
            // The bundle reads its assets from this stream, so the stream stays open with it.
            Stream bundleStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("giant");
            bundle = AssetBundle.LoadFromStream(bundleStream);
            GiantContentDatas.AddAssetBundle("giants", bundle);
            // Logs every asset in the bundle, of any type, as a warning before anything is
            // registered.
            foreach (UnityEngine.Object i in GiantContentDatas.GetAssetBundle("giants").LoadAllAssets<UnityEngine.Object>())
                GiantContentDatas.Tools.Debug.LogWarning("load:" + i);
            // The weapon, prop and unit checks below are independent ifs, so one object that
            // carries several of these components is registered in each matching table.
            foreach (GameObject game in GiantContentDatas.GetAssetBundle("giants").LoadAllAssets<GameObject>())
            {
                
                // Registers a weapon only when its GUID is not yet in HelpLibrary's weapon map. It
                // is added there and, through reflection, to the private m_nonStreamableAssets
                // dictionary of the database's AssetLoader. Dictionary.Add throws if the GUID is
                // already present in either map.
                if (game.GetComponent<WeaponItem>() && !HelpLibrary.m_weapons.ContainsKey(game.GetComponent<WeaponItem>().Entity.GUID))
                {
                    GiantContentDatas.Tools.Debug.LogError("Weapon:" + game.name);
                    Dictionary<DatabaseID, GameObject> Weapons2 = HelpLibrary.m_weapons;
                    Weapons2.Add(game.GetComponentInChildren<WeaponItem>().Entity.GUID, game.gameObject);
                    HelpLibrary.m_weapons = Weapons2;
                    Dictionary<DatabaseID, UnityEngine.Object> Weapons3 = (Dictionary<DatabaseID, UnityEngine.Object>)typeof(AssetLoader).GetField("m_nonStreamableAssets", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ContentDatabase.Instance().AssetLoader);
                    Weapons3.Add(game.GetComponentInChildren<WeaponItem>().Entity.GUID, game.gameObject);
                    typeof(AssetLoader).GetField("m_nonStreamableAssets", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ContentDatabase.Instance().AssetLoader, Weapons3);
                    
                }
                // The same two-map registration as for weapons, keyed by the PropItem's GUID and
                // checked against the character-prop map.
                if (game.GetComponent<PropItem>()!=null && !HelpLibrary.m_characterProps.ContainsKey(game.GetComponent<PropItem>().Entity.GUID))
                {
                    GiantContentDatas.Tools.Debug.LogError("Prop:" + game.name);
                    Dictionary<DatabaseID, GameObject> Props = HelpLibrary.m_characterProps;
                    Props.Add(game.GetComponentInChildren<PropItem>().Entity.GUID, game.gameObject);
                    HelpLibrary.m_characterProps = Props;
                    Dictionary<DatabaseID, UnityEngine.Object> Props2 = (Dictionary<DatabaseID, UnityEngine.Object>)typeof(AssetLoader).GetField("m_nonStreamableAssets", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ContentDatabase.Instance().AssetLoader);
                    Props2.Add(game.GetComponentInChildren<PropItem>().Entity.GUID, game.gameObject);
                    typeof(AssetLoader).GetField("m_nonStreamableAssets", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ContentDatabase.Instance().AssetLoader, Props2);
                }
                // Unit bases also go into GiantContentDatas.UnitBasesData.bases, and then into the
                // same two maps as weapons and props.
                if (game.GetComponent<Unit>() && !HelpLibrary.m_unitBases.ContainsKey(game.GetComponent<Unit>().Entity.GUID))
                {
                    GiantContentDatas.UnitBasesData.bases.Add(game.GetComponent<Unit>());
                    GiantContentDatas.Tools.Debug.LogError("Unit:" + game.name);
                    Dictionary<DatabaseID, GameObject> unitBases1 = HelpLibrary.m_unitBases;
                    unitBases1.Add(game.GetComponentInChildren<Unit>().Entity.GUID, game.gameObject);
                    HelpLibrary.m_unitBases = unitBases1;
                    Dictionary<DatabaseID, UnityEngine.Object> unitBases2 = (Dictionary<DatabaseID, UnityEngine.Object>)typeof(AssetLoader).GetField("m_nonStreamableAssets", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ContentDatabase.Instance().AssetLoader);
                    unitBases2.Add(game.GetComponentInChildren<Unit>().Entity.GUID, game.gameObject);
                    typeof(AssetLoader).GetField("m_nonStreamableAssets", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ContentDatabase.Instance().AssetLoader, unitBases2);
                }
            }
            // Arrays cannot grow, so each bank's categories are copied into a list together with
            // the live bank's categories. The combined list is then written back as a new array.
            // Categories are appended in bundle order after the existing ones.
            foreach (SoundBank soundBank in GiantContentDatas.GetAssetBundle("giants").LoadAllAssets<SoundBank>())
            {
                SoundBank soundBankService = ServiceLocator.GetService<SoundPlayer>().soundBank;
                List<SoundBankCategory> list = soundBankService.Categories.ToList<SoundBankCategory>();
                foreach (SoundBankCategory soundBankCategory in soundBank.Categories)
                {
                    list.Add(soundBankCategory);
                }
                soundBankService.Categories = list.ToArray();
            }
            // Asks the mod content loader to refresh its mod content, after all the registrations
            // above.
            ServiceLocator.GetService<Landfall.TABS.Workshop.CustomContentLoaderModIO>().QuickRefresh(Landfall.TABS.Workshop.WorkshopContentType.Mods, null);
            // Uses the local bundle returned by LoadFromStream, which is the same object
            // registered under "giants".
            Hiddens.LoadAssets(bundle);
            // Each call to LoadAsset creates another "SecretsCore" object carrying a
            // ScenesManager. DontSave keeps it out of saved scenes.
            GameObject Core = new GameObject();
            Core.name = "SecretsCore";
            Core.hideFlags = HideFlags.DontSave;
            Core.AddComponent<ScenesManager>();
        }
    }
}
