// Stand-in for ChineseLibrary, a modding library for the game whose helpers set a blueprint's, weapon's
// or explosion's fields in one call. Not its code: each writes the fields its name and arguments say.
using System.Collections.Generic;
using Landfall.TABS;
using Landfall.TABS.AI.Components.Modifiers;
using UnityEngine;

namespace ChineseLibrary
{
    public static class ChineseLibrary
    {
        public enum 移动类型 { 机械, 人类, 近战, 远程 }

        /// <summary>Registers a unit's stats and name; the movement type picks its movement: melee keeps
        /// preferred distance, ranged keeps ranged distance, mechanical never stops, human has none.</summary>
        public static void 注册(UnitBlueprint unit, float health, float mass, float speed, float attackSpeed, float size, string name, 移动类型 movement)
        {
            unit.health = health;
            unit.massMultiplier = mass;
            unit.movementSpeedMuiltiplier = speed;
            unit.attackSpeedMultiplier = attackSpeed;
            unit.sizeMultiplier = size;
            unit.name = unit.Entity.Name = name;
            unit.MovementComponents = movement switch
            {
                移动类型.近战 => new List<IMovementComponent> { new KeepPreferredDistance() },
                移动类型.远程 => new List<IMovementComponent> { new KeepRangedDistance() },
                移动类型.机械 => new List<IMovementComponent> { new NeverStopRunning() },
                _ => new List<IMovementComponent>(),
            };
        }

        public static void 武器设置(UnitBlueprint unit, bool twoHanded, GameObject right, GameObject left)
        {
            unit.holdinigWithTwoHands = twoHanded;
            unit.RightWeapon = right;
            unit.LeftWeapon = left;
        }

        public static void 技能设置(UnitBlueprint unit, GameObject[] moves) => unit.objectsToSpawnAsChildren = moves;
        public static void 服装设置(UnitBlueprint unit, GameObject[] props) => unit.m_props = props;

        public static void 远程武器(GameObject weapon, float force, float magSize, float attackSpeed, float spread, float numberOfObjects)
        {
            var range = weapon.GetComponentInChildren<RangeWeapon>();
            range.force = force;
            range.magSize = (int)magSize;
            range.attackSpeedM = attackSpeed;
            range.spread = spread;
            range.numberOfObjects = (int)numberOfObjects;
        }

        public static void 碰撞武器(GameObject weapon, float damage, float force, float cooldown)
        {
            var melee = weapon.GetComponentInChildren<MeleeWeapon>();
            melee.damage = damage;
            melee.curveForce = force;
            melee.cooldown = cooldown;
        }

        public static void 设置子弹(GameObject weapon, GameObject projectile) => weapon.GetComponentInChildren<RangeWeapon>().ObjectToSpawn = projectile;

        /// <summary>Colours every material and particle system of the object.</summary>
        public static void 颜色设置(GameObject target, Color color)
        {
            foreach (var r in target.GetComponentsInChildren<Renderer>())
                foreach (var m in r.materials) m.color = color;
            foreach (var p in target.GetComponentsInChildren<ParticleSystem>()) p.startColor = color;
        }

        public static void 基础调整(GameObject target, Vector3 scale, Vector3 position, Vector3 rotation)
        {
            target.transform.localScale = scale;
            target.transform.localPosition = position;
            target.transform.localRotation = Quaternion.Euler(rotation);
        }

        public static void 爆炸设置(this GameObject explosion, float damage, float radius, float force)
        {
            var e = explosion.GetComponentInChildren<Explosion>();
            e.damage = damage;
            e.radius = radius;
            e.force = force;
        }
    }
}
