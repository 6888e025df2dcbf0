/*
 * Rearms the unit found under an explosion target with a random weapon from the library's weapon
 * collection, then fits its movement and ranged flag to that weapon. The steps match the bow swap,
 * except that both the movement modifier and the ranged flag depend on whether the chosen prefab
 * has a RangeWeapon.
 */
using Landfall.TABS;
using Landfall.TABS.AI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class Test : ExplosionAddEffect
{
    LandfallUnitDatabase db;
    public override void DoEffect(GameObject target)
    {
        db = LandfallUnitDatabase.GetDatabase();
        Unit unit = target.GetComponentInChildren<Unit>();
        if (unit)
        {

            unit.holdingHandler.LetGoOfAll();
            // The integer Random.Range excludes its upper bound, so with 5 entries the index is 0
            // to 4; an empty collection gives index 0 into an empty array, which throws.
            GameObject temp = FhpSLib.HelpLibrary.m_weapons.ToArray()[UnityEngine.Random.Range(0, FhpSLib.HelpLibrary.m_weapons.ToArray().Length)].Value;
            unit.unitBlueprint.SetWeapon(unit, unit.Team, temp, null, HoldingHandler.HandType.rightHand, unit.data.mainRig.transform.rotation, new List<GameObject>());
            unit.holdingHandler.rightHandActivity = HoldingHandler.HandActivity.holding;
            unit.holdingHandler.leftHandActivity = HoldingHandler.HandActivity.holding;
            unit.unitBlueprint.SetWeapon(unit, unit.Team, null, null, HoldingHandler.HandType.leftHand, unit.data.mainRig.transform.rotation, new List<GameObject>());
            unit.data.weaponHandler.fistRefernce = null;
            // A missing component converts to false, which selects KeepPreferredDistance.
            if (temp.GetComponent<RangeWeapon>())
                unit.unitBlueprint.MovementComponents = new List<Landfall.TABS.AI.Components.Modifiers.IMovementComponent>() { default(Landfall.TABS.AI.Components.Modifiers.KeepRangedDistance) };
            else
                unit.unitBlueprint.MovementComponents = new List<Landfall.TABS.AI.Components.Modifiers.IMovementComponent>() { default(Landfall.TABS.AI.Components.Modifiers.KeepPreferredDistance) };
            // The ranged flag follows the new weapon, so a ranged unit given a melee weapon is no
            // longer ranged.
            SLMA.s.SetField<UnitAPI>(unit.api, "m_isRangedUnit", (bool)temp.GetComponent<RangeWeapon>());
            unit.api.UpdateECSValues();
                
        }


    }
}
