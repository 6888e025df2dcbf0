using System.Collections;
using HarmonyLib;
using BepInEx;
using UnityEngine;
using SLMA;
namespace Neon_Weapons
{
    [BepInPlugin("NeonWeapons", "modmaker.cc.neonweapons", "1.0.0")]
    class Loader : BaseUnityPlugin
    {
        void Awake()
        {
            // The coroutine is started by name, so the string must match the method "call"
            // exactly.
            StartCoroutine("call");
        }
        public static bool BundleMode = true;//bool of if enable bundle, if you leave alone, you will not be able to use bundles

        //this is the main loading script of the mod

        IEnumerator call()
        {
            // These waits keep loading from running until the game's service locator and save
            // loader exist.
            yield return new WaitUntil(() => FindObjectOfType<ServiceLocator>() != null);
            yield return new WaitUntil(() => ServiceLocator.GetService<ISaveLoaderService>() != null);//wait until some objects are not null and can use them
            yield return new WaitForSecondsRealtime(0.3f);//wait some seconds


            // The loader instance has to exist before Init, which reads SDic and SLMADic.
            SLMALoader.GetInstance();//load the instance, this is a must

            DM.LandfallContentDatabase Land = DM.ContentDatabase.Instance().LandfallContentDatabase;
            UManager.Init(Land);//init the mod, in fact you are programing in Init


            // Patching runs only after Init, so patches never see a half-registered faction or
            // unit.
            new Harmony(UManager.modname).PatchAll();//use harmony

            // The edit hooks and blueprint edits are only registered when bundle mode is off.
            if (!BundleMode)//if not enable bundle mode then use these
            {
                GOSLMA.EditWeapons += UManager.EditWeapons;
                GOSLMA.EditClothes += UManager.EditClothes;
                GOSLMA.EditCombatMoves += UManager.EditCombatMoves;
                GOSLMA.CodeAfterSpawn += UManager.CodeAfterSpawn;
                GOSLMA.EditProjectiles += UManager.EditProjectiles;
                // This catches blueprints already loaded, including the one created in Init.
                Landfall.TABS.UnitBlueprint[] units = Resources.FindObjectsOfTypeAll<Landfall.TABS.UnitBlueprint>();
                foreach (Landfall.TABS.UnitBlueprint t in units) UManager.EditBlueprint(t, Land);
            }



            Debug.Log("Loaded " + UManager.modname + " Successfully");
            Debug.Log(UManager.modname + "is made in SFT by SampleModder");
            Debug.Log(UManager.modder + "wished you a pleasant trip");



            yield break;
        }

    }
}
