/*
 * Builds the custom faction and unit, and holds the edits applied to that unit's parts, all driven
 * by Loader's coroutine. Loader calls Init once, after SLMALoader is ready. Init loads the
 * embedded asset bundle, registers it when Loader.BundleMode is true, then creates the faction and
 * the unit. When BundleMode is false, Loader instead subscribes the Edit methods and
 * CodeAfterSpawn to GOSLMA events and passes every loaded UnitBlueprint through EditBlueprint.
 * Each of these methods acts only when the blueprint name equals "unit name", the name given to
 * CreateUnit in Init, so renaming the unit means changing every check.
 */
using SLMA;
namespace Neon_Weapons
{
    //a class to trigger when the game has launched
    public static class UManager
    {
        public static string modname = "Neon Weapons";
        public static string modder = "SampleModder";
        static string com; //debug message
        public static void SetRiders(Landfall.TABS.UnitBlueprint me, Landfall.TABS.UnitBlueprint[] riders) => SLMA.s.SetField(me, "Riders", riders);
        public static void EditBlueprint(Landfall.TABS.UnitBlueprint unit, DM.LandfallContentDatabase db)
        {
            if (unit.Entity.Name == "unit name")
            {
                unit.health = 114.514f;
                unit.holdinigWithTwoHands = false;
                SLMATool.UnitCost(unit, 320);
                // Both hands take the same prefab from SDic's weapons table, which fits
                // holdinigWithTwoHands being set to false just above.
                unit.RightWeapon = (UnityEngine.GameObject)SLMALoader.SDic["weapons"]["M16 - Automatic"];
                unit.LeftWeapon = (UnityEngine.GameObject)SLMALoader.SDic["weapons"]["M16 - Automatic"];
                // Takes index 2 of what SLMATool.super组 returns for "Units", so that result needs
                // at least three entries.
                SetRiders(unit, new Landfall.TABS.UnitBlueprint[] { SLMATool.super组<Landfall.TABS.UnitBlueprint>("Units")[2] });
            }
        }
        public static void EditClothes(UnityEngine.GameObject cloth, Landfall.TABS.CharacterItem item, Landfall.TABS.PropItemData data, Landfall.TABS.Unit unit, int index, DM.LandfallContentDatabase db)
        {
            UnityEngine.Debug.Log("Hey");
            if (unit.unitBlueprint.Entity.Name == "unit name")
            {
                // Collects every Renderer type under the cloth, unlike EditWeapons, which only
                // collects MeshRenderer. Each one's whole material array is replaced by a single
                // neon green material.
                UnityEngine.Renderer[] Renderers = cloth.GetComponentsInChildren<UnityEngine.Renderer>();
                foreach (UnityEngine.Renderer r in Renderers) r.materials = new UnityEngine.Material[] { (UnityEngine.Material)SLMALoader.SDic["materials"]["Glow_Neon_Green_143734"] };
            }
        }
        public static void EditProjectiles(UnityEngine.GameObject proj, ProjectileHit projhit, Landfall.TABS.Unit unit, DM.LandfallContentDatabase db)
        {
            // Multiplies the current scale, so a projectile at (1,1,1) becomes (3,3,3).
            if (unit.unitBlueprint.Entity.Name == "unit name")
                proj.transform.localScale *= 3;
        }

        public static void EditCombatMoves(UnityEngine.GameObject move, int index, Landfall.TABS.Unit unit, DM.LandfallContentDatabase db)
        {
            // Only moves[0] of the DodgeMove gets the new force curve, so its moves array must
            // hold at least one entry. The curve's keys run from time 0 to time 8 and end at force
            // 0.
            if (unit.unitBlueprint.Entity.Name == "unit name")
                if (move.GetComponentInChildren<DodgeMove>())
                    move.GetComponentInChildren<DodgeMove>().moves[0].forceCurve = new UnityEngine.AnimationCurve(
                        new UnityEngine.Keyframe(0, 1),
                        new UnityEngine.Keyframe(1, -2),
                        new UnityEngine.Keyframe(2, 5),
                        new UnityEngine.Keyframe(6, -16),
                        new UnityEngine.Keyframe(8, 00)
                        );
        }
        public static void CodeAfterSpawn(Landfall.TABS.Unit unit, DM.LandfallContentDatabase db)
        {
            // Doubles the head's current scale, so (1,1,1) becomes (2,2,2).
            if (unit.unitBlueprint.Entity.Name == "unit name")
                unit.data.head.localScale *= 2;
        }
        public static void Init(DM.LandfallContentDatabase db)
        {
            com = "Bundle Mod Init";
            UnityEngine.AssetBundle my;
            // Reads the resource embedded in this assembly under the name "my". The bundle is
            // loaded before the BundleMode check, so it exists in both modes but is registered
            // only in bundle mode.
            System.IO.Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("my");
            my = UnityEngine.AssetBundle.LoadFromStream(manifestResourceStream);
            // The stream stays open: the bundle reads its assets from it when they are loaded.
            if (Loader.BundleMode)
            {
                // Adds the bundle under the key "my" and sets Dev_mode before LoadAssetBundle is
                // called with that same key.
                FhpSLib.BundleModCore.SLMABundleMod md = FhpSLib.BundleModCore.SLMABundleMod.CreatSLMABundleMod("TestMod", "0.0.1");
                md.AddAssetBundle("my", my);
                md.Dev_mode = true;
                md.LoadAssetBundle("my");
            }

            com = "——————————Fations and Units——————————";
            // CreateUnit below looks up SLMADic with this same faction name string, so the two
            // names must stay equal and this call must come first.
            SLMATool.CreateFaction("faction name", null, null, 212);
            //test Unit 
            SLMATool.CreateUnit("unit name", (Landfall.TABS.UnitBlueprint)SLMALoader.SDic["blueprints"]["UNIT_ASIA_MONKEY_KING"],
                (Landfall.TABS.Faction)SLMATool.SLMADic["faction name"], null);


            
            com = "——————————Clothes——————————";

            com = "——————————Weapons——————————";

            com = "——————————Effects——————————";

            com = "——————————Explosions——————————";

            com = "——————————UnitBases——————————";

            com = "——————————Projectiles——————————";

            com = "——————————Moves——————————";

        }
        public static void EditWeapons(UnityEngine.GameObject weapon, Landfall.TABS.Team team, Landfall.TABS.Unit unit, MeleeWeapon melee, RangeWeapon range, DM.LandfallContentDatabase db)
        {
            UnityEngine.Debug.Log(weapon);
            if (unit.unitBlueprint.Entity.Name == "unit name")
            {
                UnityEngine.MeshRenderer[] Renderers = weapon.GetComponentsInChildren<UnityEngine.MeshRenderer>();
                foreach (UnityEngine.MeshRenderer r in Renderers) r.materials = new UnityEngine.Material[] { (UnityEngine.Material)SLMALoader.SDic["materials"]["Glow_Neon_Red_212484"] };
                // A null range skips this block, so those weapons only get the red material.
                // Non-null ones also get numberOfObjects set to 3 and spread set to 12.
                if (range != null)
                {
                    range.numberOfObjects = 3;
                    range.spread = 12;
                }
            }

            
        }
        
    }
}
