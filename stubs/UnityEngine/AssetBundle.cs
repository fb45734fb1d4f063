// Stand-in for AssetBundle: a zip of assets stored by their project path ("Assets/Resources/...png"),
// read with the same conversions as Resources.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        ZipArchive zip;

        internal static AssetBundle FromZip(byte[] data)
        {
            try { return new AssetBundle { zip = new ZipArchive(new MemoryStream(data)) }; }
            catch (InvalidDataException) { return null; }
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            var entry = zip?.GetEntry(name);
            if (entry == null) return null;
            using var s = entry.Open();
            var data = new MemoryStream();
            s.CopyTo(data);
            var asset = Resources.FromBytes(data.ToArray(), typeof(T));
            asset.name = Path.GetFileNameWithoutExtension(name);
            return (T)asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            zip?.Dispose();
            zip = null;
        }
    }
}
