/*
 * Turns a unit struck by a projectile into a giant copy of itself and holds the shared data that
 * this effect draws on. SpinalFluid.Start prepares modified combat-move objects in UPool once.
 * DoEffect then kills a qualifying target, clones and rescales its blueprint, attaches those
 * pooled moves and spawns the giant in the target's place and pose. Material choices come from the
 * static cmaterials table, read from SLMALoader.SDic. GiantContentDatas keeps named asset bundles,
 * including the one the transformation effect is loaded from, along with logging for developer
 * mode and secret unlocks grouped by scene.
 */
using Landfall.TABS;
using Landfall.TABS.AI.Components.Modifiers;
using Landfall.TABS.AI.Components.Tags;
using SLMA;
using UPool = SLMA.UPool;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpinalFluid : ProjectileHitEffect
{
    /// <summary>
    /// Returns false when the hit has no rigidbody or no Unit above it. It returns true both when
    /// the target is rejected and after a conversion.
    /// </summary>
    public override bool DoEffect(HitData hit)
    {
        if (!hit.rigidbody||!hit.rigidbody.gameObject.GetComponentInParent<Unit>())
            return false;
        var target = hit.rigidbody.gameObject.GetComponentInParent<Unit>();
        // Rejects targets that have no data, a size multiplier above 1.2 or health above 500, a
        // base that is neither the Humanoid nor the Halfling base, or that are dead or on the
        // projectile's own team. && binds tighter than ||, so the base test rejects a target only
        // when both comparisons differ. Example: a Halfling at size 1.0 with 100 health on the
        // other team passes every test.
        if (!target.data|| !(target.unitBlueprint.sizeMultiplier <= 1.2)|| !(target.data.health <= 500) || target.unitBlueprint.UnitBase != (GameObject)SLMALoader.SDic["bases"]["Humanoid"] && target.unitBlueprint.UnitBase != (GameObject)SLMALoader.SDic["bases"]["Halfling"] || target.dead || target.Team == GetComponentInChildren<TeamHolder>().team)
            return true;
        target.data.healthHandler.Die();
        // Instantiate produces a separate blueprint, so the multipliers below change only the
        // giant and leave the target's blueprint as it was.
        UnitBlueprint NewUnitBlueprint = Instantiate(target.unitBlueprint);
        NewUnitBlueprint.Entity.Name = "Giant" + target.unitBlueprint.Entity.Name;
        NewUnitBlueprint.Mount = null;
        // A single draw in [1.8, 2.21] scales the size, the random size range and the health
        // alike. With 2.0, a size multiplier of 1 becomes 2.
        var sizeFactor = UnityEngine.Random.Range(1.8f,2.21f);
        NewUnitBlueprint.sizeMultiplier *= sizeFactor;
        NewUnitBlueprint.maxSizeRandom *= sizeFactor;
        NewUnitBlueprint.minSizeRandom *= sizeFactor;
        NewUnitBlueprint.massMultiplier *= 3f;
        NewUnitBlueprint.movementSpeedMuiltiplier *= 1.25f;
        NewUnitBlueprint.attackSpeedMultiplier *= 5f;
        NewUnitBlueprint.animationMultiplier *= 1.12f;
        NewUnitBlueprint.RightWeapon = (GameObject)SLMALoader.SDic["weapons"]["MinoTaurGrab"];
        NewUnitBlueprint.LeftWeapon = (GameObject)SLMALoader.SDic["weapons"]["MinoTaurGrab"];
        // Each material slot of the pooled Giant base's skinned meshes is replaced by a random
        // entry from cmaterials, and the slot count stays the same.
        foreach (var item in UPool.MyPool.GetObject("Giant").GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            List<Material> mm = new List<Material>();
            foreach (var m in item.materials)
                mm.Add(cmaterials[UnityEngine.Random.Range(0, cmaterials.Length)]);
            item.materials = mm.ToArray();
        }
        NewUnitBlueprint.UnitBase = UPool.MyPool.GetObject("Giant");
        s.SetField<UnitBlueprint>(NewUnitBlueprint, "Riders", new UnitBlueprint[] { });
        NewUnitBlueprint.MovementComponents = new List<IMovementComponent>
		{
			new NeverStopRunning()
		};
        NewUnitBlueprint.TargetingComponent = new EnemyLeastWeightTargeting();
        s.SetField<UnitBlueprint>(NewUnitBlueprint, "deathRef", s.GetField<UnitBlueprint>((UnitBlueprint)SLMALoader.SDic["blueprints"]["UNIT_ANCIENT_MINOTAUR"], "deathRef"));
        s.SetField<UnitBlueprint>(NewUnitBlueprint, "vocalRef", s.GetField<UnitBlueprint>((UnitBlueprint)SLMALoader.SDic["blueprints"]["UNIT_ANCIENT_MINOTAUR"], "vocalRef"));
        // Health is 90 percent of the original blueprint's health, scaled by sizeFactor: 100
        // health with a factor of 2.0 gives 100 × 0.9 × 2.0 = 180.
        NewUnitBlueprint.health = target.unitBlueprint.health * 0.9f * sizeFactor;
        NewUnitBlueprint.holdinigWithTwoHands = false;
        List<GameObject> objs = new List<GameObject>();
        // The blueprint's existing child objects are kept, and the three pooled moves from Start
        // plus the two SkeletonGiant damage moves are appended. The pooled moves depend on Start
        // having added them to UPool first.
        objs = NewUnitBlueprint.objectsToSpawnAsChildren.ToList();
        objs.Add(UPool.MyPool.GetObject("巨人咬"));
        objs.Add(UPool.MyPool.GetObject("巨人踩踏"));
        objs.Add(UPool.MyPool.GetObject("巨人走路"));
        objs.Add((GameObject)SLMALoader.SDic["moves"]["SkeletonGiant_Damage_L"]);
        objs.Add((GameObject)SLMALoader.SDic["moves"]["SkeletonGiant_Damage_R"]);
        NewUnitBlueprint.objectsToSpawnAsChildren = objs.ToArray();
        NewUnitBlueprint.m_props = target.unitBlueprint.m_props;
        // The giant spawns for the team opposite the target's, at the main rig's position and
        // rotation; only the first spawned object is used.
        GameObject go = NewUnitBlueprint.Spawn(target.data.mainRig.position, target.data.mainRig.rotation, target.Team == Team.Red ? Team.Blue : Team.Red, 1f, null)[0];
        // The transformation effect prefab comes from the bundle registered as giants in
        // GiantContentDatas.
        Instantiate(GiantContent.GiantContentDatas.GetAssetBundle("giants").LoadAsset<GameObject>("变身特效"),target.data.mainRig.position,target.data.mainRig.rotation);
        Unit u = go.GetComponentInChildren<Unit>();
        var targetRigs = target.data.allRigs.AllRigs;
        var giantRigs = u.data.allRigs.AllRigs;
        // Copies each rig's rotation and velocity by index so the giant carries on the target's
        // pose and motion. This relies on both rig arrays listing matching parts in the same
        // order, with the target having at least as many entries.
        for (int i = 0; i < giantRigs.Length; i++)
        {
            giantRigs[i].transform.rotation = targetRigs[i].transform.rotation;
            giantRigs[i].velocity = targetRigs[i].velocity;
        }
        // Adds random torso and hip scaling for each giant, on top of sizeFactor.
        u.data.torso.transform.localScale *= UnityEngine.Random.Range(0.9f, 1.556f);
        u.data.hip.transform.localScale *= UnityEngine.Random.Range(0.8f, 1.756f);
        // Of the props copied from m_props, only armour and hats survive; every other gear type is
        // destroyed.
        foreach (var item in go.GetComponentsInChildren<PropItem>())
        {
            if (item.GearT != UnitRig.GearType.Armor && item.GearT != UnitRig.GearType.Hat)
                Destroy(item.gameObject);
        }
        foreach (var i in go.GetComponentsInChildren<TeamColor>())
        {
            // The colours follow the target's original team, even though the giant was spawned for
            // the other side.
            i.SetTeamColor(target.Team);
        }
        // The original is destroyed only after its rigs have been read above.
        Destroy(target.gameObject);
        return true;
    }
    /// <summary>
    /// Filled when SpinalFluid is first used. Each key must already exist in SLMALoader.SDic,
    /// otherwise the dictionary indexer throws during type initialisation.
    /// </summary>
    public static Material[] cmaterials= {
        (Material)SLMALoader.SDic["materials"]["M_Tribal_Wood001"],
        (Material)SLMALoader.SDic["materials"]["M_Ancient_Ballista_Wood001"],
        (Material)SLMALoader.SDic["materials"]["M_aztek_wood02"],
        (Material)SLMALoader.SDic["materials"]["M_Medieval_Wood001"],
        (Material)SLMALoader.SDic["materials"]["M_Renaissance_Wood001"],
        (Material)SLMALoader.SDic["materials"]["M_Viking_Axe002_Wood"],
        (Material)SLMALoader.SDic["materials"]["M_Ancient_Ballista_Wood004"],
        (Material)SLMALoader.SDic["materials"]["M_Ancient_Spear001_Wood"],
        (Material)SLMALoader.SDic["materials"]["Lion_fur"],
        (Material)SLMALoader.SDic["materials"]["M_AK47_Wood001_Scratch"],
        (Material)SLMALoader.SDic["materials"]["M_BulletProofVest006_Detail001"],
        (Material)SLMALoader.SDic["materials"]["M_Asia_Wood002"],

    };
    /// <summary>
    /// Each pooled move is built only when its key is missing, so repeated Start calls reuse the
    /// existing entries.
    /// </summary>
    public void Start()
    {
        if (!UPool.MyPool.GetObject("巨人走路")) 
            UPool.MyPool.AddObject("巨人走路", (GameObject)SLMALoader.SDic["moves"]["Hover"], true, HideFlags.DontSave, null, -6, false).GetComponentInChildren<Wings>().flightForce = 0.01f;
        if (!UPool.MyPool.GetObject("巨人踩踏")) 
            UPool.MyPool.AddObject("巨人踩踏", (GameObject)SLMALoader.SDic["moves"]["GiantFootStomp"], true, HideFlags.DontSave, null, -4, true).GetComponentInChildren<DodgeMove>().enabled = false;
        if (!UPool.MyPool.GetObject("巨人咬"))
        {
            var bites = UPool.MyPool.AddObject("巨人咬", (GameObject)SLMALoader.SDic["moves"]["Vampirebite"], true, HideFlags.DontSave, null, -5, true);
            var DodgeMove = bites.GetComponent<DodgeMove>();
            // The bite's force is cut to a third and turned backward before the copies below read
            // it, so every added move shares the reduced force: an original 300 becomes 100
            // everywhere.
            DodgeMove.moves[0].force /= 3;
            DodgeMove.moves[0].forceDirection = CombatMoveDataInstance.ForceDirection.Backward;
            // The extra DodgeMove components push the right lower arm, the left lower arm and all
            // rigidbodies in world direction, using the bite's force curve.
            var DodgeMove2 = bites.AddComponent<DodgeMove>();
            DodgeMove2.hideFlags = HideFlags.HideAndDontSave;
            DodgeMove2.moves = new CombatMoveDataInstance[] {
                            new CombatMoveDataInstance(){
                                rigidbodyToMove = CombatMoveDataInstance.RigidBodyToMove.LowerArmR,
                                forceDirection = CombatMoveDataInstance.ForceDirection.World,
                                force = DodgeMove.moves[0].force,
                                forceCurve  = DodgeMove.moves[0].forceCurve},
                        };
            var DodgeMove3 = bites.AddComponent<DodgeMove>();
            DodgeMove3.hideFlags = HideFlags.HideAndDontSave;
            DodgeMove3.moves = new CombatMoveDataInstance[] {
                            new CombatMoveDataInstance(){
                                rigidbodyToMove = CombatMoveDataInstance.RigidBodyToMove.LowerArmL,
                                forceDirection = CombatMoveDataInstance.ForceDirection.World,
                                force = DodgeMove.moves[0].force,
                                forceCurve  = DodgeMove.moves[0].forceCurve},
                        };
            var DodgeMove4 = bites.AddComponent<DodgeMove>();
            DodgeMove4.hideFlags = HideFlags.HideAndDontSave;
            DodgeMove4.moves = new CombatMoveDataInstance[] {
                            new CombatMoveDataInstance(){
                                rigidbodyToMove = CombatMoveDataInstance.RigidBodyToMove.All,
                                forceDirection = CombatMoveDataInstance.ForceDirection.World,
                                force = DodgeMove.moves[0].force,
                                forceCurve  = DodgeMove.moves[0].forceCurve},
                        };
            bites.name = "giantbite";
            bites.hideFlags = HideFlags.HideAndDontSave;
            // The vampire bite behaviour itself is removed, leaving the movement components on the
            // object.
            UnityEngine.Object.Destroy(bites.GetComponent<VapireBite>());
            var conditionalEvent = bites.GetComponent<ConditionalEvent>();
            // Replaces the conditional event with a single entry that carries a
            // distance-greater-than-1 condition and a second condition. The entry fires the
            // original move, then the left-arm move, then the right-arm move.
            conditionalEvent.events = new ConditionalEventInstance[] {
                            new ConditionalEventInstance() {
                                conditions = new EventCondition[] {
                                    new EventCondition
                                    {
                                        valueType = EventCondition.ValueType.Distance,
                                        value = 1f,
                                        conditionType = EventCondition.ConditionType.Greater,

                                    },
										new EventCondition
                                    		{
                                        		value = 1.1f,
                                        		conditionType = EventCondition.ConditionType.Never,

                                    		}
                                },
                                moves = new Move[] {
                                    DodgeMove,
									DodgeMove3,
									DodgeMove2
                                }
                            },
							
						};
        }
    }
}
namespace GiantContent
{
	public static class GiantContentDatas
    {
        public static Dictionary<string, AssetBundle> bundlepools = new Dictionary<string, AssetBundle>();
        public static bool Dev_mode = false;
        /// <summary>
        /// Returns null for a null name or an unregistered one instead of throwing.
        /// </summary>
        public static AssetBundle GetAssetBundle(string name) {
            if (name == null)return null;
            if (bundlepools.ContainsKey(name))
            {
                return bundlepools[name];
            }
            return null;
        }
        public static void AddAssetBundle(string name, AssetBundle bundle)
        {
            if (name == null||bundle==null) return;
            // A duplicate name is stored under the name plus "-". Adding giants twice yields
            // giants and giants-, and a third add throws because giants- already exists.
            if (bundlepools.ContainsKey(name))
            {
                bundlepools.Add(name+"-", bundle);
                return;
            }
            bundlepools.Add(name, bundle);
        }

        public static class Tools
        {
            public static class Debug
            {
                /// <summary>
                /// All three log methods stay silent unless Dev_mode is true, but their arguments
                /// are still evaluated.
                /// </summary>
                public static void Log(object con)
                {
                    if (Dev_mode)
                        UnityEngine.Debug.Log(con);
                }
                public static void LogWarning(object con)
                {
                    if (Dev_mode)
                        UnityEngine.Debug.LogWarning(con);
                }
                public static void LogError(object con)
                {
                    if (Dev_mode)
                        UnityEngine.Debug.LogError(con);
                }
            }
        }
        public static class Hiddens
        {

            public static List<SecretUnlock> unlocks= new List<SecretUnlock>();
            public static List<string> scences= new List<string>();
            public static Dictionary<string, GameObject[]> secrets= new Dictionary<string, GameObject[]>();
            /// <summary>
            /// Collects every GameObject in the bundle that has a SecretUnlock. Names must take the
            /// form scene#object: Level#Relic is registered under scene Level and the object is
            /// renamed Relic. A name without a separator makes name[1] throw.
            /// </summary>
            public static void LoadAssets(AssetBundle bundle)
            {
                
                Tools.Debug.Log(bundle.name);
                Tools.Debug.Log(bundle.LoadAllAssets<SecretUnlock>().Length);
                foreach (var currentObject in bundle.LoadAllAssets<GameObject>()){
                    if (currentObject.GetComponent<SecretUnlock>())
                    {
                        var currentUnlock = currentObject.GetComponent<SecretUnlock>();
                        unlocks.Add(currentUnlock);
                        Tools.Debug.Log(currentUnlock.gameObject.name);
                        var name = currentUnlock.gameObject.name.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
                        currentUnlock.gameObject.name = name[1];
                        if (!scences.Contains(name[0]))
                            scences.Add(name[0]);
						// Each scene's array grows by copying it to a list and back for every
						// unlock added.
						if (secrets.ContainsKey(name[0]))
						{
							var sceneSecrets = secrets[name[0]].ToList();
							sceneSecrets.Add(currentUnlock.gameObject);
							secrets[name[0]] = sceneSecrets.ToArray();
						}
						else
							secrets.Add(name[0], new GameObject[]{currentUnlock.gameObject});
						
                    }
                }
            }
        }

        public static class UnitBasesData
        {
            public static List<Unit> bases= new List<Unit>();
        }
    }
}
