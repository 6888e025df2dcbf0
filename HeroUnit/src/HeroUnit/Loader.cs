/*
 * Boots the mod as a BepInEx plugin. Awake starts a coroutine that waits for the game's services
 * to exist and then runs setup in a fixed order. UManager.Init registers content first, then
 * Harmony patches are applied under UManager.modname. Next, UManager's handlers are subscribed to
 * the GOSLMA edit events, and finally every loaded UnitBlueprint is passed through
 * UManager.EditBlueprint.
 */
using BepInEx;
using DM;
using FhpSLib;
using HarmonyLib;
using Landfall.TABS;
using SLMA;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HeroUnit
{
    [BepInPlugin("HeroUnit", "modder.cc.herounit", "1.0.0")]
    internal class Loader : BaseUnityPlugin
    {
        private void Awake()
        {
            // The coroutine is started by its name as a string, so this text must match the method
            // name exactly.
            StartCoroutine("call");
        }
        private IEnumerator call()
        {
            yield return new WaitUntil(() => GameObject.FindObjectOfType<ServiceLocator>() != null);
            yield return new WaitUntil(() => ServiceLocator.GetService<ISaveLoaderService>() != null);
            // This wait uses real time, so the extra delay still passes when the game's time scale
            // is zero.
            yield return new WaitForSecondsRealtime(.3f);
            SLMALoader.GetInstance();
            LandfallContentDatabase contentDatabase = ContentDatabase.Instance().LandfallContentDatabase;
            UManager.Init(contentDatabase);
            Harmony harmony = new Harmony(UManager.modname);
            harmony.PatchAll();
            GOSLMA.EditWeapons += UManager.EditWeapons;
            GOSLMA.EditClothes += UManager.EditClothes;
            GOSLMA.EditCombatMoves += UManager.EditCombatMoves;
            GOSLMA.CodeAfterSpawn += UManager.CodeAfterSpawn;
            GOSLMA.EditProjectiles += UManager.EditProjectiles;
            // FindObjectsOfTypeAll also returns loaded assets that are not in a scene, so
            // blueprints held only in memory are edited too. EditBlueprint compares against the
            // names that Init passes to CreateUnit.
            UnitBlueprint[] allObjectsOfTypeAll = Resources.FindObjectsOfTypeAll<UnitBlueprint>();
            for (int f = 0; f < allObjectsOfTypeAll.Length; f++)
            {
                UManager.EditBlueprint(allObjectsOfTypeAll[f], contentDatabase);
            }
            Debug.Log("Loaded " + UManager.modname + " Successfully");
            Debug.Log(UManager.modname+"is made in SYREVAN by NorriRo");
            Debug.Log(UManager.modder+"wished you a pleasant trip");
        }
    }
}
