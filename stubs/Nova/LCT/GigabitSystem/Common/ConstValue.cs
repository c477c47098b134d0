// Stand-in for the vendor's folder and file-name constants: every folder lies under the host's own folder.
using System;
using System.IO;

namespace Nova.LCT.GigabitSystem.Common
{
    public static class ConstValue
    {
        public static readonly string CONFIG_FOLDER = MakeFolder("Config");

        private static string MakeFolder(string name)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
