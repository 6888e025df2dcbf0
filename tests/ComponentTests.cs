/*
 * Exercises components the plug-ins add to units, inside the shared session that SessionTest
 * requires to be loaded. Each test spawns units by blueprint name, acts on them directly (an
 * effect call, an explosion, a move, a shot, a recolour) and checks the resulting weapons,
 * movement modifiers, effects and materials. Target spawns a red unit from the blueprint
 * SLMATool.CreateUnit gives for a name, at a chosen x, so tests that place several units keep them
 * apart. The explosion test replaces the static weapon table and puts it back in finally, because
 * every test shares that state.
 */
extern alias Mondern;
using System;
using System.Linq;
using FhpSLib;
using HeroUnit;
using Landfall.TABS;
using Landfall.TABS.AI.Components.Modifiers;
using SLMA;
using SLMA.UPool;
using UnityEngine;
using Xunit;

public class ComponentTests : SessionTest
{
    static Unit Target(string name, float x) => SLMATool.CreateUnit(name).Spawn(new Vector3(x, 0, 0), Quaternion.identity, Team.Red)[0].GetComponent<Unit>();

    [Fact]
    public void AddpParticleCopiesTheStormParticlesUnderPoolp()
    {
        var sword = Session.Spawn("圣骑士").Right();
        // One frame runs before poolp is looked up, so the check covers what the weapon has set up
        // by then.
        Engine.Frame();
        var particles = sword.Child("poolp").GetComponentInChildren<ParticleSystem>();
        Assert.True(particles.loop);
        // Color is a record struct, so the copied start colour must match these components
        // exactly, including values above 1.
        Assert.Equal(new Color(1.96f, 1.96f, 0.86f), particles.startColor);
        Assert.Equal(new Vector3(.1f, .1f, .1f), particles.transform.localScale);
    }

    [Fact]
    public void TesteffectRearmsTheUnitThatTheSwordHits()
    {
        var enemy = Target("hit by the sword", 0);
        var sword = Session.Spawn("圣骑士", Team.Blue).Right();
        // The effect is applied straight to the enemy's main rig, with no real swing or collision.
        sword.GetComponent<MeleeWeaponAddEffect>().DoEffect(enemy.data.mainRig);
        Assert.NotNull(enemy.GetComponentInChildren<Testeffect>());
        var weapon = enemy.Right();
        // The new weapon must be an instance of one of the entries in HelpLibrary.m_weapons, named
        // as a clone of it.
        Assert.Contains(HelpLibrary.m_weapons.Values, w => weapon.name == w.name + "(Clone)");
        // A missing RangeWeapon converts to false, so ranged says whether the new weapon shoots;
        // the unit's single movement modifier must then be KeepRangedDistance for a gun and
        // KeepPreferredDistance otherwise.
        bool ranged = weapon.GetComponent<RangeWeapon>();
        Assert.Equal(ranged, enemy.api.IsRanged);
        Assert.IsType(ranged ? typeof(KeepRangedDistance) : typeof(KeepPreferredDistance), enemy.api.Movement.Single());
    }

    [Fact]
    public void TestExplosionRearmsWithARangedOrAMeleeWeapon()
    {
        var weapons = HelpLibrary.m_weapons;
        try
        {
            foreach (var (name, ranged, x) in new[] { ("M16", true, 50f), ("Vladhammer", false, 100f) })
            {
                var only = Session.Get<GameObject>("weapons", name);
                // A table holding only this weapon, keyed by its GUID, leaves the rearm no other
                // choice, so each case checks one kind of weapon.
                HelpLibrary.m_weapons = new() { [only.GetComponent<WeaponItem>().Entity.GUID] = only };
                var unit = Target("blasted by " + name, x);
                // The blast is placed at the target's own x, so each explosion lands on its own
                // unit.
                var blast = UnityEngine.Object.Instantiate(MyPool.GetObject("圣骑士爆炸"), new Vector3(x, 0, 0), Quaternion.identity);
                blast.AddComponent<Test>();
                blast.GetComponent<Explosion>().Explode();
                Assert.StartsWith(name + "(Clone)", unit.Right().name);
                Assert.Equal(ranged, unit.api.IsRanged);
                Assert.IsType(ranged ? typeof(KeepRangedDistance) : typeof(KeepPreferredDistance), unit.api.Movement.Single());
                // Besides the new weapon, every blasted unit must carry a BurnEffect.
                Assert.NotNull(unit.GetComponentInChildren<BurnEffect>());
            }
        }
        finally { HelpLibrary.m_weapons = weapons; }
    }

    [Fact]
    public void HuskarlSwapTradesTheWeaponsForTheBow()
    {
        var unit = SLMATool.CreateUnit("huskarl", Session.Blueprint("UNIT_MEDIEVAL_KNIGHT")).Spawn(Vector3.zero, Quaternion.identity, Team.Red)[0].GetComponent<Unit>();
        var sword = unit.Right();
        var bow = MyPool.AddObject("bow", Session.Get<GameObject>("weapons", "Vss"), true, HideFlags.DontSave, null, 0);
        // The move object is parented to the unit before DoMove, which is called with null
        // arguments; the assertions show it acts on that unit.
        var move = new GameObject("swap");
        move.transform.SetParent(unit.transform);
        var swap = move.AddComponent<HuskarlSwap>();
        swap.bow = bow;
        swap.DoMove(null, null, null);
        Assert.Equal("bow(Clone)", unit.Right().name);
        Assert.Null(unit.holdingHandler.leftObject);
        // The old sword is detached from the unit rather than left in its hand, and the left hand
        // is emptied.
        Assert.Null(sword.transform.parent);
        Assert.True(unit.api.IsRanged);
        Assert.IsType<KeepRangedDistance>(unit.api.Movement.Single());
        // The held bow reaches 300 while the registered template keeps 50, so the swap changes
        // only the copy in the unit's hand.
        Assert.Equal((300f, 50f), (unit.Right().GetComponent<RangeWeapon>().maxRange, bow.GetComponent<RangeWeapon>().maxRange));
    }

    [Fact]
    public void TheHomingBulletSteersTowardItsTarget()
    {
        var target = Session.Spawn("worker", Team.Blue, 30);
        // Fire returns an array; Single also asserts that exactly one projectile was spawned.
        var shot = Session.Spawn("快枪手").Right().GetComponent<RangeWeapon>().Fire(target.data.mainRig).Single();
        var move = shot.GetComponent<MoveTransform>();
        Assert.Same(target.data.mainRig, shot.GetComponent<SpellTarget>().rig);
        var (velocity, at) = (move.velocity, shot.transform.position);
        Engine.Frame();
        var turn = move.velocity - velocity;
        var toward = (target.data.mainRig.position - at).normalized;
        // A positive dot product means the change in velocity has a part pointing at the target;
        // for example, toward (1, 0, 0) and turn (0.2, 0.1, 0) give 0.2 > 0.
        Assert.True(turn.x * toward.x + turn.y * toward.y + turn.z * toward.z > 0);
        Assert.NotEqual(at, shot.transform.position);
        velocity = move.velocity;
        // A second frame shows the steering keeps changing the velocity rather than acting once.
        Engine.Frame();
        Assert.NotEqual(velocity, move.velocity);

        // The magic missile template's upTarget rotation is recorded here and must stay the same
        // after two homing shots.
        var missileUp = Session.Get<GameObject>("projectiles", "P_MagicMissile").GetComponent<MoveTransformMissile>().upTarget;
        var turned = missileUp.rotation;
        var second = Session.Spawn("快枪手", Team.Red, 5).Right().GetComponent<RangeWeapon>().Fire(target.data.mainRig).Single();
        Engine.Frame();
        var (up, up2) = (shot.GetComponent<追踪>().upTarget, second.GetComponent<追踪>().upTarget);
        // Each shot's 追踪 upTarget sits under that shot's own transform, so the two projectiles do
        // not share one.
        Assert.Equal((shot.transform, second.transform), (up.root, up2.root));
        Assert.Equal(turned, missileUp.rotation);
    }

    [Fact]
    public void TryChangeColorbyindexMakesOneSlotTransparent()
    {
        var unit = Target("recoloured", -40);
        var body = unit.GetComponent<SkinnedMeshRenderer>();
        var green = new Color(0, 1, 0, 0.5f);
        unit.gameObject.TryChangeColorbyindex(green, 1);
        // The recolour removes TeamColor from the unit.
        Assert.Null(unit.GetComponentInChildren<TeamColor>());
        var slot = body.sharedMaterials[1];
        // Slot 1 is set up as transparent: the colour with alpha 0.5, render queue 3000
        // (RenderQueue.Transparent), _Mode 3 and the _ALPHABLEND_ON keyword.
        Assert.Equal((green, 3000, 3f, true), (slot.color, slot.renderQueue, slot.GetFloat("_Mode"), slot.IsKeywordEnabled("_ALPHABLEND_ON")));
        // Slot 0 keeps its own colour, so only the chosen index changes.
        Assert.NotEqual(green, body.sharedMaterials[0].color);

        var before = unit.GetComponentsInChildren<Renderer>().SelectMany(r => r.sharedMaterials).Select(m => (m.name, m.color)).ToArray();
        // Index 9 is past the unit's material slots; the call must not throw and must leave every
        // material's name and colour as it was.
        unit.gameObject.TryChangeColorbyindex(green, 9);
        Assert.Equal(before, unit.GetComponentsInChildren<Renderer>().SelectMany(r => r.sharedMaterials).Select(m => (m.name, m.color)));
    }

    [Fact]
    public void MondernDayItemRegistry()
    {
        // The Mondern alias picks MondernDay's MyModItems and Item, which share their names with
        // HeroUnit's.
        var items = Mondern::MondernDay.MyModItems.GetInstance();
        // GetInstance hands back one shared registry on each call.
        Assert.Same(items, Mondern::MondernDay.MyModItems.GetInstance());
        var rifle = new Mondern::Item { name = "rifle", Kind = Mondern::Item.kind.Weapon };
        items.AddItem(rifle);
        Assert.Same(rifle, items.GetItem("rifle"));
        Assert.Null(items.GetItem("unknown"));
        // Adding a second item under a name already taken throws ArgumentException.
        Assert.Throws<ArgumentException>(() => items.AddItem(new Mondern::Item { name = "rifle" }));
    }

    [Fact]
    public void HeroUnitItemRegistry()
    {
        // Unqualified, MyModItems and Item resolve through the using directives, unlike the
        // aliased types in the test above.
        var items = MyModItems.GetInstance();
        Assert.Same(items, MyModItems.GetInstance());
        var cape = new Item { name = "cape", Kind = Item.kind.Cloth };
        items.AddItem(cape);
        Assert.Same(cape, items.GetItem("cape"));
        Assert.Null(items.GetItem("unknown"));
        Assert.Throws<ArgumentException>(() => items.AddItem(new Item { name = "cape" }));
    }
}
