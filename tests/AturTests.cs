using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace AnomaliHyperV.Tests
{
    public class AturTests
    {
        /// <summary>
        /// Flattens the feature statuses in k.Fitur order, so expected arrays compare position by
        /// position.
        /// </summary>
        static int[] Status(Kondisi k) { return k.Fitur.Select(f => f.Status).ToArray(); }

        [Fact]
        public void MematikanLaluMenyalakan()
        {
            Salinan.Buat();
            var lapor = new List<string>(); var log = new List<string>();
            // The third feature is already off in the template, so it gets a "sudah mati" log line
            // and no progress message; lapor therefore holds two feature messages plus the boot
            // step.
            Assert.True(Mesin.Atur(false, lapor.Add, log));
            Assert.Equal(new[] { "Hyper-V: dimatikan", "Virtual Machine Platform: dimatikan",
                "Windows Hypervisor Platform: sudah mati", "Hypervisor saat boot: Off" }, log);
            Assert.Equal(new[] { "Mematikan Hyper-V...  (bisa 1-3 menit)", "Mematikan Virtual Machine Platform...  (bisa 1-3 menit)",
                "Mengatur hypervisor saat boot..." }, lapor);
            Kondisi k = Mesin.Cek();
            // The fourth feature is never touched by Atur and reads 0 in both directions.
            Assert.Equal(new[] { 2, 2, 2, 0 }, Status(k));
            Assert.Equal("Off", k.Peluncur);
            Assert.False(k.Enable);
            Assert.True(k.PerluRestart);

            // Only log is cleared; lapor keeps growing but is not checked again.
            log.Clear();
            Assert.True(Mesin.Atur(true, lapor.Add, log));
            Assert.Equal(new[] { "Hyper-V: dinyalakan", "Virtual Machine Platform: dinyalakan",
                "Windows Hypervisor Platform: dinyalakan", "Hypervisor saat boot: Auto" }, log);
            k = Mesin.Cek();
            Assert.Equal(new[] { 1, 1, 1, 0 }, Status(k));
            Assert.Equal("Auto", k.Peluncur);
            Assert.True(k.Enable);
        }

        [Fact]
        public void DismGagalTetapMengaturBoot()
        {
            Salinan.Buat();
            // Boot starts at Off, so the later Auto proves the boot step still ran after dism
            // failed.
            File.WriteAllText(Path.Combine("Boot", "BCD"), "Off\n");
            // dism.exe keeps its mode when rewritten, so this one runs in its place.
            File.WriteAllText(Path.Combine("System32", "dism.exe"), "#!/bin/sh\necho \"$*\" >> dism.log\nexit 5\n");
            var log = new List<string>();
            // One failing feature is enough to make Atur return false.
            Assert.False(Mesin.Atur(true, s => { }, log));
            // The script appends its arguments, and a single line shows dism ran only for the
            // feature that was not yet active.
            Assert.Equal(new[] { "/online /enable-feature /all /featurename:HypervisorPlatform /norestart" }, File.ReadAllLines("dism.log"));
            Assert.Equal(new[] { "Hyper-V: sudah aktif", "Virtual Machine Platform: sudah aktif",
                "Windows Hypervisor Platform: GAGAL (kode 5)", "Hypervisor saat boot: Auto" }, log);
            Assert.Equal("Auto", Mesin.Cek().Peluncur);
        }

        [Fact]
        public void WmiFiturGagalBukanBerhasil()
        {
            Salinan.Buat();
            // Without this file the stub searcher's ReadAllLines throws; Atur logs one failure
            // line for all features and still sets the boot entry.
            File.Delete(Path.Combine("System32", "wbem", "Win32_OptionalFeature.txt"));
            var log = new List<string>();
            Assert.False(Mesin.Atur(false, s => { }, log));
            Assert.Equal(new[] { "Fitur Windows: GAGAL dibaca (WMI)", "Hypervisor saat boot: Off" }, log);
        }

        [Fact]
        public void TanpaPeluncurBarisBootKosong()
        {
            Salinan.Buat();
            // With an empty boot file the launcher reads as an empty string, while Enable still
            // comes out true.
            File.WriteAllText(Path.Combine("Boot", "BCD"), "");
            Kondisi k = Mesin.Cek();
            Assert.Equal("", k.Peluncur);
            Assert.True(k.Enable);
        }
    }
}
