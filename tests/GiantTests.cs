/*
 * Checks the Giant plug-in inside the shared session: what loading it registered, how its serum
 * turns one kind of enemy into a giant and leaves others alone, how the unit creator gains bundle
 * bases and locks secret weapons, and how GiantContentDatas stores bundles and gates its logging.
 * Tests that change shared static state (unlock keys, Dev_mode) put it back in finally, since
 * later tests run in the same session. Bundle turns a text into a stream for
 * AssetBundle.LoadFromStream, so a test can describe a bundle's contents inline.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using GiantContent;
using Landfall.TABS;
using Landfall.TABS.UnitEditor;
using SLMA;
using SLMA.UPool;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GiantTests : SessionTest
{
    /// <summary>
    /// The text is encoded as UTF-8 bytes, so names written in any script survive into the stream.
    /// </summary>
    static AssetBundle Bundle(string text) => AssetBundle.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes(text)));

    [Fact]
    public void GiantLoadsItsBundleAndTheGiantFaction()
    {
        Assert.Equal("巨人变身", Giant.UManager.GiantMoves.name);
        Assert.Equal("SecretsCore", UnityEngine.Object.FindObjectOfType<ScenesManager>().name);
        Assert.Equal(new DatabaseID(1145144), ((Faction)SLMATool.SLMADic["巨人"]).Entity.GUID);
        var gun = Session.Blueprint("巨人血清").RightWeapon.GetComponent<RangeWeapon>();
        // A magazine of one with a cooldown and counter of 10 each means the serum gun fires one
        // shot, then waits.
        Assert.Equal((10f, 10f, 1), (gun.internalCooldown, gun.internalCounter, gun.magSize));
        Assert.NotNull(gun.ObjectToSpawn.GetComponent<SpinalFluid>());
        var giantBase = MyPool.GetObject("Giant");
        // The giant base carries no TeamColor, and every one of its materials is the wood
        // material.
        Assert.Null(giantBase.GetComponentInChildren<TeamColor>());
        Assert.All(giantBase.Materials(), m => Assert.Equal("M_Renaissance_Wood001", m));

        var eren = Session.Blueprint("艾伦野鸽");
        Assert.Equal((500f, 2f, 14, 14), (eren.health, eren.movementSpeedMuiltiplier, eren.m_props.Length, eren.m_propData.Length));
        var transform = eren.objectsToSpawnAsChildren.Single().GetComponent<UnitSpawner>();
        // transferHp is false, so the titan should not inherit the small unit's health.
        Assert.False(transform.transferHp);
        var titan = transform.unitBlueprint;
        Assert.Equal(("进击的巨人", 4000f, 2.8f, 10f), (titan.Entity.Name, titan.health, titan.sizeMultiplier, titan.attackSpeedMultiplier));
        Assert.Equal((4, 14), (titan.objectsToSpawnAsChildren.Length, titan.m_props.Length));

        var unit = Session.Spawn("艾伦野鸽", Team.Blue, -80);
        // Health is lowered to 120 first; the titan still spawning with 4000 shows the health was
        // not carried over.
        unit.data.health = 120;
        unit.gameObject.Child("野鸽变身(Clone)").GetComponent<UnitSpawner>().Spawn();
        // Last picks the newest unit of that name, since other units may already carry it in this
        // session.
        var spawned = Resources.FindObjectsOfTypeAll<Unit>().Last(u => u.Entity.Name == "进击的巨人");
        Assert.Equal((4000f, Team.Blue), (spawned.data.health, spawned.Team));
        Assert.StartsWith("GiantPunch", spawned.Right().name);
        Assert.StartsWith("GiantPunch", spawned.holdingHandler.leftObject.name);
    }

    [Fact]
    public void TheSerumTurnsASmallEnemyHumanoidIntoAGiant()
    {
        var victim = Session.Spawn("worker", Team.Red, 60);
        var serum = Session.Spawn("巨人血清", Team.Blue, 70).Right().GetComponent<RangeWeapon>().Fire(victim.data.mainRig).Single();
        Assert.Equal(Team.Blue, serum.GetComponent<TeamHolder>().team);
        serum.GetComponent<ProjectileHit>().Hit(victim.data.mainRig);
        // The victim converts to false, so the original unit no longer exists after the hit.
        Assert.False(victim);

        var giant = Resources.FindObjectsOfTypeAll<Unit>().Single(u => u.Entity.Name == "Giantworker");
        float factor = giant.unitBlueprint.sizeMultiplier / Session.Blueprint("worker").sizeMultiplier;
        Assert.InRange(factor, 1.8f, 2.21f);
        // Expected health is 70 × 0.9 × factor; with a factor of 2 that is 126, compared to two
        // decimal places.
        Assert.Equal(70 * 0.9f * factor, giant.data.health, 2);
        Assert.Equal(Team.Blue, giant.Team);
        Assert.StartsWith("MinoTaurGrab", giant.Right().name);
        // The new blueprint uses the pooled Giant object itself as its base, not a copy of it.
        Assert.Same(MyPool.GetObject("Giant"), giant.unitBlueprint.UnitBase);
        Assert.Contains(MyPool.GetObject("巨人咬"), giant.unitBlueprint.objectsToSpawnAsChildren);
        Assert.Equal(new[] { UnitRig.GearType.Hat, UnitRig.GearType.Armor }, giant.GetComponentsInChildren<PropItem>().Select(p => p.GearT));
        Assert.Equal("Minotaur_Death", s.GetField(giant.unitBlueprint, "deathRef"));
        Assert.Contains(Resources.FindObjectsOfTypeAll<GameObject>(), g => g.name == "变身特效(Clone)");
        // The worker blueprint keeps its name, so the conversion made a separate Giantworker
        // blueprint.
        Assert.Equal("worker", Session.Blueprint("worker").Entity.Name);
    }

    [Fact]
    public void TheSerumLeavesOtherUnitsAlone()
    {
        // The serum is instantiated on its own, with no gun, and given the blue team by hand.
        var shot = UnityEngine.Object.Instantiate(MyPool.GetObject("血清"));
        shot.GetComponent<TeamHolder>().team = Team.Blue;
        var fluid = shot.GetComponent<SpinalFluid>();
        Assert.False(fluid.DoEffect(new HitData()));
        // An empty hit and a rigidbody that belongs to no unit both make DoEffect return false.
        Assert.False(fluid.DoEffect(new HitData { rigidbody = new GameObject("debris").AddComponent<Rigidbody>() }));

        Unit Make(string name, Action<UnitBlueprint> edit, Team team = Team.Red)
        {
            var blueprint = SLMATool.CreateUnit(name);
            edit(blueprint);
            return blueprint.Spawn(Vector3.zero, Quaternion.identity, team)[0].GetComponent<Unit>();
        }
        var dead = Make("dead", b => { });
        dead.data.healthHandler.Die();
        // Five units that each fail one condition: larger size, more health, already dead, the
        // serum's own team, or another base.
        var others = new[] { Make("large", b => b.sizeMultiplier = 1.5f), Make("strong", b => b.health = 600), dead,
            Make("ally", b => { }, Team.Blue), Make("other base", b => b.UnitBase = MyPool.GetObject("Giant")) };
        int giants = Resources.FindObjectsOfTypeAll<Unit>().Count(u => u.Entity.Name.StartsWith("Giant"));
        Assert.All(others, u => Assert.True(fluid.DoEffect(new HitData { rigidbody = u.data.mainRig })));
        Assert.All(others, u => Assert.True(u));
        // DoEffect reports true for each of them, yet the count of Giant-named units must stay the
        // same.
        Assert.Equal(giants, Resources.FindObjectsOfTypeAll<Unit>().Count(u => u.Entity.Name.StartsWith("Giant")));
    }

    [Fact]
    public void TheUnitCreatorGetsBundleBasesAndLocksSecretWeapons()
    {
        // Two lines name SecretUnlock assets and one names a Unit, which becomes a new unit base.
        var bundle = Bundle("Arena#SecretSword|SecretUnlock\nArena#SecretAxe|SecretUnlock\nWarden|Unit\n");
        GiantContentDatas.Hiddens.LoadAssets(bundle);
        var warden = bundle.LoadAsset<Unit>("Warden");
        GiantContentDatas.UnitBasesData.bases.Add(warden);
        var (sword, axe) = (Session.Get<GameObject>("weapons", "KnightSword").GetComponent<WeaponItem>(), Session.Get<GameObject>("weapons", "Vladhammer").GetComponent<WeaponItem>());
        (sword.Entity.UnlockKey, axe.Entity.UnlockKey) = ("SecretSword", "SecretAxe");
        // Only SecretAxe is marked unlocked, so the sword stays locked and the axe opens.
        ServiceLocator.GetService<SaveLoader>().unlockedSecrets.Add("SecretAxe");
        try
        {
            // Loading the creator scene is expected to add the Warden base registered above to the
            // editor's list of bases.
            SceneManager.LoadScene("UnitCreator_GamepadUI");
            var added = UnityEngine.Object.FindObjectOfType<UnitEditorManager>().UnitBases.Last();
            Assert.Equal(("Warden", "MoreContent Custom:Warden"), (added.BaseDisplayName, added.UnitBaseBlueprint.Entity.Name));
            Assert.Same(warden.gameObject, added.UnitBaseBlueprint.UnitBase);
            // One frame runs before the weapon cells are checked.
            Engine.Frame();
            UnitEditorWeaponCell Cell(WeaponItem item) => Resources.FindObjectsOfTypeAll<UnitEditorWeaponCell>().Single(c => c.Item == item);
            var locked = Cell(sword);
            Assert.NotNull(locked.GetComponent<ScenesManager.CellMono>());
            Assert.Same(Session.Get<Sprite>("sprites", "Secret_Icon1"), locked.weaponTypeIcon.sprite);
            // The locked sword's cell shows the secret icon, and the cell, its button and its
            // jiggle animation are all disabled.
            Assert.False(locked.enabled || locked.GetComponent<Button>().enabled || locked.GetComponent<ScaleJiggleAnimation>().enabled);
            var open = Cell(axe);
            Assert.True(open.enabled && open.GetComponent<Button>().enabled && open.GetComponent<ScaleJiggleAnimation>().enabled);
            Assert.Null(open.weaponTypeIcon.sprite);

            SceneManager.LoadScene("Arena");
            var core = Resources.FindObjectsOfTypeAll<GameObject>().Single(g => g.name == "Core");
            // The Arena scene gets one SecretUnlock copy per bundle entry under Core, in the
            // bundle's order.
            Assert.Equal(new[] { "SecretSword(Clone)", "SecretAxe(Clone)" }, core.GetComponentsInChildren<SecretUnlock>().Select(u => u.name));
        }
        finally { sword.Entity.UnlockKey = axe.Entity.UnlockKey = null; }
    }

    [Fact]
    public void GiantContentDatasKeepsBundlesAndLogsOnlyInDevMode()
    {
        Assert.Null(GiantContentDatas.GetAssetBundle(null));
        // A null name and an unknown name both give null.
        Assert.Null(GiantContentDatas.GetAssetBundle("no such bundle"));
        var (first, second) = (Bundle(""), Bundle(""));
        GiantContentDatas.AddAssetBundle("pair", first);
        GiantContentDatas.AddAssetBundle("pair", second);
        Assert.Same(first, GiantContentDatas.GetAssetBundle("pair"));
        // A second bundle under a name already in use is stored under that name with "-" appended,
        // and the first keeps the plain name.
        Assert.Same(second, GiantContentDatas.GetAssetBundle("pair-"));

        int lines = Debug.log.Count;
        GiantContentDatas.Tools.Debug.Log("quiet");
        // With Dev_mode off, Log adds no line to the log.
        Assert.Equal(lines, Debug.log.Count);
        GiantContentDatas.Dev_mode = true;
        try { GiantContentDatas.Tools.Debug.LogWarning("loud"); }
        finally { GiantContentDatas.Dev_mode = false; }
        // With Dev_mode on, LogWarning writes its text prefixed with "Warning: ".
        Assert.Equal("Warning: loud", Debug.log.Last());
    }
}
