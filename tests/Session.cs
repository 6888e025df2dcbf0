// Loads the four plug-ins into one stand-in game session, once per run, as the example does (the
// stand-ins keep static state), and runs the tests one at a time, each class in the order of its names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx.Bootstrap;
using Landfall.TABS;
using SLMA;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCaseOrderer("ByName", "Tests")]

public class ByName : ITestCaseOrderer
{
    public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase => testCases.OrderBy(c => c.TestMethod.Method.Name);
}

/// <summary>Each test starts in the loaded session.</summary>
public abstract class SessionTest
{
    protected SessionTest() => Assert.True(Session.Loaded);
}

public static class Session
{
    public static readonly bool Loaded;

    static Session()
    {
        Game.Start();
        Chainloader.LoadPlugins(new[] { "MondernDay", "HeroUnit", "Giant", "NeonWeapons" }.Select(n => Path.Combine(AppContext.BaseDirectory, n + ".dll")).ToArray());
        Loaded = Engine.RunUntil(() => Debug.log.Count(l => l.StartsWith("Loaded ") && l.EndsWith(" Successfully")) == 4);
    }

    public static T Get<T>(string category, string name) => (T)SLMALoader.SDic[category][name];
    public static UnitBlueprint Blueprint(string name) => LandfallUnitDatabase.GetDatabase().Units.Last(u => u.Entity.Name == name);

    public static Unit Spawn(string name, Team team = Team.Red, float x = 0) =>
        Blueprint(name).Spawn(new Vector3(x, 0, 0), Quaternion.identity, team)[0].GetComponent<Unit>();

    public static GameObject Right(this Unit unit) => unit.holdingHandler.rightObject?.gameObject;
    public static GameObject Child(this GameObject go, string name) => go.GetComponentsInChildren<Transform>().First(t => t.name == name).gameObject;
    public static string[] Materials(this GameObject go) => go.GetComponentsInChildren<Renderer>().SelectMany(r => r.sharedMaterials).Select(m => m.name).ToArray();
}
