/*
 * Lazily created singleton component, kept across scene loads, that stores Item objects in a
 * static dictionary keyed by each item's name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MondernDay
{
    public class MyModItems : MonoBehaviour
    {
        private static Dictionary<string, Item> items = new Dictionary<string, Item>();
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
            // Add throws on a duplicate or null name.
            items.Add(item.name, item);
        }
        public Item GetItem(string name)
        {
            // TryGetValue overwrites this default, so a name that is not found returns null.
            Item item = new Item() {name = null, Kind = Item.kind.Other };
            items.TryGetValue(name, out item);
            return item;
        }
    }
    }
