/*
 * Spawns plugin units through the shared test session and checks their health, weapons, props,
 * moves and material colours. It also checks that pooled copies leave the game's own assets
 * unchanged, and that the summon move adds knights only after engine frames run. Log-based checks
 * take a count before spawning and compare afterwards, since Debug.log may already hold earlier
 * entries.
 */
using System.Linq;
using Landfall.TABS;
using Landfall.TABS.AI.Components.Modifiers;
using SLMA;
using SLMA.UPool;
using UnityEngine;
using Xunit;

public class UnitTests : SessionTest
{
    [Fact]
    public void MondernDayUnitsSpawnWithTheirLoadoutAndTheHooksRun()
    {
        int hey = Debug.log.Count(l => l == "Hey");
        var worker = Session.Spawn("worker");
        Assert.Equal(70, worker.data.health);
        Assert.Equal(80, worker.Right().GetComponent<MeleeWeapon>().damage);
        Assert.StartsWith("Vladhammer", worker.Right().name);
        Assert.Equal(4, worker.GetComponentsInChildren<PropItem>().Length);
        Assert.NotNull(worker.gameObject.Child("Move_CopySelf(Clone)"));
        // Counts the EditClothes handlers declared outside the Giant namespace; these are the ones
        // expected to log "Hey".
        int sayHey = GOSLMA.EditClothes.GetInvocationList().Count(d => d.Method.DeclaringType.Namespace != "Giant");
        // Each counted handler should log once for each of the worker's four props, so two such
        // handlers would add eight lines.
        Assert.Equal(hey + 4 * sayHey, Debug.log.Count(l => l == "Hey"));
        Assert.Contains("Vladhammer(Clone) (UnityEngine.GameObject)", Debug.log);

        var staff = Session.Spawn("Meteorologist").Right().GetComponent<RangeWeapon>();
        Assert.Equal((800f, 20, 30f), (staff.force, staff.numberOfObjects, staff.spread));
        Assert.Equal(new Color(2, 0, 2), staff.GetComponent<Renderer>().sharedMaterials[0].color);

        var m16 = Session.Spawn("M16");
        Assert.Equal(70, m16.data.health);
        Assert.IsType<NeverStopRunning>(m16.api.Movement.Single());
        // Fire returns the spawned projectiles. Four shots against the original's single object
        // (checked in the next test) show the unit holds a changed copy.
        var shots = m16.Right().GetComponent<RangeWeapon>().Fire(worker.data.mainRig);
        Assert.Equal(4, shots.Length);
        Assert.All(shots, s => Assert.Equal(new Color(2, 2, 0), s.GetComponent<Renderer>().sharedMaterials[0].color));
    }

    [Fact]
    public void PooledCopiesLeaveTheGameOriginalsAlone()
    {
        // Spawning first makes the plugin build its pooled copies before the originals are
        // inspected.
        Session.Spawn("M16");
        var original = Session.Get<GameObject>("weapons", "M16").GetComponent<RangeWeapon>();
        Assert.Equal("P_Winchester", original.ObjectToSpawn.name);
        Assert.Equal(1, original.numberOfObjects);
        Assert.Equal(Color.white, original.ObjectToSpawn.GetComponent<Renderer>().sharedMaterials[0].color);
        var storm = Session.Get<GameObject>("explosions", "E_Storm_Thor").GetComponent<Explosion>();
        Assert.Equal((4f, 200f), (storm.radius, storm.damage));
        // The pool entry keeps its own radius 20 and damage 0, while E_Storm_Thor still reads 4
        // and 200.
        Assert.Equal((20f, 0f), (MyPool.GetObject("测试2").GetComponent<Explosion>().radius, MyPool.GetObject("测试2").GetComponent<Explosion>().damage));
        Assert.Equal(Color.white, Session.Get<GameObject>("weapons", "KnightSword").GetComponent<Renderer>().sharedMaterials[1].color);
        // An unknown key yields null rather than throwing.
        Assert.Null(MyPool.GetObject("no such entry"));
    }

    [Fact]
    public void HeroUnitsSpawnWithTheirLoadout()
    {
        var paladin = Session.Spawn("圣骑士");
        Assert.Equal(2555, paladin.data.health);
        // Compared to three decimal places, so float scaling error passes.
        Assert.Equal(1.35f, paladin.transform.localScale.x, 3);
        var sword = paladin.Right();
        Assert.Equal(155, sword.GetComponent<MeleeWeapon>().damage);
        Assert.NotNull(sword.GetComponent<AddpParticle>());
        Assert.IsType<Testeffect>(sword.GetComponent<MeleeWeaponAddEffect>().EffectPrefab);
        var blue = new Color(0.09803922f, 0.09803922f, 0.4392157f);
        // The first material keeps the default white, and the second and third take the same blue.
        Assert.Equal(new[] { Color.white, blue, blue }, sword.GetComponent<Renderer>().sharedMaterials.Select(m => m.color));
        Assert.StartsWith("CavalryKnightShield 1", paladin.holdingHandler.leftObject.name);
        Assert.NotNull(paladin.gameObject.Child("圣骑士踢(Clone)").GetComponent<DodgeMove>());
        Assert.NotNull(paladin.gameObject.Child("圣骑士召唤(Clone)").GetComponent<UnitSpawner>());

        var gunslinger = Session.Spawn("快枪手");
        Assert.Equal(955, gunslinger.data.health);
        var revolver = gunslinger.Right().GetComponent<RangeWeapon>();
        Assert.Equal((155f, 15f), (revolver.attackSpeedM, revolver.maxRange));
        Assert.NotNull(revolver.ObjectToSpawn.GetComponent<追踪>());
        Assert.Equal(6, gunslinger.GetComponentsInChildren<PropItem>().Length);
        foreach (var move in new[] { "快枪手闪避", "快枪手格挡", "快枪手踢" }) Assert.NotNull(gunslinger.gameObject.Child(move + "(Clone)"));

        var wizard = Session.Spawn("114514");
        Assert.Equal(4f, wizard.Right().GetComponent<RangeWeapon>().ObjectToSpawn.GetComponent<AddTargetableEffect>().damageMultiplier);
        Assert.StartsWith("法杖", wizard.holdingHandler.leftObject.name);
    }

    [Fact]
    public void TheSummonMoveSummonsThreeKnightsOfItsTeamAfterTheDelay()
    {
        // FindObjectsOfTypeAll also finds inactive units. The blueprint check skips units without
        // one before their Entity is read.
        int Knights(Team team) => Resources.FindObjectsOfTypeAll<Unit>().Count(u => u.unitBlueprint && u.unitBlueprint.Entity.Name == "UNIT_MEDIEVAL_KNIGHT" && u.Team == team);
        var summon = Session.Spawn("圣骑士", Team.Blue).gameObject.Child("圣骑士召唤(Clone)");
        // Baseline counts, so knights left by earlier tests don't affect the result.
        var (blue, red) = (Knights(Team.Blue), Knights(Team.Red));
        // Invoking the first event's continuous event directly starts the summon without waiting
        // for its condition.
        summon.GetComponent<ConditionalEvent>().events[0].continuousEvent.Invoke();
        // Nothing is summoned at once, because the knights arrive only after a delay.
        Assert.Equal(blue, Knights(Team.Blue));
        // Steps at most 100 frames until three more blue knights exist.
        Assert.True(Engine.RunUntil(() => Knights(Team.Blue) == blue + 3, 100));
        // One more frame confirms that no extra knights appear and that the red count stays
        // unchanged.
        Engine.Frame();
        Assert.Equal((blue + 3, red), (Knights(Team.Blue), Knights(Team.Red)));
    }
}
