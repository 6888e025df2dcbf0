/*
 * Builds the mod's content on top of SLMA. Init registers one faction and three units.
 * EditBlueprint, which Loader runs on every UnitBlueprint, picks out those units by entity name
 * and fits them with edited copies of stock assets. Each copy is made by
 * SLMA.UPool.MyPool.AddObject from an asset looked up in SLMALoader.SDic by category and asset
 * name, and is later fetched with GetObject under the same string key, so the two keys must match
 * exactly. The other Edit methods and CodeAfterSpawn are the handlers Loader subscribes to GOSLMA
 * events, and they act on each spawned object.
 */
using ChineseLibrary;
using Landfall.TABS;
using SLMA;
using UnityEngine;
using DM;
using HarmonyLib;
using static ChineseLibrary.ChineseLibrary;
using System.Security.Policy;
using UnityEngine.Rendering;
using FhpSLib;
namespace HeroUnit
{
    public static class UManager
    {
        static string com;//注释
        /// <summary>
        /// Loader also uses this as the Harmony instance id, so changing it changes the id the
        /// patches are registered under.
        /// </summary>
        public static string modname = "Hero unit";//名称
        public static string modder = "QuadaVex";
        public static void SetRiders(UnitBlueprint me,UnitBlueprint[] riders)
        {
            // The Riders member is named by a string here, so renaming it is not caught when
            // compiling.
            SLMA.s.SetField(me, "Riders", riders);
        }
        /// <summary>
        /// Each block below runs only for a blueprint whose entity name equals one of the names
        /// given to CreateUnit in Init. Every other blueprint passes through unchanged.
        /// </summary>
        public static void EditBlueprint(UnitBlueprint unit, LandfallContentDatabase db)
        {
            if (unit.Entity.Name == "圣骑士")
            {
                unit.forceNoRandomSize = true;

                GameObject storm = SLMA.UPool.MyPool.AddObject("测试2", (GameObject)SLMALoader.SDic["explosions"]["E_Storm_Thor"], true, HideFlags.DontSave, null, 0, false);
                // The explosion's radius is scaled up, so a radius of 2 becomes 10. Its damage is
                // zeroed, so this copy does no direct damage.
                storm.GetComponentInChildren<Explosion>().radius *= 5f;
                storm.GetComponentInChildren<Explosion>().damage = 0f;
                // A new empty object is pooled with a Testeffect added. The returned component is
                // used as the sword's hit effect further down.
                UnitEffectBase testeffect = SLMA.UPool.MyPool.AddObject("TestsEffect", new UnityEngine.GameObject(), true, HideFlags.DontSave, null, 0, false).AddComponent<Testeffect>();

                GameObject stormB = SLMA.UPool.MyPool.AddObject("测试", (GameObject)SLMALoader.SDic["moves"]["Move_Thor_Lightning"], true, HideFlags.DontSave, null, 0, false);
                SpawnObject spawnObject = stormB.AddComponent<SpawnObject>();
                // storm must already exist at this point, because this move copy spawns it through
                // SpawnObject.
                spawnObject.objectToSpawn = storm;

                GameObject stormBoom = SLMA.UPool.MyPool.AddObject("圣骑士爆炸", (GameObject)SLMALoader.SDic["explosions"]["E_FireWork"], true, HideFlags.DontSave, null, 0, false);
                stormBoom.爆炸设置(153, 7, 5);
                ExplosionAddEffect explosionAddEffect = stormBoom.AddComponent<ExplosionAddEffect>();
                // GetComponentInChildren takes the first UnitEffectBase found on the Firebat
                // effect asset, and that is the effect this explosion applies.
                explosionAddEffect.EffectPrefab = ((GameObject)SLMALoader.SDic["effects"]["16_E_Firebat"]).GetComponentInChildren<UnitEffectBase>();

                GameObject w = SLMA.UPool.MyPool.AddObject("圣骑士剑", (GameObject)SLMALoader.SDic["weapons"]["KnightSword"], true, HideFlags.DontSave, null, 114514, true);
                MeleeWeaponAddEffect meleeWeaponAddEffect = w.AddComponent<MeleeWeaponAddEffect>();
                meleeWeaponAddEffect.EffectPrefab = testeffect;
                AddpParticle p = w.AddComponent<AddpParticle>();
                // AddpParticle copies the particle objects from this staff asset onto the sword
                // when the sword starts. They are scaled to 0.1, set to loop and tinted.
                p.copy = (GameObject)SLMALoader.SDic["weapons"]["PriestStaff_Storm"];
                // Color does not clamp its components, so the values above 1 are kept as given.
                p.color = new Color(1.96f, 1.96f, 0.86f) ;
                p.scale= new Vector3(.1f, .1f, .1f);
                注册(unit, 2555, 15, 1.25f, 1.5f, 1.35f, "圣骑士", 移动类型.近战);
                GameObject kick = SLMA.UPool.MyPool.AddObject("圣骑士踢", (GameObject)SLMALoader.SDic["moves"]["JumpKick_RedJade_L"], true, HideFlags.DontSave, null, 0, false);
                // The kick's DodgeMove force multiplier is set to 3.
                kick.GetComponentInChildren<DodgeMove>().forceMultiplier = 3f;
                UnitSpawner[] u = SLMA.UPool.MyPool.AddObject("圣骑士召唤", (GameObject)SLMALoader.SDic["moves"]["Move_Spawn_witches"], true, HideFlags.DontSave, null, 0, false).GetComponentsInChildren<UnitSpawner>();
                for (int i = 0; i < u.Length; i++)
                {
                    u[i].unitBlueprint = (UnitBlueprint)SLMALoader.SDic["blueprints"]["UNIT_MEDIEVAL_KNIGHT"];
                    // Every UnitSpawner in the summon move spawns a medieval knight at the
                    // summoning unit's main rig position and rotation, on that unit's team. The
                    // object passed in must carry a Unit component, or these lookups fail.
                    u[i].spawnUnitAction = (GameObject gameObject) => ((UnitBlueprint)SLMALoader.SDic["blueprints"]["UNIT_MEDIEVAL_KNIGHT"]).Spawn(gameObject.GetComponent<Unit>().data.mainRig.transform.position, gameObject.GetComponent<Unit>().data.mainRig.transform.rotation, gameObject.GetComponent<Unit>().data.team);
                }
                // The sword comes from the pool, while the shield is taken directly from SDic.
                武器设置(unit, true, SLMA.UPool.MyPool.GetObject("圣骑士剑"), (GameObject)SLMALoader.SDic["weapons"]["CavalryKnightShield 1"]);
                技能设置(unit, new GameObject[] { SLMA.UPool.MyPool.GetObject("圣骑士踢"), SLMA.UPool.MyPool.GetObject("圣骑士召唤") });
                // Only material slots 1 and 2 of each renderer on the pooled sword get the dark
                // blue color. A renderer with three materials keeps slot 0 and has slots 1 and 2
                // recolored, and one with a single material is left as it is.
                foreach (Renderer renderer in SLMA.UPool.MyPool.GetObject("圣骑士剑").GetComponentsInChildren<Renderer>())
                {
                    Material[] m = renderer.materials;
                    for (int i = 0; i < m.Length; i++)
                    {
                        if (i == 1) m[i].color = new Color(0.09803922f, 0.09803922f, 0.4392157f);
                        if (i == 2) m[i].color = new Color(0.09803922f, 0.09803922f, 0.4392157f);
                    }
                }
                基础调整(unit.RightWeapon, new Vector3(1.2f, 1.45f, 1.2f), unit.RightWeapon.transform.localPosition, new Vector3(0f, 0f, 180));
                unit.LeftWeapon.GetComponentInChildren<Holdable>().holdableData.forwardRotation = unit.LeftWeapon.transform.right * 1.5f;
                // The left weapon is given the right weapon's force curve and curve force, so both
                // swing with the same curve. Both weapons need a MeleeWeapon in their children.
                unit.LeftWeapon.GetComponentInChildren<MeleeWeapon>().forceCurve = unit.RightWeapon.GetComponentInChildren<MeleeWeapon>().forceCurve;
                unit.LeftWeapon.GetComponentInChildren<MeleeWeapon>().curveForce = unit.RightWeapon.GetComponentInChildren<MeleeWeapon>().curveForce;
                碰撞武器(unit.RightWeapon, 155, 2, 1.1f);
            }
            if (unit.Entity.Name == "快枪手")
            {
                unit.forceNoRandomSize = true;
                // The six clothing copies are pooled under numbered keys and passed to 服装设置 in the
                // same order further down.
                SLMA.UPool.MyPool.AddObject("快枪手1", (GameObject)SLMALoader.SDic["clothes"]["Suit"], true, HideFlags.DontSave, null, 0, false);
                SLMA.UPool.MyPool.AddObject("快枪手2", (GameObject)SLMALoader.SDic["clothes"]["CowboyBoots001"], true, HideFlags.DontSave, null, 0, false);
                SLMA.UPool.MyPool.AddObject("快枪手3", (GameObject)SLMALoader.SDic["clothes"]["Western_pants001"], true, HideFlags.DontSave, null, 0, false);
                SLMA.UPool.MyPool.AddObject("快枪手4", (GameObject)SLMALoader.SDic["clothes"]["Farmer_Coat001"], true, HideFlags.DontSave, null, 0, false);
                SLMA.UPool.MyPool.AddObject("快枪手5", (GameObject)SLMALoader.SDic["clothes"]["Western_hat_002"], true, HideFlags.DontSave, null, 0, false);
                SLMA.UPool.MyPool.AddObject("快枪手6", (GameObject)SLMALoader.SDic["clothes"]["western_hair001"], true, HideFlags.DontSave, null, 0, false);
                foreach (Renderer renderer in SLMA.UPool.MyPool.GetObject("快枪手1").GetComponentsInChildren<Renderer>())
                {
                    Material[] m = renderer.materials;
                    // The loop only acts when i is 0, so just the first material of each suit
                    // renderer turns grey at 0.25.
                    for (int i = 0; i < m.Length; i++) if (i == 0) m[i].color = new Color(0.25f, 0.25f, 0.25f);
                }
                GameObject kick = SLMA.UPool.MyPool.AddObject("快枪手踢", (GameObject)SLMALoader.SDic["moves"]["JumpKick_RedJade_L"], true, HideFlags.DontSave, null, 0, false);
                kick.GetComponentInChildren<DodgeMove>().forceMultiplier = 2f;
                // This assumes the kick's DodgeMove has at least one entry in moves.
                kick.GetComponentInChildren<DodgeMove>().moves[0].alternateClientForce = 6;
                GameObject dodge = SLMA.UPool.MyPool.AddObject("快枪手闪避", (GameObject)SLMALoader.SDic["moves"]["ProjectileDodge_Quickdraw"], true, HideFlags.DontSave, null, 0, false);
                dodge.GetComponentInChildren<DodgeMove>().forceMultiplier = 1.15f;
                // The dodge cooldown drops to 0.08 seconds.
                dodge.GetComponentInChildren<Cooldown>().cooldown = .08f;
                GameObject projectile = SLMA.UPool.MyPool.AddObject("左轮子弹", (GameObject)SLMALoader.SDic["projectiles"]["P_Winchester"], true, HideFlags.DontSave, null, 1145114, true);
                projectile.GetComponentInChildren<ProjectileHit>().setSpeedOnHit = 155f;
                projectile.GetComponentInChildren<ProjectileHit>().force = 255f;
                // The 追踪 component found on the next line is the one just added here, unless the
                // bullet asset already carried one in its children.
                projectile.AddComponent<追踪>();
                projectile.GetComponentInChildren<追踪>().force = 114514f;
                注册(unit, 955, 8, 1.5f, 1.5f, 1.15f, "快枪手", 移动类型.远程);
                GameObject revolver = SLMA.UPool.MyPool.AddObject("左轮", (GameObject)SLMALoader.SDic["weapons"]["Revolver_Python"], true, HideFlags.DontSave, null, 1145114, true);
                revolver.GetComponentInChildren<RangeWeapon>().attackSpeedM = 155;
                revolver.GetComponentInChildren<RangeWeapon>().force = 55;
                revolver.GetComponentInChildren<RangeWeapon>().maxRange = 15;
                GameObject parry = SLMA.UPool.MyPool.AddObject("快枪手格挡", (GameObject)SLMALoader.SDic["moves"]["SwordArtParry"], true, HideFlags.DontSave, null, 0, false);
                parry.GetComponentInChildren<Parry>().parryPower = 555;
                parry.GetComponentInChildren<Parry>().force = 100;
                // The bullet is fully configured before it is bound to the revolver.
                设置子弹(revolver, SLMA.UPool.MyPool.GetObject("左轮子弹"));
                武器设置(unit, false, SLMA.UPool.MyPool.GetObject("左轮"), null);
                基础调整(unit.RightWeapon, new Vector3(1, 1, 1), unit.RightWeapon.transform.localPosition, new Vector3(0f, 0f, 180));
                // These keys must match the AddObject keys above. A GetObject call with a
                // different key gets some other object, or none at all.
                服装设置(unit, new GameObject[] { SLMA.UPool.MyPool.GetObject("快枪手1"), SLMA.UPool.MyPool.GetObject("快枪手2"), SLMA.UPool.MyPool.GetObject("快枪手3"), SLMA.UPool.MyPool.GetObject("快枪手4"), SLMA.UPool.MyPool.GetObject("快枪手5"), SLMA.UPool.MyPool.GetObject("快枪手6") });
                技能设置(unit, new GameObject[] { SLMA.UPool.MyPool.GetObject("快枪手闪避"), SLMA.UPool.MyPool.GetObject("快枪手格挡"), SLMA.UPool.MyPool.GetObject("快枪手踢")});
            }
            if (unit.Entity.Name == "114514")
            {
                unit.forceNoRandomSize = true;
                注册(unit, 955, 8, 1.5f, 1.5f, 1.25f, "114514", 移动类型.远程);
                // The projectile's AddTargetableEffect damage multiplier is set to 4, and its line
                // width multiplier to 5.
                GameObject spell = SLMA.UPool.MyPool.AddObject("魔法子弹", (GameObject)SLMALoader.SDic["projectiles"]["E_Leg_WizardThrow_Spell"], true, HideFlags.DontSave, null, 114115114, true);
                spell.GetComponentInChildren<AddTargetableEffect>().damageMultiplier = 4f;
                spell.GetComponentInChildren<LineEffects>().widthMultiplier = 5;
                设置子弹(SLMA.UPool.MyPool.AddObject("法杖", (GameObject)SLMALoader.SDic["weapons"]["Leg_WizardStaff"], true, HideFlags.DontSave, null, 1141114, true), SLMA.UPool.MyPool.GetObject("魔法子弹"));
                // The same pooled staff object is passed for both hands.
                武器设置(unit, true, SLMA.UPool.MyPool.GetObject("法杖"), SLMA.UPool.MyPool.GetObject("法杖"));
            }

        }
        public static void EditClothes(GameObject cloth, CharacterItem item, PropItemData data, Unit unit, int index, LandfallContentDatabase db)
        {
            // This logs on every cloth event, whichever unit the cloth belongs to.
            Debug.Log("Hey");
            if (unit.unitBlueprint.Entity.Name == "unit name")
            {
                // Every renderer's material array is replaced by a one-element array holding the
                // neon green material.
                foreach (Renderer renderer in cloth.GetComponentsInChildren<Renderer>()) renderer.materials = new Material[] { (Material)SLMALoader.SDic["materials"]["Glow_Neon_Green_143734"] };
            }
        }
        public static void EditProjectiles(GameObject proj, ProjectileHit projhit, Unit unit, LandfallContentDatabase db)
        {
            // The projectile's scale triples on each axis, so (1, 1, 1) becomes (3, 3, 3).
            if (unit.unitBlueprint.Entity.Name == "unit name") proj.transform.localScale *= 3;

        }
        public static void EditCombatMoves(GameObject move, int index, Unit unit, LandfallContentDatabase db)
        {
            // Unity names an instantiated copy with the source name plus "(Clone)", so this check
            // only matches spawned copies of the pooled summon move.
            if (move.name == SLMA.UPool.MyPool.GetObject("圣骑士召唤").name + "(Clone)")
            {
                // The same listener is added three times, so each time continuousEvent fires,
                // DelayEvent.Go runs three times. When continuousEvent is null, the ?. skips
                // adding the listener. The DelayEvent lookup happens each time the listener runs,
                // not when it is added.
                for (int i = 0; i < 3; i++) move.GetComponentInChildren<ConditionalEvent>().events[0].continuousEvent?.AddListener(()=> { move.GetComponentInChildren<DelayEvent>().Go(); });
            }
        }
        public static void CodeAfterSpawn(Unit unit, LandfallContentDatabase db)
        {
            // The head's local scale doubles on each axis.
            if (unit.unitBlueprint.Entity.Name == "unit name") unit.data.head.localScale *= 2;
        }
        //前面是各种函数的处理
        public static void Init(LandfallContentDatabase db)//将东西注册在数据库中
        {
            com = "——————————Fations and Units——————————";//注释
            // The faction has to exist before the units, because each CreateUnit call looks it up
            // in SLMADic under this same name.
            SLMATool.CreateFaction("Hero unit");//创建兵种
            SLMATool.CreateUnit("圣骑士", (UnitBlueprint)SLMALoader.SDic["blueprints"]["UNIT_MEDIEVAL_KNIGHT"], (Faction)SLMATool.SLMADic["Hero unit"], (Sprite)SLMA.SLMALoader.SDic["sprites"]["Charge_Knight1"]);//创建单位
            SLMATool.CreateUnit("快枪手", (UnitBlueprint)SLMALoader.SDic["blueprints"]["UNIT_WESTERN_QUICKDRAW"], (Faction)SLMATool.SLMADic["Hero unit"], (Sprite)SLMA.SLMALoader.SDic["sprites"]["Quickdraw_Revolver_AgainstHip"]);//创建单位
            // This unit gets a null sprite, unlike the other two.
            SLMATool.CreateUnit("114514", (UnitBlueprint)SLMALoader.SDic["blueprints"]["UNIT_LEGACY_LEG_WIZARD"], (Faction)SLMATool.SLMADic["Hero unit"], null);//创建单位
            com = "——————————Clothes——————————";//注释
            com = "——————————Weapons——————————";//注释
            com = "——————————Effects——————————";//注释
            com = "——————————Explosions——————————";//注释
            com = "——————————UnitBases——————————";//注释
            com = "——————————Projectiles——————————";//注释
            com = "——————————Moves——————————";//注释
        }

        public static void EditWeapons(GameObject weapon, Team team, Unit unit, MeleeWeapon melee, RangeWeapon range, LandfallContentDatabase db)
        {
            // This logs every weapon passed in, for every unit.
            Debug.Log(weapon);
            if (unit.unitBlueprint.Entity.Name == "unit name")
            {
                foreach (MeshRenderer renderer in weapon.GetComponentsInChildren<MeshRenderer>()) renderer.materials = new Material[] { (Material)SLMALoader.SDic["materials"]["Glow_Neon_Red_212484"] };
                // range is only non-null for ranged weapons, so a melee weapon gets the material
                // change but not the projectile count or spread.
                if (range != null)
                {
                    range.numberOfObjects = 3;
                    range.spread = 12;
                }
            }
        }
        /// <summary>
        /// A new Standard-shader material is built on each call. Its blend settings make it
        /// alpha-blended and place it in the transparent queue, so the alpha of color controls how
        /// see-through it is. It replaces the slot at index in only the first renderer that has
        /// that slot.
        /// </summary>
        public static void TryChangeColorbyindex(this GameObject gameObject, Color color, int index)
        {
            Material ColorMaterial = new Material(Shader.Find("Standard"));
            ColorMaterial.SetColor("_Color", color);
            ColorMaterial.SetFloat("_Mode", 3);
            ColorMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            ColorMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            ColorMaterial.EnableKeyword("_ALPHABLEND_ON");
            ColorMaterial.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
            // Only the first TeamColor found in the children is destroyed.
            if (gameObject.GetComponentInChildren<TeamColor>()) GameObject.Destroy(gameObject.GetComponentInChildren<TeamColor>());
            foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>())
            {
                Material[] ms =renderer.materials;
                // With renderers holding one and three materials and index 2, the first renderer
                // is skipped and the second gets the new material in slot 2. A negative index, or
                // one past every renderer's array, changes nothing.
                if (index >= 0 && index < ms.Length)
                {

                        ms[index] = ColorMaterial;
                        // The copied array has to be assigned back, because editing the array
                        // returned by materials does not change the renderer.
                        renderer.materials = ms;
                    
                    // The loop stops after the first renderer it changes, so later renderers keep
                    // their materials.
                    break;
                }
                
            }
        }
    }
}
