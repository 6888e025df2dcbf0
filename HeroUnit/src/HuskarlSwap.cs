/*
 * Turns the unit that owns this move into a bow user: DoMove only forwards to Call, which drops
 * everything the unit holds, puts the bow prefab in the right hand and leaves the left empty. It
 * then switches movement to keeping ranged distance, marks the unit as ranged and refreshes its
 * ECS values.
 */
using System.Collections.Generic;
using UnityEngine;
using Landfall.TABS;
using Landfall.TABS.AI;
using FhpSLib;
public class HuskarlSwap : Move
{
    public LandfallUnitDatabase db;
    public GameObject bow;
    public void Call()
    {
        db = LandfallUnitDatabase.GetDatabase();
        Unit unit = transform.root.GetComponent<Unit>();
        // Does nothing when the root object has no Unit.
        if (unit)
        {

            unit.holdingHandler.LetGoOfAll();

            unit.unitBlueprint.SetWeapon(unit, unit.Team, bow, null, HoldingHandler.HandType.rightHand, unit.data.mainRig.transform.rotation, new List<GameObject>());
            unit.holdingHandler.rightHandActivity = HoldingHandler.HandActivity.holding;
            unit.holdingHandler.leftHandActivity = HoldingHandler.HandActivity.holding;
            unit.unitBlueprint.SetWeapon(unit, unit.Team, null, null, HoldingHandler.HandType.leftHand, unit.data.mainRig.transform.rotation, new List<GameObject>());
            unit.data.weaponHandler.fistRefernce = null;
            // Replaces the whole list, so any earlier movement modifiers are dropped.
            unit.unitBlueprint.MovementComponents = new List<Landfall.TABS.AI.Components.Modifiers.IMovementComponent>() { default(Landfall.TABS.AI.Components.Modifiers.KeepRangedDistance) };
            SLMA.s.SetField<UnitAPI>(unit.api, "m_isRangedUnit", true);
            // This writes to the bow the unit now holds; the shared bow asset keeps its range.
            unit.holdingHandler.rightObject.GetComponent<RangeWeapon>().maxRange = 300;
            // Comes last so the rebuilt values see the new weapon, movement list and flag.
            unit.api.UpdateECSValues();
        }


    }
    public override void DoMove(Rigidbody enemyWeapon,Rigidbody enemyTorso,DataHandler targetData )
    {
        Call();
    }
}
