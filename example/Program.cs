// The start: does the host's part. Starts the stand-in game, loads the four plug-in DLLs as BepInEx does,
// runs frames until each has logged "Loaded … Successfully", prints the factions they registered, then
// spawns each of their units and prints what it carries. "--bundle-mode-off" sets Neon Weapons'
// Loader.BundleMode to false before the plug-ins load, as a user edits that field.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Bootstrap;
using Landfall.TABS;
using UnityEngine;

Game.Start();
var plugins = new[] { "MondernDay", "HeroUnit", "Giant", "NeonWeapons" }.Select(n => Path.Combine(AppContext.BaseDirectory, n + ".dll")).ToArray();
if (args.Contains("--bundle-mode-off"))
    Assembly.LoadFrom(plugins[3]).GetType("Neon_Weapons.Loader").GetField("BundleMode").SetValue(null, false);
Chainloader.LoadPlugins(plugins);
if (!Engine.RunUntil(() => Debug.log.Count(l => l.StartsWith("Loaded ") && l.EndsWith(" Successfully")) == 4))
    throw new Exception("The plug-ins did not all load.");

var factions = LandfallUnitDatabase.GetDatabase().Factions;
Console.WriteLine();
foreach (var f in factions) Console.WriteLine($"{f.name} ({string.Join(", ", f.Units.Select(u => u.Entity.Name))})");

float x = 0;
foreach (var blueprint in factions.SelectMany(f => f.Units))
{
    Console.WriteLine($"\nSpawning {blueprint.Entity.Name}:");
    var unit = blueprint.Spawn(new Vector3(x += 5, 0, 0), Quaternion.identity, Team.Red)[0].GetComponent<Unit>();
    Console.WriteLine($"  {unit.Entity.Name}: health {unit.data.health}, size {unit.transform.localScale.x:0.##}, speed {blueprint.movementSpeedMuiltiplier}, cost {blueprint.Cost}");
    foreach (var (hand, held) in new[] { ("right", unit.holdingHandler.rightObject), ("left", unit.holdingHandler.leftObject) }.Where(h => h.Item2))
    {
        var range = held.GetComponent<RangeWeapon>();
        var melee = held.GetComponent<MeleeWeapon>();
        Console.WriteLine($"  {hand} hand: {held.name}" + (range ? $", fires {range.numberOfObjects} x {range.ObjectToSpawn.name} ({Colors(range.ObjectToSpawn)}) at range {range.maxRange}, spread {range.spread}" : "")
            + (melee ? $", damage {melee.damage}" : "") + $", parts: {string.Join(" ", held.GetComponentsInChildren<MonoBehaviour>().Select(c => c.GetType().Name).Distinct())}, materials: {Colors(held.gameObject)}");
    }
    Console.WriteLine($"  props: {string.Join(", ", unit.GetComponentsInChildren<PropItem>().Select(p => $"{p.name} [{string.Join(" ", p.GetComponentsInChildren<Renderer>().SelectMany(r => r.sharedMaterials).Select(m => m.name))}]"))}");
    Console.WriteLine($"  moves: {string.Join(", ", blueprint.objectsToSpawnAsChildren.Select(m => m.name))}");
}

static string Colors(GameObject go) => string.Join(" ", go.GetComponentsInChildren<Renderer>().SelectMany(r => r.sharedMaterials).Select(m => $"{m.name} {m.color}"));
