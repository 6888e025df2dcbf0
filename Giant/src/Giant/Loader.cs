/*
 * Waits for the game's services to come up, then registers this mod's handlers and patches. Awake
 * starts a coroutine that blocks until a ServiceLocator exists and its save loader service is
 * registered, then pauses briefly. It then initialises UManager with the content database and
 * applies the Harmony patches. Next it chains UManager's handlers onto the GOSLMA callbacks, and
 * finally runs UManager.EditBlueprint over every UnitBlueprint already loaded.
 */
using BepInEx;
using Landfall.TABS;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HarmonyLib;
using System.Reflection.Emit;
using UnityEngine.UI;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;
using SLMA;
using System.Security.Cryptography;
using System.Media;
using System.Security.Policy;
using DM;
using Landfall.TABS.AI.Components;
using Landfall.TABS.AI.Components.Modifiers;
using Landfall.TABS.AI.Components.Tags;

namespace Giant
{
    [BepInPlugin("Giant", "modmaker.cc.giant", "1.0.0")]
    class Loader : BaseUnityPlugin
    {
        private void Awake()
        {
            // The coroutine is started by name, so the string must match the method name exactly;
            // renaming call without updating this string means the coroutine is not found.
            base.StartCoroutine("call");
        }
        private IEnumerator call()
        {
            yield return new WaitUntil(() => FindObjectOfType<ServiceLocator>() != null);
            yield return new WaitUntil(() => ServiceLocator.GetService<ISaveLoaderService>() != null);
            // Realtime wait, so the 0.3 s pause still elapses while the time scale is zero.
            yield return new WaitForSecondsRealtime(0.3f);
            SLMALoader.GetInstance();
            var contentDatabase = DM.ContentDatabase.Instance().LandfallContentDatabase;
            UManager.Init(contentDatabase);
            new Harmony(UManager.modname).PatchAll();
            // Each callback is combined with any handler already assigned instead of replacing it.
            // Because the new delegate is the left operand, UManager's handler runs before the
            // earlier ones.
            GOSLMA.EditWeapons = GOSLMA.EditWeapons == null ? new Action<GameObject, Team, Unit, MeleeWeapon, RangeWeapon, DM.LandfallContentDatabase>(UManager.EditWeapons) : new Action<GameObject, Team, Unit, MeleeWeapon, RangeWeapon, DM.LandfallContentDatabase>(UManager.EditWeapons) + GOSLMA.EditWeapons;
            GOSLMA.EditClothes = GOSLMA.EditClothes == null ? new Action<GameObject, CharacterItem, PropItemData, Unit, int, DM.LandfallContentDatabase>(UManager.EditClothes) : new Action<GameObject, CharacterItem, PropItemData, Unit, int, DM.LandfallContentDatabase>(UManager.EditClothes) + GOSLMA.EditClothes;
            GOSLMA.EditCombatMoves = GOSLMA.EditCombatMoves == null ? new Action<GameObject, int, Unit, DM.LandfallContentDatabase>(UManager.EditCombatMoves) : new Action<GameObject, int, Unit, DM.LandfallContentDatabase>(UManager.EditCombatMoves) + GOSLMA.EditCombatMoves;
            GOSLMA.CodeAfterSpawn = GOSLMA.CodeAfterSpawn == null ? new Action<Unit, DM.LandfallContentDatabase>(UManager.CodeAfterSpawn) : new Action<Unit, DM.LandfallContentDatabase>(UManager.CodeAfterSpawn) + GOSLMA.CodeAfterSpawn;
            GOSLMA.EditProjectiles = GOSLMA.EditProjectiles == null ? new Action<GameObject, ProjectileHit, Unit, DM.LandfallContentDatabase>(UManager.EditProjectiles) : new Action<GameObject, ProjectileHit, Unit, DM.LandfallContentDatabase>(UManager.EditProjectiles) + GOSLMA.EditProjectiles;
            // FindObjectsOfTypeAll also returns blueprint assets that are not placed in any scene,
            // so every loaded blueprint goes through EditBlueprint.
            foreach (var item in Resources.FindObjectsOfTypeAll<UnitBlueprint>())
                UManager.EditBlueprint(item, contentDatabase);
            UnityEngine.Debug.Log("Loaded " + UManager.modname + " Successfully");
            UnityEngine.Debug.Log(UManager.modname + "is made in SFT by NorriRo");
            UnityEngine.Debug.Log(UManager.modder + "wished you a pleasant trip");
        }
    }
}
