/*
 * AddpParticle, at Start, clones every object under copy that has a particle renderer into a new
 * child holder, places each clone at this object's position and rotation with the given scale, and
 * makes it loop with the set color. Item only pairs a name with a kind.
 */
using Landfall.TABS;
using System;
using System.CodeDom;
using UnityEngine;

public class AddpParticle : MonoBehaviour
{
    
    public GameObject copy;
    public Vector3 vector3;
    public Vector3 scale;
    public Color color;
    void Start()
    {
        GameObject gameObject = new GameObject("poolp");
        gameObject.transform.SetParent(this.transform);
        foreach (ParticleSystemRenderer particle in copy.GetComponentsInChildren<ParticleSystemRenderer>())
        {
            GameObject particlesOBj = UnityEngine.Object.Instantiate<GameObject>(particle.gameObject, this.transform.position, this.transform.rotation,gameObject.transform);
            particlesOBj.transform.localScale = scale;
            // GetComponentInChildren returns only the first ParticleSystem in each clone, so only
            // that one gets the loop and color changes.
            particlesOBj.GetComponentInChildren<ParticleSystem>().loop = true;
            particlesOBj.GetComponentInChildren<ParticleSystem>().startColor = color;
        }
    }

}
public class Item : MonoBehaviour
{
    public enum kind
    {
        Weapon, Cloth, Skill, Unit, Projectile, Other
    }
    public string name;
    public kind Kind;
}
