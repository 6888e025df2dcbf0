/*
 * Static hub for the mod's content: Init creates the Mondern Day faction and its three units,
 * EditBlueprint then configures those units by matching blueprint names, and the other public
 * methods are the callbacks Loader attaches to GOSLMA events. Its only state is the two name
 * strings set by the static constructor and a label string that Init rewrites. Init must run
 * before EditBlueprint so that the faction and units exist when blueprints are enumerated.
 */
using DM;
using HarmonyLib;
using SLMA;
using SLMA.UPool;
using UnityEngine;
using Landfall.TABS;
using System.Reflection.Emit;

namespace MondernDay
{
    using ChineseLibrary = ChineseLibrary.ChineseLibrary;
    public static class UManager
    {
        public static string modname;
        public static string modder;
        /// <summary>
        /// Set in Init to a heading string before each section of content creation.
        /// </summary>
        static string com;
        /// <summary>
        /// Runs before the first use of the class, so modname is already set when Loader uses it as
        /// the Harmony ID and in its log lines.
        /// </summary>
        static UManager()
        {
            modname = "Mondern Day";
            modder = "ModAuthor";
        }

        #region 单位字段

        public static void SetRiders(UnitBlueprint me, UnitBlueprint[] riders)
        {
            s.SetField(me, "Riders", riders);
        }

        #endregion

        /// <summary>
        /// Called once per blueprint by Loader; each case compares Entity.Name with a unit name
        /// created in Init, and since the names differ, at most one case applies to a blueprint.
        /// </summary>
        public static void EditBlueprint(UnitBlueprint unit, LandfallContentDatabase db)
        {
            #region 现代
            if (unit.Entity.Name == "M16")
            {
                ChineseLibrary.注册(unit, 70, 1, 1.1f, 10.1f, 1, "M16", ChineseLibrary.移动类型.机械);
                // Registers the weapon in MyPool under the key M16, and the next line fetches it
                // by that same key, so the two strings must stay equal.
                MyPool.AddObject("M16", (GameObject)SLMALoader.SDic["weapons"]["M16"], true, HideFlags.DontSave, null, 456767852);
                ChineseLibrary.武器设置(unit, true, MyPool.GetObject("M16"), null);
                // RightWeapon is read only after the weapon has been assigned on the line above,
                // so these steps cannot be reordered.
                ChineseLibrary.远程武器(unit.RightWeapon, 2.5f, 5, 10.1f, 1, 4);
                // The projectile is taken from the RangeWeapon of the source M16 prefab,
                // registered in the pool under its own key, and the value AddObject returns is
                // passed straight on.
                ChineseLibrary.设置子弹(unit.RightWeapon, MyPool.AddObject("M16子弹", ((GameObject)SLMALoader.SDic["weapons"]["M16"]).GetComponent<RangeWeapon>().ObjectToSpawn, true, HideFlags.DontSave, null, 114514141));
                // This tints the projectile spawned by the weapon, not the weapon itself; the
                // colour components above 1 are passed as written.
                ChineseLibrary.颜色设置(unit.RightWeapon.GetComponent<RangeWeapon>().ObjectToSpawn, new Color(2, 2, 0));
            }
            if (unit.Entity.Name == "worker")
            {
                ChineseLibrary.注册(unit, 70, 1, 1.1f, 1.1f, 1, "worker", ChineseLibrary.移动类型.人类);
                // Unlike the other two units, the worker's weapon comes straight from SDic without
                // going through MyPool.
                ChineseLibrary.武器设置(unit, false, (GameObject)SLMALoader.SDic["weapons"]["Vladhammer"], null);
                ChineseLibrary.碰撞武器(unit.RightWeapon, 80, 800, 0.7f);
                // Assigning a new array replaces any props the blueprint already had instead of
                // adding to them.
                unit.m_props = new GameObject[] 
                {
                    (GameObject)SLMALoader.SDic["clothes"]["ConstructionHelmet001"],
                    (GameObject)SLMALoader.SDic["clothes"]["evil_firebat_torso001"],
                    (GameObject)SLMALoader.SDic["clothes"]["Executioner_pants_01"],
                    (GameObject)SLMALoader.SDic["clothes"]["davinci_shoes001"],
                };
                ChineseLibrary.技能设置(unit, new GameObject[]
                {
                    (GameObject)SLMALoader.SDic["moves"]["Move_CopySelf"],
                });
            }
            if (unit.Entity.Name == "Meteorologist")
            {
                ChineseLibrary.注册(unit, 200, 1, 1.1f, 1, 1, "Meteorologist", ChineseLibrary.移动类型.机械);
                // Follows the same register-then-fetch pattern as M16, with its own key and ID.
                MyPool.AddObject("Meteorologist", (GameObject)SLMALoader.SDic["weapons"]["PriestStaff_Storm"], true, HideFlags.DontSave, null, 54114514);
                ChineseLibrary.武器设置(unit, false, MyPool.GetObject("Meteorologist"), null);
                ChineseLibrary.远程武器(unit.RightWeapon, 800, 5, 12, 30, 20);
                // Here the weapon object is tinted, whereas M16 tints its projectile.
                ChineseLibrary.颜色设置(unit.RightWeapon, new Color(2, 0, 2));
                unit.m_props = new GameObject[]
                {
                    (GameObject)SLMALoader.SDic["clothes"]["LabCoat001"],
                    (GameObject)SLMALoader.SDic["clothes"]["Sneaker002"],
                    (GameObject)SLMALoader.SDic["clothes"]["PolicePants001"],
                    (GameObject)SLMALoader.SDic["clothes"]["UmbrellaHat001"],
                };
                ChineseLibrary.技能设置(unit, new GameObject[]
                {
                    (GameObject)SLMALoader.SDic["moves"]["BalloonerPack"],
                });
            }
            #endregion
        }
        /// <summary>
        /// Subscribed to GOSLMA.EditClothes by Loader; it only writes a log line and changes
        /// nothing.
        /// </summary>
        public static void EditClothes(GameObject cloth, CharacterItem item, PropItemData data, Unit unit, int index, LandfallContentDatabase db)
        {
            Debug.Log("Hey");
        }
        /// <summary>
        /// Subscribed by Loader like the next two handlers; with an empty body, the event changes
        /// nothing.
        /// </summary>
        public static void EditProjectiles(GameObject proj, ProjectileHit projhit, Unit unit, LandfallContentDatabase db)
        {
        }
        public static void EditCombatMoves(GameObject move, int index, Unit unit, LandfallContentDatabase db)
        {
        }
        public static void CodeAfterSpawn(Unit unit, LandfallContentDatabase db)
        {
        }
        #region 内容

        /// <summary>
        /// The faction must be created first, because each CreateUnit call below looks it up in
        /// SLMATool.SLMADic under the same name and casts it to Faction.
        /// </summary>
        public static void Init(LandfallContentDatabase db)
        {
            com = "——————————Fations and Units——————————";
            SLMATool.CreateFaction("Mondern Day", null, FhpSLibAssetsRead.GetSprite("Mondern Day", null), 212114564);

            SLMATool.CreateUnit("worker", null, (Faction)SLMATool.SLMADic["Mondern Day"], FhpSLibAssetsRead.GetSprite("worker", null));
            // The sprite key ends with a space, so it differs from the unit name and must match
            // the asset name exactly as written.
            SLMATool.CreateUnit("Meteorologist", null, (Faction)SLMATool.SLMADic["Mondern Day"], FhpSLibAssetsRead.GetSprite("Meteorologist ", null));
            // Only M16 is given a base blueprint, read from SDic, while the other two units pass
            // null, and it uses the Rifleman sprite rather than its own name.
            SLMATool.CreateUnit("M16", (UnitBlueprint)SLMALoader.SDic["blueprints"]["UNIT_SUBUNITS_TANKRIDERBACK"], (Faction)SLMATool.SLMADic["Mondern Day"], FhpSLibAssetsRead.GetSprite("Rifleman", null));
            // These labels are assigned one after another with no content created between them.
            com = "——————————Clothes——————————";
            com = "——————————Weapons——————————";
            com = "——————————Effects——————————";
            com = "——————————Explosions——————————";
            com = "——————————UnitBases——————————";
            com = "——————————Projectiles——————————";
            com = "——————————Moves——————————";
        }

        #endregion
        /// <summary>
        /// Runs for each weapon through the GOSLMA event and logs it, but changes weapons only for
        /// units whose blueprint name equals the literal unit name.
        /// </summary>
        public static void EditWeapons(GameObject weapon, Team team, Unit unit, MeleeWeapon melee, RangeWeapon range, LandfallContentDatabase db)
        {
            Debug.Log(weapon);
            if (unit.unitBlueprint.Entity.Name == "unit name")
            {
                // Every MeshRenderer on the weapon and its children gets a one-element material
                // array, which drops any other materials.
                foreach (var r in weapon.GetComponentsInChildren<MeshRenderer>())
                    r.materials = new Material[]
                    {
                            (Material)SLMALoader.SDic["materials"]["Glow_Neon_Red_212484"],
                    };
                // range is checked for null because melee weapons also pass through this handler.
                if (range != null)
                {
                    range.numberOfObjects = 3;
                    range.spread = 12;
                }
            }
        }
    }
}
