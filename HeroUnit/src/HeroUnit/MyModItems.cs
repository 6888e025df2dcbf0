/*
 * Keeps one persistent MyModItems object and a static table of Items keyed by name. GetInstance
 * creates the holder on first use and keeps it across scene loads. AddItem stores an Item under
 * its name, and GetItem looks one up.
 */
using System.Collections.Generic;
using UnityEngine;
using static Item;

namespace HeroUnit
{
    public class MyModItems : MonoBehaviour
    {
        static Dictionary<string, Item> items = new Dictionary<string, Item>();
        private static MyModItems instance { get; set; }
        public static MyModItems GetInstance()
        {
            if (instance == null)
            {
                instance = new GameObject("MyModItems").AddComponent<MyModItems>();
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
        public void AddItem(Item item)
        {
            // Dictionary.Add throws if an Item with the same name is already stored.
            items.Add(item.name, item);
        }
        public Item GetItem(string name)
        {
            Item item = new Item() { name = null, Kind = kind.Other };
            // On a miss, TryGetValue writes null into item, so an unknown name returns null.
            items.TryGetValue(name, out item);
            return item;
        }
    }
}
