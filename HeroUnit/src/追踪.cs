/*
 * Steers a projectile toward its spell target each frame while a rotating side push bends its
 * path. Awake copies the magic missile prefab's curves and clones its upTarget as a child. Start
 * gives that child a random roll and spin rate and caches the mover and target from the root.
 * Update then adds homing, side push and drag to the mover's velocity.
 */
using Landfall.TABS.AI.Components;
using System;
using System.Collections.Generic;
using UnityEngine;
using SLMA;
[RequireComponent(typeof(MoveTransform),typeof(SpellTarget))]
public class 追踪 : MonoBehaviour
{
    MoveTransform move;
    public float minRot = 300;
    public float maxRot = 700;
    public Transform upTarget;
    public float drag = 15;
    public float force = 50;
    public float upForce = 200;
    public AnimationCurve upForceOverRange;
    public AnimationCurve upForceOverTimes;
    public AnimationCurve dragOverTime;
    public AnimationCurve forceOverTime;
    public float preditction = 0;
    float rot;
    float counter = 0;
    SpellTarget target;
    void Start()
    {
        rot = UnityEngine.Random.Range(minRot, maxRot);
        // Relies on Awake having already created upTarget.
        upTarget.Rotate(transform.forward * UnityEngine.Random.Range(0, 360),Space.World);
        move= transform.root.GetComponent<MoveTransform>();
        target= transform.root.GetComponent<SpellTarget>();
    }
    void Awake()
    {
        // Curves are borrowed from the magic missile prefab and its upTarget is copied under this
        // projectile; the cast throws if that entry is missing.
        MoveTransformMissile missile = ((GameObject)SLMALoader.SDic["projectiles"]["P_MagicMissile"]).GetComponent<MoveTransformMissile>();
        upTarget = Instantiate(missile.upTarget, transform);
        upForceOverRange = missile.upForceOverRange;
        upForceOverTimes = missile.upForceOverTimes;
        dragOverTime = missile.dragOverTime;
        forceOverTime = missile.forceOverTime;
    }
    void Update()
    {
        counter += Time.deltaTime;
            
        if (target.rig)
        {
            float distance = Vector3.Distance(transform.position, target.rig.position);
            // Aims at the target's position plus its velocity times preditction; at 0 it aims
            // where the target is now.
            move.velocity += (target.rig.position + target.rig.velocity * preditction - transform.position).normalized * force * forceOverTime.Evaluate(counter) * Time.deltaTime;
            move.velocity += upTarget.forward * upForce * upForceOverRange.Evaluate(distance) * upForceOverTimes.Evaluate(counter) * Time.deltaTime;
            // Removes drag times the curve times deltaTime of the velocity: with drag 15, a curve
            // value of 1 and a 0.02 s frame, 30% is lost.
            move.velocity -= move.velocity * drag * dragOverTime.Evaluate(counter) * Time.deltaTime;

        }
        upTarget.Rotate(transform.forward * rot * Time.deltaTime,Space.World);
    }
}
