// Stand-in for the XNA 3.1 framework's Microsoft.Xna.Framework.Content: instead of compiled .xnb assets it reads the
// placeholder sources under the program folder: a PNG for a Texture2D (its size from the header), a .spritefont XML
// for a SpriteFont (measured from its Size), an .fx for an Effect. Asset names match files whatever their case, as on
// the Windows file system XNA ran on. A missing file throws ContentLoadException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager : IDisposable
    {
        private readonly Dictionary<string, object> _loaded = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public string RootDirectory { get; set; }

        public ContentManager(IServiceProvider serviceProvider) { RootDirectory = ""; }

        public T Load<T>(string assetName)
        {
            object asset;
            if (!_loaded.TryGetValue(assetName, out asset))
            {
                asset = read(typeof(T), assetName);
                _loaded[assetName] = asset;
            }
            return (T)asset;
        }

        private object read(Type type, string assetName)
        {
            if (type == typeof(Texture2D))
            {
                byte[] png = File.ReadAllBytes(find(assetName, ".png"));
                return new Texture2D(assetName, readBigEndian(png, 16), readBigEndian(png, 20));
            }
            if (type == typeof(SpriteFont))
                return new SpriteFont(float.Parse(XDocument.Load(find(assetName, ".spritefont")).Root.Element("Asset").Element("Size").Value));
            if (type == typeof(Effect))
                return new Effect(File.ReadAllText(find(assetName, ".fx")));
            throw new ContentLoadException("no reader for " + type.Name);
        }

        private static int readBigEndian(byte[] bytes, int at)
        {
            return (bytes[at] << 24) | (bytes[at + 1] << 16) | (bytes[at + 2] << 8) | bytes[at + 3];
        }

        // Walks the asset's path one name at a time, matching each name whatever its case.
        private string find(string assetName, string extension)
        {
            string path = Path.Combine(AppContext.BaseDirectory, RootDirectory);
            string[] names = (assetName + extension).Split('/', '\\');
            foreach (string name in names)
            {
                string match = null;
                if (Directory.Exists(path))
                    foreach (string entry in Directory.EnumerateFileSystemEntries(path))
                        if (string.Equals(Path.GetFileName(entry), name, StringComparison.OrdinalIgnoreCase)) match = entry;
                if (match == null) throw new ContentLoadException("asset not found: " + assetName);
                path = match;
            }
            return path;
        }

        public void Unload() { _loaded.Clear(); }

        public void Dispose() { _loaded.Clear(); }
    }
}
