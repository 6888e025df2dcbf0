/*
 * Rearms the unit this effect sits under with a random weapon from the library's collection each
 * time DoEffect runs, choosing ranged or preferred-distance movement and the ranged flag from
 * whether the prefab has a RangeWeapon. The steps match the explosion version, except that the
 * unit is found by searching up the parents and the private flag is written through an extension
 * method.
 */
using FhpSLib;
using Landfall.TABS;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Testeffect : UnitEffectBase
{
    LandfallUnitDatabase db;
    /// <summary>
    /// Left empty, so pinging has no effect.
    /// </summary>
    public override void Ping()
    {
    }
    public override void DoEffect()
    {
        db = LandfallUnitDatabase.GetDatabase();
        // Searches this object and its parents, so the effect must sit inside the unit's
        // hierarchy.
        Unit unit = GetComponentInParent<Unit>();
        if (unit)
        {
            unit.holdingHandler.LetGoOfAll();
            GameObject temp = FhpSLib.HelpLibrary.m_weapons.ToArray()[UnityEngine.Random.Range(0, FhpSLib.HelpLibrary.m_weapons.ToArray().Length)].Value;
            unit.unitBlueprint.SetWeapon(unit, unit.Team, temp, null, HoldingHandler.HandType.rightHand, unit.data.mainRig.transform.rotation, new List<GameObject>());
            unit.holdingHandler.rightHandActivity = HoldingHandler.HandActivity.holding;
            unit.holdingHandler.leftHandActivity = HoldingHandler.HandActivity.holding;
            unit.unitBlueprint.SetWeapon(unit, unit.Team, null, null, HoldingHandler.HandType.leftHand, unit.data.mainRig.transform.rotation, new List<GameObject>());
            unit.data.weaponHandler.fistRefernce = null;
            if (temp.GetComponent<RangeWeapon>())
                unit.unitBlueprint.MovementComponents = new List<Landfall.TABS.AI.Components.Modifiers.IMovementComponent>() { default(Landfall.TABS.AI.Components.Modifiers.KeepRangedDistance) };
            else
                unit.unitBlueprint.MovementComponents = new List<Landfall.TABS.AI.Components.Modifiers.IMovementComponent>() { default(Landfall.TABS.AI.Components.Modifiers.KeepPreferredDistance) };
            unit.api.SetField("m_isRangedUnit", (bool)temp.GetComponent<RangeWeapon>());
            unit.api.UpdateECSValues();

        }
    }
}
