// Stand-in for FhpSLib, a modding library for the game: the game's content tables (HelpLibrary), a
// reflection helper, sprite reading (FhpSLibAssetsRead) and bundle mods (BundleModCore). Not FhpSLib's code.
using System.Collections.Generic;
using System.Linq;
using DM;
using Landfall.TABS;
using UnityEngine;

public static class FhpSLibAssetsRead
{
    /// <summary>The sprite of that name from the bundle, or from the loaded sprites when no bundle is given; null if none.</summary>
    public static Sprite GetSprite(string name, AssetBundle bundle) =>
        bundle ? bundle.LoadAsset<Sprite>(name) : Resources.FindObjectsOfTypeAll<Sprite>().FirstOrDefault(s => s.name == name);
}

namespace FhpSLib
{
    public static class HelpLibrary
    {
        static LandfallContentDatabase Db => ContentDatabase.Instance().LandfallContentDatabase;
        /// <summary>The game's tables by DatabaseID; setting one sets the game's.</summary>
        public static Dictionary<DatabaseID, GameObject> m_weapons { get => Db.m_weapons; set => Db.m_weapons = value; }
        public static Dictionary<DatabaseID, GameObject> m_characterProps { get => Db.m_characterProps; set => Db.m_characterProps = value; }
        public static Dictionary<DatabaseID, GameObject> m_unitBases { get => Db.m_unitBases; set => Db.m_unitBases = value; }
        public static void SetField<T>(this T obj, string field, object value) => SLMA.s.SetField(obj, field, value);
    }
}

namespace FhpSLib.BundleModCore
{
    public class SLMABundleMod
    {
        public bool Dev_mode;
        public string Name, Version;
        readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

        public static SLMABundleMod CreatSLMABundleMod(string name, string version) => new SLMABundleMod { Name = name, Version = version };
        public void AddAssetBundle(string name, AssetBundle bundle) => bundles[name] = bundle;

        /// <summary>Puts the bundle's weapons, props and unit bases into the game's tables and asset loader;
        /// in Dev_mode, logs each.</summary>
        public void LoadAssetBundle(string name)
        {
            foreach (var go in bundles[name].LoadAllAssets<GameObject>())
            {
                var table = ContentDatabase.Instance().LandfallContentDatabase.TableFor(go);
                if (table == null) continue;
                var id = (go.GetComponent<CharacterItem>()?.Entity ?? go.GetComponent<Unit>().Entity).GUID;
                table[id] = go;
                ContentDatabase.Instance().AssetLoader.Assets[id] = go;
                if (Dev_mode) Debug.Log(Name + " " + Version + " loaded " + go.name);
            }
            if (Dev_mode) Debug.Log(Name + " " + Version + " loaded bundle " + name);
        }
    }
}
