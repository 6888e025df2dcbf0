/*
 * Checks the NeonWeapons plug-in in the shared session: in bundle mode, its load message, its
 * faction and the one unit copied from the Monkey King; a melee weapon given to that unit turning
 * neon red; and, after a second Loader starts with BundleMode off, the unit's template loadout of
 * guns, props, glow materials and scale changes, with other units left unchanged.
 */
using System.Linq;
using Landfall.TABS;
using SLMA;
using UnityEngine;
using Xunit;

public class NeonTests : SessionTest
{
    [Fact]
    public void NeonWeaponsLoadsItsBundleModAndFaction()
    {
        Assert.Contains("TestMod 0.0.1 loaded bundle my", Debug.log);
        var faction = (Faction)SLMATool.SLMADic["faction name"];
        Assert.Equal(new DatabaseID(212), faction.Entity.GUID);
        var unit = faction.Units.Single();
        var king = Session.Blueprint("UNIT_ASIA_MONKEY_KING");
        Assert.Equal("unit name", unit.Entity.Name);
        // Assert.Equal compares the arrays element by element, so the unit shares the Monkey
        // King's props and child objects.
        Assert.Equal(king.m_props, unit.m_props);
        Assert.Equal(king.objectsToSpawnAsChildren, unit.objectsToSpawnAsChildren);
        Assert.Equal((100f, 100), (unit.health, unit.Cost));
        // In bundle mode, no handler on EditWeapons may come from the Neon_Weapons namespace.
        Assert.DoesNotContain(GOSLMA.EditWeapons.GetInvocationList(), d => d.Method.DeclaringType.Namespace == "Neon_Weapons");
    }

    [Fact]
    public void UnitNameReArmedWithAMeleeWeaponHoldsItNeonRed()
    {
        var unit = Session.Spawn("unit name");
        var hammer = Session.Get<GameObject>("weapons", "Vladhammer");
        // SetWeapon is called directly, with the unit's own team and rig rotation, to re-arm the
        // right hand.
        var held = unit.unitBlueprint.SetWeapon(unit, unit.Team, hammer, null, HoldingHandler.HandType.rightHand, unit.data.mainRig.transform.rotation, new System.Collections.Generic.List<GameObject>());
        Assert.Same(held, unit.Right());
        Assert.StartsWith("Vladhammer", held.name);
        Assert.Equal(new[] { "Glow_Neon_Red_212484" }, held.Materials());
    }

    [Fact]
    public void WithBundleModeOffUnitNameGetsTheNeonLoadout()
    {
        // BundleMode is static, so it is turned off only while a second Loader starts and restored
        // in finally.
        Neon_Weapons.Loader.BundleMode = false;
        try
        {
            new GameObject("NeonWeapons, started again").AddComponent<Neon_Weapons.Loader>();
            // The success line must appear a second time, from the second Loader.
            Assert.True(Engine.RunUntil(() => Debug.log.Count(l => l == "Loaded Neon Weapons Successfully") == 2));
        }
        finally { Neon_Weapons.Loader.BundleMode = true; }
        var blueprint = Session.Blueprint("unit name");
        Assert.Equal((114.514f, 320, false), (blueprint.health, blueprint.Cost, blueprint.holdinigWithTwoHands));
        var spawned = blueprint.Spawn(Vector3.zero, Quaternion.identity, Team.Red);
        Assert.Same(LandfallUnitDatabase.GetDatabase().Units[2], spawned[1].GetComponent<Unit>().unitBlueprint);
        var unit = spawned[0].GetComponent<Unit>();
        foreach (var weapon in new[] { unit.Right(), unit.holdingHandler.leftObject.gameObject })
        {
            Assert.StartsWith("M16 - Automatic", weapon.name);
            Assert.Equal(new[] { "Glow_Neon_Red_212484" }, weapon.Materials());
            // Each gun fires 3 objects with a spread of 12.
            Assert.Equal((3, 12f), (weapon.GetComponent<RangeWeapon>().numberOfObjects, weapon.GetComponent<RangeWeapon>().spread));
        }
        Assert.NotEmpty(unit.GetComponentsInChildren<PropItem>());
        Assert.All(unit.GetComponentsInChildren<PropItem>(), p => Assert.Equal(new[] { "Glow_Neon_Green_143734" }, p.gameObject.Materials()));
        Assert.Equal(5, unit.gameObject.Child("JumpKick_RedJade_L(Clone)").GetComponent<DodgeMove>().moves[0].forceCurve.keys.Length);
        // Hero unit carries the same template hooks for "unit name", so in one session they act twice.
        Assert.Equal(2 * 2, unit.data.head.localScale.x, 3);
        // Fire(null) still yields 3 shots, one per object, each scaled by 3 × 3.
        var shots = unit.Right().GetComponent<RangeWeapon>().Fire(null);
        Assert.Equal(3, shots.Length);
        Assert.All(shots, s => Assert.Equal(3 * 3, s.transform.localScale.x, 3));

        var other = Session.Spawn("worker");
        Assert.DoesNotContain("Glow_Neon_Red_212484", other.Right().Materials());
        // A worker keeps a head scale of 1, so the changes are limited to this unit.
        Assert.Equal(1, other.data.head.localScale.x);
    }
}
