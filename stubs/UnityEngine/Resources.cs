// Stand-in for UnityEngine.Resources: Load(path) gives the TextAsset of the file Resources/<path>.<any extension>
// beside the running assembly (src/Resources is copied there); null when there is none.
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            var dir = Path.Combine(System.AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }
}
