/*
 * Shows the Hyper-V state read by Mesin.Cek in a borderless window and switches Hyper-V through
 * Mesin.Atur. Checks and changes run on background threads. Their results come back to the UI
 * thread through BeginInvoke into PasangKondisi, which stores the Kondisi, clears sibuk and picks
 * the status line. OnPaint redraws the whole window each time and rebuilds the tombol map of
 * button rectangles, which the mouse handlers read through Arah, so a button only responds after a
 * paint has registered it. Program also has a --foto mode that saves a PNG of the window and a
 * --cek mode that writes the state to a text file, without showing the form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace AnomaliHyperV
{
    // KONTROL HYPER-V UNTUK VMWARE 10 SAJA.
    // Aplikasi ini hanya ENABLE / DISABLE Hyper-V dan feature yang berkaitan.
    internal class Jendela : Form
    {
        /// <summary>
        /// Holds the last Kondisi passed to PasangKondisi and stays null until the first check
        /// finishes; OnPaint and TulisStatus treat null as still checking.
        /// </summary>
        Kondisi k;
        /// <summary>
        /// Starts true, so the check, enable and disable buttons ignore clicks until the first
        /// check has finished. Klik also refuses to close the window while it is true.
        /// </summary>
        bool sibuk = true;
        string status = "Mengecek kondisi Hyper-V...";
        /// <summary>
        /// Key of the button under the mouse, or "" when none; OnPaint uses it for hover colors and
        /// MouseMove for the hand cursor.
        /// </summary>
        string sorot = "";
        Color warnaStatus = DrawHelpers.TextSecondary;
        /// <summary>
        /// Button key to hit rectangle. OnPaint fills it, clearing it first, with the keys "tutup",
        /// "kecil", "inti", "disable", "enable" and "cek".
        /// </summary>
        readonly Dictionary<string, Rectangle> tombol = new Dictionary<string, Rectangle>();

        [DllImport("user32.dll")] static extern bool ReleaseCapture();
        [DllImport("user32.dll")] static extern IntPtr SendMessage(IntPtr h, int msg, int w, int l);

        /// <summary>
        /// Passing false skips the automatic check, because --foto supplies the state itself
        /// through PasangKondisi. Otherwise the first check starts once the form is shown.
        /// </summary>
        public Jendela(bool langsungCek = true)
        {
            Text = "Anomali Hyper-V"; FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen; ClientSize = new Size(580, 600);
            BackColor = DrawHelpers.BackgroundDeep; DoubleBuffered = true;
            // If the icon cannot be extracted, the error is ignored and the form keeps its default
            // icon.
            try { Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch { }
            MouseMove += (s, e) =>
            {
                string a = Arah(e.Location);
                // Repaints only when the hovered key changes, so moving the mouse inside one
                // button or over empty space causes no redraw.
                if (a != sorot) { sorot = a; Cursor = a != "" ? Cursors.Hand : Cursors.Default; Invalidate(); }
            };
            MouseDown += (s, e) =>
            {
                if (e.Button != MouseButtons.Left) return;
                string a = Arah(e.Location);
                // A left press in the top 44 pixels that hits no button goes to ReleaseCapture and
                // SendMessage instead of Klik. The 44-pixel limit matches the header band OnPaint
                // draws, which ends at y 44.
                if (a == "" && e.Y < 44) { ReleaseCapture(); SendMessage(Handle, 0xA1, 2, 0); return; }
                Klik(a);
            };
            if (langsungCek) Shown += (s, e) => CekUlang();
        }

        // dipanggil juga dari Program saat mode --foto
        public void PasangKondisi(Kondisi kondisi)
        {
            // Does not repaint by itself, so callers invalidate afterwards. It runs on the UI
            // thread when posted through BeginInvoke, and directly in Main for --foto.
            k = kondisi; sibuk = false; TulisStatus();
        }

        /// <summary>
        /// Picks the status text and color from k. A failed feature read wins first, then a pending
        /// restart, then the enable or disable state.
        /// </summary>
        void TulisStatus()
        {
            if (k == null) return;
            // Features that could not be read leave the state unknown, so that comes first. A
            // pending restart takes priority over the enable or disable message, because the
            // current state is not final yet.
            if (k.FiturGagalDibaca)
            {
                status = "Fitur Windows gagal dibaca. Klik CEK ULANG.";
                warnaStatus = DrawHelpers.Merah;
                return;
            }
            if (k.PerluRestart)
            {
                status = "Perubahan menunggu RESTART. Restart PC supaya berlaku.";
                warnaStatus = DrawHelpers.Gold;
                return;
            }
            if (k.Enable)
            {
                status = k.Windows11
                    ? "Hyper-V masih ENABLE. Klik DISABLE sebelum install VMware 10."
                    : "Hyper-V sedang ENABLE.";
                warnaStatus = DrawHelpers.Gold;
            }
            else
            {
                status = "Hyper-V sudah DISABLE. VMware 10 siap dipakai.";
                warnaStatus = DrawHelpers.Success;
            }
        }

        /// <summary>
        /// Marks the form busy and shows the checking text, then reads the state on a background
        /// thread. The two BeginInvoke calls run in the order they are posted, so Invalidate runs
        /// after PasangKondisi has set the new state.
        /// </summary>
        void CekUlang()
        {
            sibuk = true;
            status = "Mengecek kondisi Hyper-V...";
            warnaStatus = DrawHelpers.TextSecondary;
            Invalidate();
            new Thread(() =>
            {
                Kondisi hasil = Mesin.Cek();
                BeginInvoke(new Action(() => PasangKondisi(hasil)));
                BeginInvoke(new Action(Invalidate));
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Returns the key of the first rectangle in tombol that contains the point, or "" when
        /// none does.
        /// </summary>
        string Arah(Point p)
        {
            foreach (KeyValuePair<string, Rectangle> a in tombol)
                if (a.Value.Contains(p)) return a.Key;
            return "";
        }

        void Klik(string a)
        {
            // Minimizing always works. Closing works only when idle, and every other button is
            // ignored while sibuk is true.
            if (a == "tutup") { if (!sibuk) Close(); return; }
            if (a == "kecil") { WindowState = FormWindowState.Minimized; return; }
            if (sibuk) return;
            if (a == "cek") { CekUlang(); return; }
            // tombol cepat Memory Integrity: buka halaman pengaturannya
            if (a == "inti")
            {
                // If the settings URI cannot be opened, the error is ignored and nothing else
                // happens.
                try { Process.Start("windowsdefender://coreisolation"); } catch { }
                return;
            }
            if (a == "disable" || a == "enable") Ubah(a == "enable");
        }

        /// <summary>
        /// Asks for confirmation, then runs Mesin.Atur on a background thread. Each progress text
        /// it reports becomes the status line, and each step it writes to log appears in the result
        /// dialog. Afterwards the state is read again and a restart is offered.
        /// </summary>
        void Ubah(bool nyalakan)
        {
            // A repeated request is skipped only when no restart is pending and the features were
            // read. Otherwise the change runs again.
            if (k != null && k.Enable == nyalakan && !k.PerluRestart && !k.FiturGagalDibaca)
            {
                status = "Hyper-V memang sudah " + (nyalakan ? "ENABLE." : "DISABLE.");
                warnaStatus = nyalakan ? DrawHelpers.Gold : DrawHelpers.Success;
                Invalidate();
                return;
            }
            string pesan = nyalakan
                ? "ENABLE Hyper-V?\r\n\r\nSetelah ini VMware Workstation 10 tidak bisa menyalakan VM sampai Hyper-V di-DISABLE lagi.\r\nPC perlu restart setelah selesai."
                : "DISABLE Hyper-V?\r\n\r\nYang dimatikan: Hyper-V, Virtual Machine Platform, Windows Hypervisor Platform, Windows Sandbox, dan hypervisor saat boot.\r\nWSL 2 dan emulator Android yang memakai Hyper-V ikut berhenti sampai di-ENABLE lagi.\r\nPC perlu restart setelah selesai.";
            if (MessageBox.Show(this, pesan, "Anomali Hyper-V",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            // The previous status text stays on screen until the first progress message arrives.
            sibuk = true; warnaStatus = DrawHelpers.TextSecondary; Invalidate();
            new Thread(() =>
            {
                var log = new List<string>(); bool ok;
                // The callback runs on the worker thread. Each message is posted to the UI thread,
                // so status is only written there.
                try { ok = Mesin.Atur(nyalakan, delegate(string s) { BeginInvoke(new Action(delegate() { status = s; Invalidate(); })); }, log); }
                catch (Exception x) { ok = false; log.Add("GAGAL: " + x.Message); }
                // Re-reads the state whether or not Atur succeeded, so the window shows what Cek
                // reports instead of the requested state.
                Kondisi hasil = Mesin.Cek();
                BeginInvoke(new Action(delegate()
                {
                    PasangKondisi(hasil); Invalidate();
                    string r = ok ? "Hyper-V berhasil di-" + (nyalakan ? "ENABLE" : "DISABLE") : "Ada langkah yang gagal";
                    DialogResult t = MessageBox.Show(this, r + "\r\n\r\n" + string.Join("\r\n", log) + "\r\n\r\nRestart PC sekarang supaya berlaku?",
                        "Anomali Hyper-V", MessageBoxButtons.YesNo, ok ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
                    // Runs shutdown.exe with "/r /t 5", a restart after five seconds. Its output
                    // in o is ignored and the status text says the same thing.
                    if (t == DialogResult.Yes) { string o; Mesin.Jalankan("shutdown.exe", "/r /t 5", out o); status = "PC akan restart dalam 5 detik..."; warnaStatus = DrawHelpers.Gold; Invalidate(); }
                }));
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Clears tombol before drawing. A button that is not drawn this time, such as "inti" when
        /// Memory Integrity is off, therefore cannot be hit. Positions are fixed pixel offsets laid
        /// out for the 580 by 600 client size.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            tombol.Clear();
            int w = ClientSize.Width, h = ClientSize.Height;

            using (var latar = new LinearGradientBrush(new Rectangle(0, 0, w, h), DrawHelpers.BackgroundMid, DrawHelpers.BackgroundDeep, 90f))
                g.FillRectangle(latar, 0, 0, w, h);
            DrawHelpers.Garis(g, DrawHelpers.Line, new Rectangle(0, 0, w, h));
            // The header band covers y 1 to 43 with a separator line at y 44, the same limit
            // MouseDown uses.
            DrawHelpers.FillRect(g, Color.FromArgb(8, 14, 22), new Rectangle(1, 1, w - 2, 43));
            DrawHelpers.FillRect(g, DrawHelpers.Line, new Rectangle(1, 44, w - 2, 1));
            g.SmoothingMode = SmoothingMode.AntiAlias;
            DrawHelpers.Logo(g, 16f, 11f, 22f);
            g.SmoothingMode = SmoothingMode.None;
            using (Font f = DrawHelpers.SegoeFont(9.5f, true))
                DrawHelpers.DrawText(g, "ANOMALI HYPER-V", f, DrawHelpers.TextPrimary, new RectangleF(44f, 0f, 260f, 44f), 0, true);

            // tombol jendela
            Rectangle tutup = new Rectangle(w - 44, 1, 43, 43);
            // At width 580, kecil spans x 492 to 535 and tutup spans x 536 to 579, at the right
            // edge of the header.
            Rectangle kecil = new Rectangle(w - 88, 1, 44, 43);
            tombol["tutup"] = tutup;
            tombol["kecil"] = kecil;
            if (sorot == "tutup") DrawHelpers.FillRect(g, DrawHelpers.Merah, tutup);
            if (sorot == "kecil") DrawHelpers.FillRect(g, DrawHelpers.SurfaceHigh, kecil);
            using (Pen pena = new Pen(DrawHelpers.TextSecondary, 1.4f))
            {
                // Two diagonals 10 pixels long draw the close cross; the single line below draws
                // the minimize dash.
                g.DrawLine(pena, tutup.X + 17, 17, tutup.X + 27, 27);
                g.DrawLine(pena, tutup.X + 27, 17, tutup.X + 17, 27);
                g.DrawLine(pena, kecil.X + 17, 22, kecil.X + 27, 22);
            }

            using (Font f = DrawHelpers.SegoeFont(15f, true))
                DrawHelpers.DrawText(g, "Enable / Disable Hyper-V", f, DrawHelpers.TextPrimary, new RectangleF(22f, 56f, w - 44, 32f), 0, true);
            using (Font f = DrawHelpers.TahomaFont(8.5f, false))
                DrawHelpers.DrawText(g, k == null ? "Membaca info Windows..." : k.Windows, f, DrawHelpers.TextSecondary, new RectangleF(24f, 88f, w - 48, 20f), 0, true);

            // peringatan Windows 11
            Rectangle peringatan = new Rectangle(24, 116, w - 48, 62);
            // The Windows 11 warning banner is drawn in every state; only the status text in
            // TulisStatus depends on k.Windows11.
            DrawHelpers.FillRect(g, Color.FromArgb(40, DrawHelpers.Gold), peringatan);
            DrawHelpers.FillRect(g, DrawHelpers.Gold, new Rectangle(peringatan.X, peringatan.Y, 4, peringatan.Height));
            using (Font f = DrawHelpers.TahomaFont(8.5f, true))
                DrawHelpers.DrawText(g, "WINDOWS 11: INSTALASI VMWARE VERSI 10 HARUS DISABLE HYPER-V", f, DrawHelpers.Gold,
                    new RectangleF(peringatan.X + 16, peringatan.Y + 8, peringatan.Width - 24, 18f), 0, true);
            using (Font f = DrawHelpers.TahomaFont(8f, false))
                DrawHelpers.DrawText(g, "Kalau Hyper-V masih enable, VMware 10 gagal menyalakan VM atau PC bisa bluescreen. Klik DISABLE HYPER-V, restart PC, baru install dan jalankan VMware 10.", f, DrawHelpers.TextPrimary,
                    new RectangleF(peringatan.X + 16, peringatan.Y + 27, peringatan.Width - 28, 34f), 0, false);

            // kartu kondisi
            Rectangle kartu = new Rectangle(24, 192, w - 48, 78);
            DrawHelpers.FillRect(g, DrawHelpers.SurfaceLow, kartu);
            DrawHelpers.Garis(g, DrawHelpers.Line, kartu);
            using (Font f = DrawHelpers.TahomaFont(7.5f, true))
                DrawHelpers.DrawText(g, "KONDISI HYPER-V", f, DrawHelpers.TextMuted, new RectangleF(kartu.X + 18, kartu.Y + 10, 200f, 16f), 0, true);
            string teks; Color warna;
            // The large state word uses red for ENABLE and green for DISABLE. The dot is only
            // drawn once a state is known, and the text shifts right by 28 pixels to make room for
            // it.
            if (k == null) { teks = "MENGECEK..."; warna = DrawHelpers.TextSecondary; }
            else if (k.Enable) { teks = "ENABLE"; warna = DrawHelpers.Merah; }
            else { teks = "DISABLE"; warna = DrawHelpers.Success; }
            if (k != null) DrawHelpers.Titik(g, warna, kartu.X + 20, kartu.Y + 40, 18);
            using (Font f = DrawHelpers.SegoeFont(20f, true))
                DrawHelpers.DrawText(g, teks, f, warna, new RectangleF(kartu.X + (k != null ? 46 : 18), kartu.Y + 28, 260f, 42f), 0, true);
            if (k != null)
            {
                // A pending restart takes over the badge before the enable or disable wording, the
                // same order TulisStatus uses.
                string label = k.PerluRestart ? "MENUNGGU RESTART" : k.Enable ? "VMWARE 10 TIDAK BISA" : "AMAN UNTUK VMWARE 10";
                Color warnaLabel = k.PerluRestart ? DrawHelpers.Gold : k.Enable ? DrawHelpers.Merah : DrawHelpers.Success;
                Rectangle lencana = new Rectangle(kartu.Right - 200, kartu.Y + 38, 182, 24);
                DrawHelpers.FillRect(g, Color.FromArgb(32, warnaLabel), lencana);
                DrawHelpers.Garis(g, Color.FromArgb(150, warnaLabel), lencana);
                using (Font f = DrawHelpers.TahomaFont(7.5f, true))
                    DrawHelpers.DrawText(g, label, f, warnaLabel, lencana, 1, true);
            }

            // daftar fitur
            Rectangle daftar = new Rectangle(24, 282, w - 48, 172);
            DrawHelpers.FillRect(g, DrawHelpers.SurfaceLow, daftar);
            DrawHelpers.Garis(g, DrawHelpers.Line, daftar);
            // Rows start 8 pixels below the top of the box and each Baris advances y by 26. The
            // 172-pixel box fits six rows (8 + 6 × 26 = 164).
            int y = daftar.Y + 8;
            if (k != null)
            {
                foreach (Fitur fitur in k.Fitur)
                    Baris(g, daftar, ref y, fitur.Nama,
                        !fitur.Ada ? "TIDAK ADA" : fitur.Aktif ? "ENABLE" : "DISABLE",
                        !fitur.Ada ? DrawHelpers.TextMuted : fitur.Aktif ? DrawHelpers.Merah : DrawHelpers.Success);
                // When Peluncur is empty, the boot row shows BAWAAN. It is red if any feature is
                // active and muted otherwise.
                if (k.Peluncur == "")
                    Baris(g, daftar, ref y, "Hypervisor saat boot", "BAWAAN", k.AdaFiturAktif ? DrawHelpers.Merah : DrawHelpers.TextMuted);
                else
                    Baris(g, daftar, ref y, "Hypervisor saat boot", k.PeluncurMati ? "OFF" : "AUTO", k.PeluncurMati ? DrawHelpers.Success : DrawHelpers.Merah);
                Baris(g, daftar, ref y, "Hypervisor berjalan sekarang", k.BerjalanSekarang ? "YA" : "TIDAK", k.BerjalanSekarang ? DrawHelpers.Merah : DrawHelpers.Success);
            }
            else
            {
                using (Font f = DrawHelpers.TahomaFont(8.5f, false))
                    DrawHelpers.DrawText(g, "Mengecek...", f, DrawHelpers.TextMuted, daftar, 1, true);
            }

            // peringatan Memory Integrity
            if (k != null && k.MemoryIntegrity)
            {
                // The strip runs from y 462 to 491, between the feature list ending at y 453 and
                // the main buttons starting at h − 96 = 504.
                Rectangle inti = new Rectangle(24, 462, w - 48, 30);
                DrawHelpers.FillRect(g, Color.FromArgb(36, DrawHelpers.Merah), inti);
                using (Font f = DrawHelpers.TahomaFont(7.8f, true))
                    DrawHelpers.DrawText(g, "Memory Integrity masih ON: hypervisor tetap jalan. Matikan manual.", f, DrawHelpers.TextPrimary,
                        new RectangleF(inti.X + 10, inti.Y, inti.Width - 140, inti.Height), 0, true);
                Rectangle buka = new Rectangle(inti.Right - 124, inti.Y + 4, 118, 22);
                tombol["inti"] = buka;
                DrawHelpers.FillRect(g, sorot == "inti" ? DrawHelpers.SurfaceHigh : DrawHelpers.SurfaceLow, buka);
                DrawHelpers.Garis(g, DrawHelpers.Line, buka);
                using (Font f = DrawHelpers.TahomaFont(7.5f, true))
                    DrawHelpers.DrawText(g, "BUKA PENGATURAN", f, DrawHelpers.TextPrimary, buka, 1, true);
            }

            // tombol utama
            int atas = h - 96;
            // Splits the width left after the 24-pixel margins and a 12-pixel gap. At width 580
            // this gives (580 − 48 − 12) / 2 = 260, so DISABLE spans x 24 to 283 and ENABLE spans
            // x 296 to 555.
            int lebar = (w - 48 - 12) / 2;
            Rectangle matikan = new Rectangle(24, atas, lebar, 46);
            Rectangle nyalakan = new Rectangle(24 + lebar + 12, atas, lebar, 46);
            tombol["disable"] = matikan;
            tombol["enable"] = nyalakan;
            Color redup = Color.FromArgb(40, 52, 68);
            // While busy, both buttons use the same dim color. Otherwise hover lightens the top
            // color of the gradient.
            using (var kuas = new LinearGradientBrush(matikan,
                sibuk ? redup : sorot == "disable" ? Color.FromArgb(52, 211, 110) : DrawHelpers.Success,
                sibuk ? redup : Color.FromArgb(18, 135, 60), 90f))
                g.FillRectangle(kuas, matikan);
            using (var kuas = new LinearGradientBrush(nyalakan,
                sibuk ? redup : sorot == "enable" ? DrawHelpers.PrimaryHi : DrawHelpers.Primary,
                sibuk ? redup : Color.FromArgb(6, 70, 200), 90f))
                g.FillRectangle(kuas, nyalakan);
            using (Font f = DrawHelpers.SegoeFont(10.5f, true))
            {
                DrawHelpers.DrawText(g, "DISABLE HYPER-V", f, Color.White, matikan, 1, true);
                DrawHelpers.DrawText(g, "ENABLE HYPER-V", f, Color.White, nyalakan, 1, true);
            }

            // baris status
            using (Font f = DrawHelpers.TahomaFont(8.5f, true))
                DrawHelpers.DrawText(g, status, f, warnaStatus, new RectangleF(24f, h - 42, w - 160, 30f), 0, true);
            // At 580 by 600 the button spans x 452 to 555 and y 562 to 585. The status text is 420
            // pixels wide and ends at x 444, so it stays left of the button.
            Rectangle cek = new Rectangle(w - 128, h - 38, 104, 24);
            tombol["cek"] = cek;
            DrawHelpers.FillRect(g, sorot == "cek" ? DrawHelpers.SurfaceHigh : DrawHelpers.SurfaceLow, cek);
            DrawHelpers.Garis(g, DrawHelpers.Line, cek);
            using (Font f = DrawHelpers.TahomaFont(7.5f, true))
                DrawHelpers.DrawText(g, "CEK ULANG", f, DrawHelpers.TextPrimary, cek, 1, true);
        }

        /// <summary>
        /// Draws one name and badge row at y and advances y by 26 through ref, so successive calls
        /// stack down the box.
        /// </summary>
        void Baris(Graphics g, Rectangle kotak, ref int y, string nama, string nilai, Color c)
        {
            Rectangle r = new Rectangle(kotak.X + 1, y, kotak.Width - 2, 26);
            using (Font f = DrawHelpers.TahomaFont(8.5f, false))
                DrawHelpers.DrawText(g, nama, f, DrawHelpers.TextPrimary, new RectangleF(r.X + 16, r.Y, r.Width - 160, r.Height), 0, true);
            Rectangle lencana = new Rectangle(r.Right - 112, r.Y + 4, 96, 18);
            DrawHelpers.FillRect(g, Color.FromArgb(30, c), lencana);
            DrawHelpers.Garis(g, Color.FromArgb(140, c), lencana);
            using (Font f = DrawHelpers.TahomaFont(7f, true))
                DrawHelpers.DrawText(g, nilai, f, c, lencana, 1, true);
            y += 26;
        }

        /// <summary>
        /// Renders the window into a bitmap by calling OnPaint on the bitmap's Graphics, so no
        /// visible window is needed. The image is saved as PNG, and tombol is refilled as a side
        /// effect.
        /// </summary>
        public void Foto(string berkas)
        {
            using (Bitmap bmp = new Bitmap(ClientSize.Width, ClientSize.Height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    OnPaint(new PaintEventArgs(g, new Rectangle(Point.Empty, ClientSize)));
                bmp.Save(berkas, ImageFormat.Png);
            }
        }
    }

    internal static class Program
    {
        /// <summary>
        /// WinForms and MessageBox need a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Both switches need a path as the second argument. With fewer than two arguments or
            // any other first argument, the normal window opens.
            if (args.Length >= 2 && args[0] == "--foto")
            {
                Jendela j = new Jendela(false);
                j.PasangKondisi(Mesin.Cek());
                j.Foto(args[1]); return;
            }
            if (args.Length >= 2 && args[0] == "--cek")
            {
                Kondisi k = Mesin.Cek();
                List<string> l = new List<string>();
                // Peluncur is written between quotes so that an empty value is still visible in
                // the output.
                l.Add(k.Windows); l.Add("Enable: " + k.Enable); l.Add("Peluncur: '" + k.Peluncur + "'");
                l.Add("Berjalan: " + k.BerjalanSekarang); l.Add("MemoryIntegrity: " + k.MemoryIntegrity);
                l.Add("PerluRestart: " + k.PerluRestart);
                foreach (Fitur f in k.Fitur) l.Add(f.Kode + " = " + f.Status);
                // File.WriteAllLines replaces any existing file at that path.
                File.WriteAllLines(args[1], l); return;
            }
            Application.Run(new Jendela());
        }
    }
}
