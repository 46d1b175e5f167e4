// Stand-in for the game's servers: the starting values of a new role per job, taken from the same
// playerconfig table the client reads (CPlayerConfig: 0 job, 1 level, 2 exp, 3 gold, 4 diamond,
// 5 vigor, 6 max vigor, 7 weapon, 8 clothes, 16 show equip "weapon~clothes"), or built in when the
// table isn't there.
using System;
using System.Collections.Generic;
using System.IO;

namespace StandIn
{
    public class JobTable
    {
        // The four jobs of the role-select stage (LoginScene.LoadSceneCompleted switches on them).
        public static readonly uint[] DefaultJobs = { 11000001, 11000002, 11000003, 11000004 };

        private readonly Dictionary<uint, string[]> m_rows = new Dictionary<uint, string[]>();

        public bool Loaded { get { return m_rows.Count > 0; } }

        // Reads "resources/staticdata/playerconfig.unity3d" under an assets folder; false when absent.
        public bool LoadFromAssets(string assetsPath)
        {
            if (string.IsNullOrEmpty(assetsPath)) return false;
            string path = Path.Combine(assetsPath, "resources", "staticdata", "playerconfig.unity3d");
            if (!File.Exists(path)) return false;
            Load(File.ReadAllText(path));
            return Loaded;
        }

        // Tab-separated rows as CStaticDownload reads them: '#' lines, empty lines and rows without a
        // numeric key are skipped.
        public void Load(string text)
        {
            m_rows.Clear();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                if (line.Length == 0 || line[0] == '#') continue;
                string[] cols = line.Split('\t');
                uint job;
                if (uint.TryParse(cols[0].Trim(), out job) && job != 0) m_rows[job] = cols;
            }
        }

        public bool IsJob(uint job)
        {
            return Loaded ? m_rows.ContainsKey(job) : Array.IndexOf(DefaultJobs, job) >= 0;
        }

        public Role NewRole(ulong accountId, ulong playerId, string name, uint job)
        {
            Role role = new Role();
            role.AccountId = accountId;
            role.PlayerId = playerId;
            role.Name = name;
            role.Job = job;
            string[] row;
            if (m_rows.TryGetValue(job, out row))
            {
                role.Level = (ushort)Math.Max(1u, Col(row, 1));
                role.Exp = Col(row, 2);
                role.Gold = Col(row, 3);
                role.Diamond = Col(row, 4);
                role.MaxVigor = (ushort)Math.Min(ushort.MaxValue - 1u, Col(row, 6));
                role.Vigor = (ushort)Math.Min(ushort.MaxValue - 1u, Col(row, 5));
                role.Weapon = Col(row, 7);
                role.Clothes = Col(row, 8);
                string[] show = row.Length > 16 ? row[16].Split('~') : new string[0];
                if (role.Weapon == 0 && show.Length > 0) role.Weapon = Parse(show[0]);
                if (role.Clothes == 0 && show.Length > 1) role.Clothes = Parse(show[1]);
            }
            else
            {
                role.Level = 1;
                role.MaxVigor = 100;
                role.Vigor = 100;
            }
            // Equipment ids follow HomeScene.SyncOtherPlayerPos: 311J0W01 (weapon), 312J0C01 (clothes)
            // with J the job's index (job - 11000000) and the first piece (W = C = 1).
            uint index = job > 11000000 ? job - 11000000 : job;
            if (role.Weapon == 0) role.Weapon = 31100000 + index * 10000 + 101;
            if (role.Clothes == 0) role.Clothes = 31200000 + index * 10000 + 101;
            return role;
        }

        private static uint Col(string[] row, int i)
        {
            return i < row.Length ? Parse(row[i]) : 0;
        }

        private static uint Parse(string s)
        {
            uint v;
            return uint.TryParse(s.Trim(), out v) ? v : 0;
        }
    }
}
