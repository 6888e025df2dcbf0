/*
 * Checks that a session loads four plugins, each logging a success line, and that the unit
 * database then lists their factions with units in order.
 */
using System.Linq;
using Landfall.TABS;
using UnityEngine;
using Xunit;

public class StartTests : SessionTest
{
    [Fact]
    public void TheFourPluginsLoadTogetherAndRegisterTheirFactions()
    {
        foreach (var name in new[] { "Mondern Day", "Hero unit", "Giant", "Neon Weapons" })
            Assert.Contains("Loaded " + name + " Successfully", Debug.log);
        // Grouping by name keeps the first faction of each name, so duplicate names can't make
        // ToDictionary throw.
        var factions = LandfallUnitDatabase.GetDatabase().Factions.GroupBy(f => f.name).ToDictionary(g => g.Key, g => g.First().Units.Select(u => u.Entity.Name).ToArray());
        Assert.Equal(new[] { "worker", "Meteorologist", "M16" }, factions["Mondern Day"]);
        Assert.Equal(new[] { "圣骑士", "快枪手", "114514" }, factions["Hero unit"]);
        Assert.Equal(new[] { "巨人血清", "艾伦野鸽" }, factions["巨人"]);
        Assert.Equal(new[] { "unit name" }, factions["faction name"]);
    }
}
