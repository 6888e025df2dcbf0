// Stand-in for the game's own components (global namespace): weapons, projectiles, moves, effects and the
// unit's parts. Not the game's code: the fields the plug-ins touch, and the play (a hit, an explosion, a
// shot, a flight, a spawner firing) that the example and the tests call where a battle would.
using System;
using System.Collections.Generic;
using System.Linq;
using DM;
using Landfall.TABS;
using UnityEngine;
using UnityEngine.Events;

public class RangeWeapon : MonoBehaviour
{
    public GameObject ObjectToSpawn;
    public int numberOfObjects = 1, magSize = 1;
    public float spread, attackSpeedM = 1, force = 100, maxRange = 50, internalCooldown, internalCounter;

    /// <summary>A shot: numberOfObjects copies of ObjectToSpawn fly at the target, fanned by spread,
    /// on the holder's team; SLMA's EditProjectiles runs on each.</summary>
    public GameObject[] Fire(Rigidbody target)
    {
        var unit = GetComponentInParent<Unit>();
        var shots = new GameObject[numberOfObjects];
        for (int i = 0; i < shots.Length; i++)
        {
            var aim = target ? Quaternion.Euler(0, UnityEngine.Random.Range(-spread, spread) / 2, 0) * (target.position - transform.position).normalized : transform.forward;
            var shot = shots[i] = Instantiate(ObjectToSpawn, transform.position, transform.rotation);
            if (shot.GetComponent<MoveTransform>() is MoveTransform move) move.velocity = aim * force;
            if (shot.GetComponent<SpellTarget>() is SpellTarget spell) spell.rig = target;
            if (unit && shot.GetComponent<TeamHolder>() is TeamHolder holder) holder.team = unit.Team;
            if (unit) SLMA.GOSLMA.EditProjectiles?.Invoke(shot, shot.GetComponent<ProjectileHit>(), unit, ContentDatabase.Instance().LandfallContentDatabase);
        }
        return shots;
    }
}

public class MeleeWeapon : MonoBehaviour
{
    public AnimationCurve forceCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
    public float curveForce = 1, damage = 50, cooldown = 1;
}

public class HitData
{
    public Rigidbody rigidbody;
}

public class ProjectileHit : MonoBehaviour
{
    public float setSpeedOnHit, force;

    /// <summary>The projectile hits a body: each of its hit effects runs.</summary>
    public void Hit(Rigidbody rigidbody)
    {
        foreach (var effect in GetComponentsInChildren<ProjectileHitEffect>()) effect.DoEffect(new HitData { rigidbody = rigidbody });
    }
}

public abstract class ProjectileHitEffect : MonoBehaviour
{
    public abstract bool DoEffect(HitData hit);
}

public class MoveTransform : MonoBehaviour
{
    public Vector3 velocity;
    void Update() => transform.position += velocity * Time.deltaTime;
}

public class MoveTransformMissile : MonoBehaviour
{
    public Transform upTarget;
    public AnimationCurve upForceOverRange, upForceOverTimes, dragOverTime, forceOverTime;
}

public class SpellTarget : MonoBehaviour
{
    public Rigidbody rig;
}

public class TeamHolder : MonoBehaviour
{
    public Team team;
}

public class AddTargetableEffect : MonoBehaviour
{
    public float damageMultiplier = 1;
}

public class LineEffects : MonoBehaviour
{
    public float widthMultiplier = 1;
}

public class Move : MonoBehaviour
{
    public virtual void DoMove(Rigidbody enemyWeapon, Rigidbody enemyTorso, DataHandler targetData) { }
}

[Serializable]
public class CombatMoveDataInstance
{
    public enum ForceDirection { TowardTarget, ExternalAutoAim, Backward, World }
    public enum RigidBodyToMove { Jaw, Head, Torso, LowerArmR, LowerArmL, All }
    public RigidBodyToMove rigidbodyToMove;
    public ForceDirection forceDirection;
    public float force, alternateClientForce;
    public AnimationCurve forceCurve;
}

public class DodgeMove : Move
{
    public float forceMultiplier = 1;
    public CombatMoveDataInstance[] moves = new CombatMoveDataInstance[0];
}

[Serializable]
public class EventCondition
{
    public enum ValueType { Constant, Distance }
    public enum ConditionType { Greater, FacesTarget, Never }
    public ValueType valueType;
    public float value;
    public ConditionType conditionType;
}

[Serializable]
public class ConditionalEventInstance
{
    public EventCondition[] conditions = new EventCondition[0];
    public Move[] moves = new Move[0];
    public UnityEvent continuousEvent = new UnityEvent();
}

public class ConditionalEvent : MonoBehaviour
{
    public ConditionalEventInstance[] events = { new ConditionalEventInstance() };
}

public class DelayEvent : MonoBehaviour
{
    public float delay = 0.5f;
    public UnityEvent delayedEvent = new UnityEvent();

    /// <summary>Raises delayedEvent once delay seconds have passed.</summary>
    public void Go() => StartCoroutine(Delayed());

    System.Collections.IEnumerator Delayed()
    {
        yield return new WaitForSecondsRealtime(delay);
        delayedEvent.Invoke();
    }
}

public class Cooldown : MonoBehaviour
{
    public float cooldown = 1;
}

public class Parry : MonoBehaviour
{
    public float parryPower, force;
}

public class Wings : MonoBehaviour
{
    public float flightForce = 1;
}

public class VapireBite : MonoBehaviour { }

public class Explosion : MonoBehaviour
{
    public float radius = 3, damage = 100, force = 1;

    /// <summary>The explosion goes off: each living unit within radius takes the damage and every
    /// ExplosionAddEffect here runs on it.</summary>
    public void Explode()
    {
        foreach (var unit in Resources.FindObjectsOfTypeAll<Unit>().Where(u => u.data && !u.dead && Vector3.Distance(u.data.mainRig.position, transform.position) <= radius))
        {
            unit.data.health -= damage;
            foreach (var effect in GetComponentsInChildren<ExplosionAddEffect>()) effect.DoEffect(unit.gameObject);
        }
    }
}

public class ExplosionAddEffect : MonoBehaviour
{
    public UnitEffectBase EffectPrefab;
    public virtual void DoEffect(GameObject target) => UnitEffectBase.AddTo(target.GetComponentInChildren<Unit>(), EffectPrefab);
}

public class MeleeWeaponAddEffect : MonoBehaviour
{
    public UnitEffectBase EffectPrefab;
    /// <summary>The weapon hits a body: its unit gets the effect.</summary>
    public void DoEffect(Rigidbody hit) => UnitEffectBase.AddTo(hit.GetComponentInParent<Unit>(), EffectPrefab);
}

public abstract class UnitEffectBase : MonoBehaviour
{
    public abstract void DoEffect();
    public abstract void Ping();

    /// <summary>A unit that already has this effect is pinged; otherwise a copy goes under the unit and acts.</summary>
    internal static void AddTo(Unit unit, UnitEffectBase prefab)
    {
        if (!unit || !prefab) return;
        var had = unit.GetComponentsInChildren<UnitEffectBase>().FirstOrDefault(e => e.GetType() == prefab.GetType());
        if (had) had.Ping();
        else Instantiate(prefab, unit.transform).DoEffect();
    }
}

/// <summary>The game's burning effect (16_E_Firebat): it burns its unit's health.</summary>
public class BurnEffect : UnitEffectBase
{
    public float damage = 20;
    public override void DoEffect() => GetComponentInParent<Unit>().data.health -= damage;
    public override void Ping() => DoEffect();
}

public class SpawnObject : MonoBehaviour
{
    public GameObject objectToSpawn;
}

public class UnitSpawner : MonoBehaviour
{
    public UnitBlueprint unitBlueprint;
    public Action<GameObject> spawnUnitAction;
    public bool transferHp = true;

    /// <summary>The spawner fires: spawnUnitAction on its unit if set, else its blueprint spawns where the
    /// unit stands, on its team, taking the unit's health if transferHp.</summary>
    public void Spawn()
    {
        var unit = GetComponentInParent<Unit>();
        if (spawnUnitAction != null)
        {
            spawnUnitAction(unit.gameObject);
            return;
        }
        var spawned = unitBlueprint.Spawn(unit.data.mainRig.position, unit.data.mainRig.rotation, unit.Team)[0].GetComponent<Unit>();
        if (transferHp) spawned.data.health = unit.data.health;
    }
}

[Serializable]
public class HoldableData
{
    public Vector3 forwardRotation;
}

public class Holdable : MonoBehaviour
{
    public HoldableData holdableData = new HoldableData();
}

public class HoldingHandler : MonoBehaviour
{
    public enum HandType { rightHand, leftHand }
    public enum HandActivity { notHolding, holding }
    public Holdable rightObject, leftObject;
    public HandActivity rightHandActivity, leftHandActivity;

    /// <summary>Drops both held weapons: they leave the unit and the hands are empty.</summary>
    public void LetGoOfAll()
    {
        foreach (var held in new[] { rightObject, leftObject }) if (held) held.transform.SetParent(null);
        rightObject = leftObject = null;
        rightHandActivity = leftHandActivity = HandActivity.notHolding;
    }
}

public class TeamColor : MonoBehaviour
{
    public Team team;
    /// <summary>Paints the renderers of this object in the team's colour.</summary>
    public void SetTeamColor(Team team)
    {
        this.team = team;
        foreach (var r in gameObject.GetComponent<Renderer>()?.materials ?? new Material[0])
            r.color = team == Team.Red ? new Color(1, 0, 0) : new Color(0, 0, 1);
    }
}

public class DataHandler : MonoBehaviour
{
    public Rigidbody mainRig;
    public Team team;
    public WeaponHandler weaponHandler;
    public Transform head, torso, hip;
    public float health;
    public HealthHandler healthHandler;
    public RigidbodyHolder allRigs;
}

public class WeaponHandler
{
    public GameObject fistRefernce;
}

public class HealthHandler
{
    internal Unit unit;
    public void Die()
    {
        unit.dead = true;
        unit.data.health = 0;
    }
}

public class RigidbodyHolder
{
    public Rigidbody[] AllRigs;
}

public class UnitRig
{
    public enum GearType { Armor, Hat, Shirt, Pants, Shoes }
}

public class SecretUnlock : MonoBehaviour { }
public class ScaleJiggleAnimation : MonoBehaviour { }

public class UnitEditorWeaponCell : MonoBehaviour
{
    public CharacterItem Item;
    public UnityEngine.UI.Image weaponTypeIcon;
}
