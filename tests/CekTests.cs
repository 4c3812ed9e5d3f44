using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace AnomaliHyperV.Tests
{
    public class CekTests
    {
        const string Versi = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        const string Inti = @"SYSTEM\CurrentControlSet\Control\DeviceGuard\Scenarios\HypervisorEnforcedCodeIntegrity";
        const string Tertunda = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Component Based Servicing\RebootPending";

        /// <summary>
        /// CreateSubKey opens the key or creates it, so the value can be set either way; the key is
        /// disposed right after.
        /// </summary>
        static void Atur(string kunci, string nama, object nilai)
        {
            using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(kunci)) rk.SetValue(nama, nilai);
        }

        [Fact]
        public void MembacaKondisiWindows()
        {
            Salinan.Buat();
            Kondisi k = Mesin.Cek();
            Assert.Equal("Windows 11 Professional  (build 22631)", k.Windows);
            Assert.Equal(new[] { 1, 1, 2, 0 }, k.Fitur.Select(f => f.Status));
            Assert.Equal(new[] { "Hyper-V", "Virtual Machine Platform", "Windows Hypervisor Platform", "Windows Sandbox" }, k.Fitur.Select(f => f.Nama));
            Assert.True(k.BerjalanSekarang);
            Assert.True(k.MemoryIntegrity);
            Assert.True(k.Enable);
            Assert.False(k.PerluRestart);
        }

        [Fact]
        public void EnableDariFiturAtauMemoryIntegrity()
        {
            Salinan.Buat();
            // Replaces the feature class with only two rows, both at InstallState 2, and the
            // system class with HypervisorPresent False; Enable still comes out true while memory
            // integrity is 1.
            Salinan.Wmi("Win32_OptionalFeature", "Name\tInstallState\nMicrosoft-Hyper-V-All\t2\nVirtualMachinePlatform\t2\n");
            Salinan.Wmi("Win32_ComputerSystem", "HypervisorPresent\nFalse\n");
            Kondisi k = Mesin.Cek();
            Assert.True(k.Enable);
            Assert.True(k.PerluRestart);
            try
            {
                // With memory integrity off and those features, both Enable and PerluRestart turn
                // false.
                Atur(Inti, "Enabled", 0);
                k = Mesin.Cek();
                Assert.False(k.Enable);
                Assert.False(k.PerluRestart);
            }
            finally { Atur(Inti, "Enabled", 1); }
        }

        [Fact]
        public void Windows10DiBawahBuild22000()
        {
            Salinan.Buat();
            try
            {
                // Build 19045 is below 22000, so the label reads Windows 10 and Windows11 is
                // false; the template's 22631 gives Windows 11.
                Atur(Versi, "CurrentBuildNumber", "19045");
                Kondisi k = Mesin.Cek();
                Assert.Equal("Windows 10 Professional  (build 19045)", k.Windows);
                Assert.False(k.Windows11);
            }
            finally { Atur(Versi, "CurrentBuildNumber", "22631"); }
        }

        [Fact]
        public void RebootPendingBerartiPerluRestart()
        {
            Salinan.Buat();
            // An empty key is enough; its presence alone makes PerluRestart true, and it is
            // deleted afterwards.
            Registry.LocalMachine.CreateSubKey(Tertunda).Close();
            try { Assert.True(Mesin.Cek().PerluRestart); }
            finally { Registry.LocalMachine.DeleteSubKey(Tertunda); }
        }

        [Fact]
        public void ModeCekMenulisKondisi()
        {
            string berkas = Path.Combine(Salinan.Buat(), "kondisi.txt");
            // Calls the program's entry point with command-line arguments; the expected file gives
            // the lines --cek writes, one per feature as name = status.
            typeof(Mesin).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "--cek", berkas } });
            Assert.Equal(new[] {
                "Windows 11 Professional  (build 22631)", "Enable: True", "Peluncur: 'Auto'", "Berjalan: True",
                "MemoryIntegrity: True", "PerluRestart: False", "Microsoft-Hyper-V-All = 1",
                "VirtualMachinePlatform = 1", "HypervisorPlatform = 2", "Containers-DisposableClientVM = 0" }, File.ReadAllLines(berkas));
        }

        [Fact]
        public void ModeFotoMenulisPng()
        {
            string berkas = Path.Combine(Salinan.Buat(), "jendela.png");
            // --foto must write an image of 580 by 600 pixels.
            typeof(Mesin).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "--foto", berkas } });
            using (Image gambar = Image.FromFile(berkas))
                Assert.Equal(new Size(580, 600), gambar.Size);
        }

        [Fact]
        public void JendelaMengecekSaatDibuka()
        {
            string dir = Salinan.Buat();
            // The reference image comes from a window built with false and filled directly with
            // the Cek result.
            using (Jendela diharap = new Jendela(false))
            {
                diharap.PasangKondisi(Mesin.Cek());
                diharap.Foto(Path.Combine(dir, "diharap.png"));
            }
            using (Jendela j = new Jendela())
            {
                j.Show();
                DateTime batas = DateTime.Now.AddSeconds(20);
                bool sama = false;
                // Pumps messages and re-saves the window image for up to 20 seconds, passing only
                // once its bytes match the reference exactly.
                while (!sama && DateTime.Now < batas)
                {
                    Application.DoEvents();
                    j.Foto(Path.Combine(dir, "jendela.png"));
                    sama = File.ReadAllBytes(Path.Combine(dir, "jendela.png")).SequenceEqual(File.ReadAllBytes(Path.Combine(dir, "diharap.png")));
                }
                Assert.True(sama);
            }
        }
    }
}
