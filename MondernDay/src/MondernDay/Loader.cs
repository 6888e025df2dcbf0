/*
 * Waits until the game's ServiceLocator object and save loader service exist, then builds the mod
 * content through UManager, applies this assembly's Harmony patches, subscribes UManager's
 * handlers to the GOSLMA editing events, and passes every loaded unit blueprint to
 * UManager.EditBlueprint.
 */
using BepInEx;
using DM;
using HarmonyLib;
using Landfall.TABS;
using SLMA;
using System.Collections;
using UnityEngine;

namespace MondernDay
{
    [BepInPlugin("MondernDay", "modauthor.cc.mondernday", "1.0.0")]
    class Loader : BaseUnityPlugin
    {
        private void Awake()
        {
            // The coroutine is started by name, because the waits it needs cannot happen inside
            // Awake, which returns at once.
            StartCoroutine("call");
        }
        IEnumerator call()
        {
            yield return new WaitUntil(() => FindObjectOfType<ServiceLocator>() != null);
            yield return new WaitUntil(() => ServiceLocator.GetService<ISaveLoaderService>() != null);
            //Dosen't stop! Please wait!
            yield return new WaitForSecondsRealtime(0.3f);//等待0.3秒 是防止集合冲突
            SLMALoader.GetInstance();
            var ogdb = ContentDatabase.Instance().LandfallContentDatabase;
            // Init runs before the blueprint loop so that the units whose names EditBlueprint
            // matches have already been created.
            UManager.Init(ogdb);
            var har = new Harmony(UManager.modname);
            har.PatchAll();
            GOSLMA.EditWeapons += UManager.EditWeapons;
            GOSLMA.EditClothes += UManager.EditClothes;
            GOSLMA.EditCombatMoves += UManager.EditCombatMoves;
            GOSLMA.CodeAfterSpawn += UManager.CodeAfterSpawn;
            GOSLMA.EditProjectiles += UManager.EditProjectiles;
            // FindObjectsOfTypeAll also returns blueprint assets not placed in any scene;
            // blueprints whose names match no case in EditBlueprint are left unchanged.
            foreach (var i in Resources.FindObjectsOfTypeAll<UnitBlueprint>())  
                UManager.EditBlueprint(i, ogdb);
            Debug.Log("Loaded " + UManager.modname + " Successfully");
            Debug.Log(UManager.modname + "is made in SFT by ModAuthor");
            Debug.Log(UManager.modder + "wished you a pleasant trip");
        }
    }
}
