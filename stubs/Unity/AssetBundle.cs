// Stand-in for the Unity engine's AssetBundle. Unity's binary format is not read: a stand-in bundle is
// plain text, one asset a line, "name|components", lines starting with '#' being notes. A component is
// written as Type, Type*N (a renderer with N material slots), Child/Type (on a child object named
// Child) or Type.field=value (a number, word or enum value set on that component).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        Stream stream;
        List<GameObject> assets;

        /// <summary>Like Unity, the bundle reads its stream when its assets are first loaded, so the stream
        /// must stay open while the bundle is in use.</summary>
        public static AssetBundle LoadFromStream(Stream stream) => new AssetBundle { stream = stream };

        IEnumerable<GameObject> Assets()
        {
            if (assets != null) return assets;
            var read = new List<GameObject>();
            foreach (var line in new StreamReader(stream).ReadToEnd().Split('\n').Select(l => l.Trim()))
                if (line.Length > 0 && !line.StartsWith("#"))
                {
                    var parts = line.Split('|');
                    read.Add(Asset(parts[0], parts.Length > 1 ? parts[1] : ""));
                }
            return assets = read;
        }

        public T LoadAsset<T>(string name) where T : Object => LoadAllAssets<T>().FirstOrDefault(a => a.name == name);

        /// <summary>The assets of that type; for a component type, that component of each asset that has one.</summary>
        public T[] LoadAllAssets<T>() where T : Object =>
            Assets().Select(g => g is T t ? t : g.GetComponent<T>()).Where(a => a != null).ToArray();

        internal static GameObject Asset(string name, string components)
        {
            var go = new GameObject(name) { asset = true };
            foreach (var token in components.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                var host = go;
                var spec = token;
                int slash = spec.IndexOf('/');
                if (slash > 0)
                {
                    var child = spec[..slash];
                    host = go.transform.children.Select(c => c.gameObject).FirstOrDefault(c => c.name == child);
                    if (host == null)
                    {
                        host = new GameObject(child) { asset = true };
                        host.transform.SetParent(go.transform);
                    }
                    spec = spec[(slash + 1)..];
                }
                int eq = spec.IndexOf('='), dot = spec.IndexOf('.');
                if (eq > 0)
                {
                    var target = host.comps.First(c => c.GetType().Name == spec[..dot]);
                    var field = target.GetType().GetField(spec[(dot + 1)..eq]);
                    var text = spec[(eq + 1)..];
                    field.SetValue(target, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, text) : Convert.ChangeType(text, field.FieldType, CultureInfo.InvariantCulture));
                    continue;
                }
                var parts = spec.Split('*');
                var type = typeof(AssetBundle).Assembly.GetTypes().First(t => t.Name == parts[0] && typeof(Component).IsAssignableFrom(t));
                if (type == typeof(Transform)) continue;
                if (host.AddComponent(type) is Renderer r)
                    r.sharedMaterials = Enumerable.Range(0, parts.Length > 1 ? int.Parse(parts[1]) : 1)
                        .Select(i => new Material(Shader.Find("Standard")) { name = name + " " + i }).ToArray();
            }
            // A unit, weapon or prop carries its database entity under the asset's name.
            var entity = go.GetComponent<Landfall.TABS.CharacterItem>()?.Entity ?? go.GetComponent<Landfall.TABS.Unit>()?.Entity;
            if (entity != null) entity.Name = name;
            return go;
        }
    }
}
