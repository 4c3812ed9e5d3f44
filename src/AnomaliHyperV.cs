/*
 * This file inspects and toggles the Windows virtualization stack: which Hyper-V-related optional
 * features exist and are on, the boot-time hypervisor launch type, memory integrity, pending
 * reboots and whether a hypervisor is running now. Mesin.Cek gathers these into one Kondisi
 * snapshot from the registry, WMI and bcdedit. Mesin.Atur takes a fresh snapshot, switches each
 * present feature with DISM, then sets hypervisorlaunchtype, reporting progress through a callback
 * and results into a log. DrawHelpers holds the palette, fonts and small GDI+ routines used by the
 * user interface.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AnomaliHyperV
{
    // ================= Logika Windows =================

    internal class Fitur
    {
        /// <summary>
        /// Kode is the feature name shared by WMI and DISM; Nama is only the display label.
        /// </summary>
        public string Kode;
        public string Nama;
        public int Status;   // 1 = aktif, 2 = mati, 0 = tidak ada
        /// <summary>
        /// A feature counts as present only for states 1 and 2, so a feature missing from the WMI
        /// result, with status 0, is treated as absent and is skipped by Atur.
        /// </summary>
        public bool Ada { get { return Status == 1 || Status == 2; } }
        public bool Aktif { get { return Status == 1; } }
    }

    /// <summary>
    /// A point-in-time snapshot filled in by Mesin.Cek; every field keeps its default when its
    /// source could not be read.
    /// </summary>
    internal class Kondisi
    {
        public bool BerjalanSekarang;
        public bool MemoryIntegrity;
        public bool PerluRestart;
        public bool FiturGagalDibaca;
        /// <summary>
        /// Holds the text bcdedit prints after hypervisorlaunchtype, such as "Auto" or "Off"; it
        /// stays empty if that line is missing or bcdedit fails.
        /// </summary>
        public string Peluncur = "";
        public int Build;
        public string Windows = "";
        public List<Fitur> Fitur = new List<Fitur>();

        /// <summary>
        /// An empty Peluncur is not "Off", so an unreadable boot setting never counts as disabled.
        /// </summary>
        public bool PeluncurMati { get { return Peluncur.Equals("Off", StringComparison.OrdinalIgnoreCase); } }
        public bool AdaFiturAktif { get { return Fitur.Any(f => f.Aktif); } }
        // Diaktifkan bila masih ada SATU komponen pun — fitur dan Integritas memori dihitung bersama.
        public bool Enable { get { return !PeluncurMati && (AdaFiturAktif || MemoryIntegrity); } }
        /// <summary>
        /// Build 22631 gives true and 19045 gives false, so the label in Cek says "Windows 11" or
        /// "Windows 10" from the build number alone.
        /// </summary>
        public bool Windows11 { get { return Build >= 22000; } }
    }

    /// <summary>
    /// Runs the system tools and reads system state; Cek is read-only, while Atur changes features
    /// and the boot configuration.
    /// </summary>
    internal static class Mesin
    {
        // Daftar fitur sama seperti di menu Fitur Windows
        static readonly string[,] Daftar = {
            { "Microsoft-Hyper-V-All",       "Hyper-V" },
            { "VirtualMachinePlatform",      "Virtual Machine Platform" },
            { "HypervisorPlatform",          "Windows Hypervisor Platform" },
            { "Containers-DisposableClientVM", "Windows Sandbox" }
        };

        // Dari proses 32 bit di Windows 64 bit, jalankan alat dari sysnative agar sistem 64 bit yang diubah
        static string Sys(string exe)
        {
            // Sysnative exists only as a redirection alias seen by 32-bit processes, so the
            // File.Exists check fails for 64-bit processes and they fall back to System32.
            string w = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            string coba = Path.Combine(w, "Sysnative", exe);
            if (!Environment.Is64BitProcess && Environment.Is64BitOperatingSystem && File.Exists(coba))
                return coba;
            return Path.Combine(w, "System32", exe);
        }

        public static int Jalankan(string exe, string arg, out string keluaran)
        {
            // Shell execution is off because redirecting output requires it; no console window is
            // shown.
            var si = new ProcessStartInfo(Sys(exe), arg)
            {
                UseShellExecute = false, CreateNoWindow = true,
                RedirectStandardOutput = true, RedirectStandardError = true
            };
            // Baca keluaran dahulu, baru tunggu proses selesai
            using (var proses = Process.Start(si))
            {
                string kel = proses.StandardOutput.ReadToEnd();
                string gal = proses.StandardError.ReadToEnd();
                proses.WaitForExit();
                // Standard output comes first, then standard error, joined without a separator;
                // callers parse this combined text.
                keluaran = (kel + gal).Trim();
                return proses.ExitCode;
            }
        }

        public static Kondisi Cek()
        {
            Kondisi k = new Kondisi();

            // Windows
            try
            {
                // If the key cannot be opened, rk is null and the exception is caught below,
                // leaving the label as plain "Windows" and Build at 0.
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    // A non-numeric value leaves Build at 0, which Windows11 then treats as
                    // Windows 10.
                    Int32.TryParse(rk.GetValue("CurrentBuildNumber", "0").ToString(), out k.Build);
                    string edition = (rk.GetValue("EditionID", "") ?? "").ToString();
                    k.Windows = (k.Windows11 ? "Windows 11" : "Windows 10") + " " + edition + "  (build " + k.Build + ")";
                }
            }
            catch { k.Windows = "Windows"; }

            // Fitur opsional
            Dictionary<string, int> status = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            // If the WMI query fails, the dictionary stays empty and every listed feature ends up
            // with Status 0, so FiturGagalDibaca records that they are unknown, not absent.
            try
            {
                // InstallState follows WMI's values (1 enabled, 2 disabled, others absent or
                // unknown), which is why Fitur.Status 1 and 2 mean present.
                using (ManagementObjectSearcher ms = new ManagementObjectSearcher(
                    "SELECT Name, InstallState FROM Win32_OptionalFeature"))
                foreach (ManagementObject mo in ms.Get())
                {
                    status[(mo["Name"] ?? "").ToString()] = Convert.ToInt32(mo["InstallState"]);
                }
            }
            catch { k.FiturGagalDibaca = true; }
            // Only the four features in Daftar are recorded; any other feature returned by WMI is
            // ignored.
            for (int i = 0; i < Daftar.GetLength(0); i++)
            {
                // TryGetValue leaves st at 0 when the name is missing, marking that feature as not
                // present.
                int st; status.TryGetValue(Daftar[i, 0], out st);
                k.Fitur.Add(new Fitur { Kode = Daftar[i, 0], Nama = Daftar[i, 1], Status = st });
            }

            // Hypervisor saat boot (BCD)
            try
            {
                string keluar;
                Jalankan("bcdedit.exe", "/enum {current}", out keluar);
                foreach (string baris in keluar.Split('\n'))
                {
                    string s = baris.Trim();
                    // The line looks like "hypervisorlaunchtype    Auto"; the keyword is 20
                    // characters, so Substring(20).Trim() leaves "Auto". If the line appears
                    // twice, the last one wins.
                    if (s.StartsWith("hypervisorlaunchtype", StringComparison.OrdinalIgnoreCase))
                        k.Peluncur = s.Substring(20).Trim();
                }
            }
            catch { }

            // Status yang tercatat sekarang
            try
            {
                using (ManagementObjectSearcher ms = new ManagementObjectSearcher(
                    "SELECT HypervisorPresent FROM Win32_ComputerSystem"))
                foreach (ManagementObject mo in ms.Get())
                    k.BerjalanSekarang = Convert.ToBoolean(mo["HypervisorPresent"]);
            }
            catch { }

            // Integritas memori
            try
            {
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(
                    @"SYSTEM\CurrentControlSet\Control\DeviceGuard\Scenarios\HypervisorEnforcedCodeIntegrity"))
                    k.MemoryIntegrity = rk != null && Convert.ToInt32(rk.GetValue("Enabled", 0)) == 1;
            }
            catch { }

            // Restart menunggu
            try
            {
                // The mere existence of this key is taken as a pending restart; its values are not
                // read.
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\Microsoft\Windows\CurrentVersion\Component Based Servicing\RebootPending"))
                    k.PerluRestart = rk != null;
            }
            catch { }

            // If the running hypervisor state disagrees with what the settings will produce at
            // next boot, a restart is flagged; for example, features turned off while
            // HypervisorPresent is still true gives true != false.
            if (k.BerjalanSekarang != k.Enable) k.PerluRestart = true;

            return k;
        }

        // Satu kali hidup/mati untuk semua fitur + hypervisorlaunchtype
        public static bool Atur(bool nyalakan, Action<string> lapor, List<string> log)
        {
            // Works from a fresh snapshot rather than one held by the caller, so features already
            // in the requested state are detected and skipped.
            Kondisi k = Cek();
            bool semuaOk = true;
            // Features that could not be read would all be skipped, so that counts as a failed
            // step.
            if (k.FiturGagalDibaca) { log.Add("Fitur Windows: GAGAL dibaca (WMI)"); semuaOk = false; }

            foreach (Fitur f in k.Fitur)
            {
                // Absent features are never passed to DISM, so machines without Windows Sandbox,
                // for example, do not get a failure entry.
                if (!f.Ada) continue;
                if (nyalakan == f.Aktif) { log.Add(f.Nama + ": sudah " + (nyalakan ? "aktif" : "mati")); continue; }
                lapor((nyalakan ? "Menyalakan " : "Mematikan ") + f.Nama + "...  (bisa 1-3 menit)");
                string keluar;
                // Enabling adds /all so parent features are enabled too; /norestart leaves the
                // restart to the user, and each call blocks until DISM exits.
                int kode = Jalankan("dism.exe", (nyalakan ? "/online /enable-feature /all"
                                                          : "/online /disable-feature")
                                       + " /featurename:" + f.Kode + " /norestart", out keluar);
                // A restart-required result still counts as success; any other non-zero code marks
                // the whole run as failed but does not stop the later steps.
                bool ok = (kode == 0 || kode == 3010);   // 3010 = butuh restart, tidak apa-apa
                log.Add(f.Nama + ": " + (ok ? (nyalakan ? "dinyalakan" : "dimatikan") : "GAGAL (kode " + kode + ")"));
                if (!ok) semuaOk = false;
            }

            lapor("Mengatur hypervisor saat boot...");
            string keluar2;
            // The boot setting is written even if some features failed, so the hypervisor launch
            // type always follows the requested direction.
            int kode2 = Jalankan("bcdedit.exe",
                "/set {current} hypervisorlaunchtype " + (nyalakan ? "auto" : "off"), out keluar2);
            log.Add("Hypervisor saat boot: " + (kode2 == 0 ? (nyalakan ? "Auto" : "Off") : "GAGAL (kode " + kode2 + ")"));
            if (kode2 != 0) semuaOk = false;

            return semuaOk;
        }
    }

    // ================= Tampilan =================

    internal static class DrawHelpers
    {
        // ---------- Palet warna ----------
        public static readonly Color BackgroundDeep = Color.FromArgb(10, 18, 28);
        public static readonly Color BackgroundMid = Color.FromArgb(15, 26, 39);
        public static readonly Color SurfaceLow = Color.FromArgb(19, 30, 44);
        public static readonly Color SurfaceHigh = Color.FromArgb(26, 39, 56);
        public static readonly Color Line = Color.FromArgb(34, 48, 68);
        public static readonly Color TextPrimary = Color.FromArgb(242, 246, 251);
        public static readonly Color TextSecondary = Color.FromArgb(182, 194, 211);
        public static readonly Color TextMuted = Color.FromArgb(120, 136, 158);
        public static readonly Color Primary = Color.FromArgb(11, 111, 232);
        public static readonly Color PrimaryHi = Color.FromArgb(46, 139, 255);
        public static readonly Color Success = Color.FromArgb(29, 185, 84);
        public static readonly Color Gold = Color.FromArgb(245, 181, 59);
        public static readonly Color Merah = Color.FromArgb(214, 64, 52);

        /// <summary>
        /// Each call creates a new Font, which the caller is responsible for disposing.
        /// </summary>
        public static Font SegoeFont(float s, bool b = false) { return new Font("Segoe UI", s, b ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point); }
        public static Font TahomaFont(float s, bool b = false) { return new Font("Tahoma", s, b ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point); }

        public static void FillRect(Graphics g, Color c, Rectangle r) { using (SolidBrush sb = new SolidBrush(c)) g.FillRectangle(sb, r); }
        /// <summary>
        /// Width and height are reduced by one because DrawRectangle strokes one pixel beyond the
        /// size it is given; this keeps the outline inside r.
        /// </summary>
        public static void Garis(Graphics g, Color c, Rectangle r) { using (Pen p = new Pen(c)) g.DrawRectangle(p, r.X, r.Y, r.Width - 1, r.Height - 1); }

        // Teks satu baris, dipotong dengan "..." bila melebihi kotak  (pengganti NoWrap/Ellipsis)
        public static void DrawText(Graphics g, string s, Font f, Color c, RectangleF r, int rata = 0, bool satuBaris = true)
        {
            // rata chooses horizontal alignment: 0 is left, 1 is centre, 2 is right.
            using (SolidBrush sb = new SolidBrush(c))
            using (StringFormat sf = new StringFormat { Alignment = rata == 1 ? StringAlignment.Center : (rata == 2 ? StringAlignment.Far : StringAlignment.Near), LineAlignment = satuBaris ? StringAlignment.Center : StringAlignment.Near })
            {
                sf.Trimming = StringTrimming.EllipsisCharacter;
                // With satuBaris false, text wraps and is top-aligned, but the ellipsis trimming
                // still applies to the last visible line.
                if (satuBaris) sf.FormatFlags = StringFormatFlags.NoWrap;
                g.DrawString(s, f, sb, r, sf);
            }
        }

        // Logo: huruf A dari poligon bernuansa biru
        public static void Logo(Graphics g, float x, float y, float s)
        {
            // The coordinates are on a 48-unit design grid scaled to size s; with s = 96 and x =
            // 10, the apex x of 24 maps to 10 + 24 * 2 = 58.
            Func<float[], PointF[]> P = a =>
            {
                PointF[] h = new PointF[a.Length / 2];
                for (int k = 0; k < h.Length; k++) h[k] = new PointF(x + a[k * 2] * s / 48f, y + a[k * 2 + 1] * s / 48f);
                return h;
            };
            // The polygons are filled in order, so the later, lighter shapes are painted over the
            // earlier ones where they overlap.
            using (SolidBrush b = new SolidBrush(Primary)) g.FillPolygon(b, P(new float[] { 15.5f, 26.2f, 32.6f, 29.4f, 31.4f, 34.6f, 14.3f, 31.4f }));
            using (SolidBrush b = new SolidBrush(Color.FromArgb(10, 79, 174))) g.FillPolygon(b, P(new float[] { 19, 3, 28, 3, 13, 45, 4, 45 }));
            using (SolidBrush b = new SolidBrush(PrimaryHi)) g.FillPolygon(b, P(new float[] { 20, 3, 29, 3, 44, 45, 35, 45 }));
            using (SolidBrush b = new SolidBrush(Color.FromArgb(140, 196, 255))) g.FillPolygon(b, P(new float[] { 20, 3, 28, 3, 24, 14.2f }));
        }
        public static void Titik(Graphics g, Color c, int x, int y, int d)
        {
            // Antialiasing is turned on only for the ellipse, then set to None afterwards rather
            // than restored to the previous mode.
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (SolidBrush sb = new SolidBrush(c)) g.FillEllipse(sb, x, y, d, d);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
        }
    }
}
