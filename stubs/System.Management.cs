// Stand-in for WMI (System.Management) off Windows, with only the members that Mesin calls.
// "SELECT a, b FROM Kelas" is answered from System32/wbem/Kelas.txt in the working directory:
// a first line of property names, then one instance a line, values separated by tabs.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObject
    {
        internal readonly Dictionary<string, object> Nilai = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public object this[string nama] { get { return Nilai[nama]; } }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        readonly string kueri;
        public ManagementObjectSearcher(string queryString) { kueri = queryString; }

        public List<ManagementObject> Get()
        {
            Match m = Regex.Match(kueri, @"^\s*SELECT\s+(.+?)\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            if (!m.Success) throw new ArgumentException("Invalid query: " + kueri);
            string[] baris = File.ReadAllLines(Path.Combine("System32", "wbem", m.Groups[2].Value + ".txt"));
            List<string> kolom = new List<string>(baris[0].Split('\t'));
            List<int> dipilih = new List<int>();
            foreach (string p in m.Groups[1].Value.Split(','))
            {
                if (p.Trim() == "*") { for (int i = 0; i < kolom.Count; i++) dipilih.Add(i); continue; }
                int j = kolom.FindIndex(c => c.Equals(p.Trim(), StringComparison.OrdinalIgnoreCase));
                if (j < 0) throw new ArgumentException("Invalid property: " + p.Trim());
                dipilih.Add(j);
            }
            List<ManagementObject> hasil = new List<ManagementObject>();
            for (int b = 1; b < baris.Length; b++)
            {
                if (baris[b].Trim() == "") continue;
                string[] sel = baris[b].Split('\t');
                ManagementObject mo = new ManagementObject();
                foreach (int j in dipilih) mo.Nilai[kolom[j]] = j < sel.Length ? sel[j] : null;
                hasil.Add(mo);
            }
            return hasil;
        }

        public void Dispose() { }
    }
}
