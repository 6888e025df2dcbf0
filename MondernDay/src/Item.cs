/*
 * Tags a component with a name and one of six item categories.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class Item : MonoBehaviour
{
    public enum kind
    {
        Weapon,Cloth,Skill,Unit,Projectile,Other
    }
    public string name;
    public kind Kind; 
}
