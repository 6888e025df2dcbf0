/*
 * Extends the gamepad unit creator and places hidden content whenever a scene loads. When the unit
 * creator scene loads, extra unit bases are appended to the editor's base list, and a coroutine
 * attaches CellMono to the weapon cells. Each frame, CellMono greys out weapons whose unlock key
 * names a secret that has not been unlocked. CellMono's static name list is built once and shared
 * by every cell. Scenes listed in Hiddens get their secret prefabs instantiated under a new "Core"
 * object.
 */
using BepInEx;
using SLMA;
using Landfall.TABS;
using Landfall.TABS.UnitEditor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GiantContent
{
    public class ScenesManager : MonoBehaviour
    {
        /// <summary>
        /// Subscribing here makes SceneLoaded run for every scene loaded after this component is
        /// created.
        /// </summary>
        public ScenesManager()
        {
            SceneManager.sceneLoaded += SceneLoaded;
        }
        public void SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            if (scene.name == "UnitCreator_GamepadUI")
            {
                // Started before the bases are added; the coroutine waits for weapon cells on its
                // own.
                StartCoroutine(Set());
                // Only root objects are searched, and the first one carrying UnitEditorManager is
                // used.
                UnitEditorManager manager = scene.GetRootGameObjects().ToList().Find(x => x.GetComponent<UnitEditorManager>()).GetComponent<UnitEditorManager>();
                // The array is copied to a list so entries can be appended, then written back as a
                // new array below.
                List<UnitEditorManager.UnitBaseWrapper> bases = manager.UnitBases.ToList();
                foreach(Unit item in GiantContentDatas.UnitBasesData.bases)
                {
                    // Each base gets its own blueprint built from the "CustomWobbler" blueprint
                    // and named from the entity.
                    UnitBlueprint blueprint = SLMATool.CreateUnit("MoreContent Custom:" + item.Entity.Name, SLMALoader.SDic["blueprints"]["CustomWobbler"] as UnitBlueprint, null, null);
                    blueprint.UnitBase = item.gameObject;
                    bases.Add(new UnitEditorManager.UnitBaseWrapper()
                    {
                        BaseDisplayName = item.Entity.Name,
                        BaseIcon = item.Entity.SpriteIcon,
                        UnitBaseBlueprint = blueprint,
                        UnitBaseRestriction = default(CharacterItem.UnitBaseRestrictions)
                    });
                }
                manager.UnitBases = bases.ToArray();
            }
            // A scene named here must also be a key in secrets, or the lookup below throws.
            if(GiantContentDatas.Hiddens.scences.Contains(scene.name))
            {
                GameObject core = new GameObject("Core");
                foreach(var go in GiantContentDatas.Hiddens.secrets[scene.name])
                {
                    Instantiate(go, core.transform);
                }
            }
        }
        public class CellMono : MonoBehaviour
        {
            /// <summary>
            /// Names of SecretUnlock objects, matched against each weapon's unlock key.
            /// </summary>
            public static List<string> texts;
            public void Update()
            {
                // GetComponentInChildren also searches this object itself, so the cell, button and
                // animation found here can sit on the same object that carries this component.
                // Runs every frame, so a weapon is greyed out again until its secret is unlocked;
                // once unlocked the cell is left as it is.
                if (texts.Contains(GetComponentInChildren<UnitEditorWeaponCell>().Item.Entity.UnlockKey) && !ServiceLocator.GetService<ISaveLoaderService>().HasUnlockedSecret(GetComponentInChildren<UnitEditorWeaponCell>().Item.Entity.UnlockKey))
                {
                    GetComponentInChildren<UnitEditorWeaponCell>().weaponTypeIcon.sprite = SLMALoader.SDic["sprites"]["Secret_Icon1"] as Sprite;
                    GetComponentInChildren<Button>().enabled = false;
                    GetComponentInChildren<ScaleJiggleAnimation>().enabled = false;
                    GetComponentInChildren<UnitEditorWeaponCell>().enabled = false;
                }
            }
            public void Start()
            {
                // Only the first cell to start fills the list; later cells reuse it.
                if(texts == null)
                {
                    texts = new List<string>();
                    foreach(SecretUnlock item in GiantContentDatas.Hiddens.unlocks)
                    {
                        GiantContentDatas.Tools.Debug.LogWarning(item.gameObject.name);
                        texts.Add(item.gameObject.name);
                    }
                }
            }
        }
        public IEnumerator Set()
        {
            // Waits until more than one cell exists; cells created after this scan get no
            // CellMono.
            yield return new WaitUntil(() => Resources.FindObjectsOfTypeAll<UnitEditorWeaponCell>().Length > 1);
            foreach(var cell in Resources.FindObjectsOfTypeAll<UnitEditorWeaponCell>())
            {
                // Skipping cells that already have one avoids duplicate components on repeated
                // loads.
                if (!cell.GetComponent<CellMono>()) cell.gameObject.AddComponent<CellMono>();
            }
        }
    }
}
