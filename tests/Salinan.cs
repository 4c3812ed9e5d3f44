using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AnomaliHyperV.Tests
{
    // Each test works in its own copy of the stand-in Windows (stubs/windows), which becomes the
    // working directory, as stubs/run does.
    static class Salinan
    {
        static readonly string Template = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/windows"));

        // Mono reads MONO_REGISTRY_PATH only once, so one copy of the registry serves the whole run;
        // a test that changes a key puts it back.
        static Salinan() { Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Buat(), "registry")); }

        public static string Buat()
        {
            string dir = Path.Combine(Path.GetTempPath(), "anomali-" + Path.GetRandomFileName());
            using (Process cp = Process.Start("cp", "-r \"" + Template + "\" \"" + dir + "\"")) cp.WaitForExit();
            Directory.SetCurrentDirectory(dir);
            return dir;
        }

        public static void Wmi(string kelas, string isi) { File.WriteAllText(Path.Combine("System32", "wbem", kelas + ".txt"), isi); }
    }
}
