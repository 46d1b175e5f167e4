// Stand-in for the game's servers: an account and its roles as the stand-in server keeps them in memory.
using System.Collections.Generic;

namespace StandIn
{
    public partial class Account
    {
        public ulong Id;
        public string User;          // guest login name (saved by the client in loginInfo.txt)
        public string Password;
        public string Uuid;          // platform user id of an account login (1003), else null
        public string Sign;          // the account's unique mark, sent back on guest login
        public uint LastLoginJob;    // job of the role that entered the game last, 0 before any
        public Role CurrentRole;     // the role that entered the game last (restored on reconnect)
        public readonly List<Role> Roles = new List<Role>();

        public Role FindRole(ulong playerId)
        {
            return Roles.Find(r => r.PlayerId == playerId);
        }

        public Role FindRoleByJob(uint job)
        {
            return Roles.Find(r => r.Job == job);
        }
    }

    public partial class Role
    {
        public ulong AccountId;
        public ulong PlayerId;
        public string Name;
        public uint Job;
        public ushort Level;
        public uint Exp;
        public uint Gold;
        public uint Diamond;
        public ushort Vigor;
        public ushort MaxVigor;
        public uint Weapon;
        public uint Clothes;
        public ushort Chapter;
        public uint GuideStep;
        public uint QuestId;
        public float X, Y, Z;        // last position reported in the home town
        public bool InHome;

        public Protocol.Avatar ToAvatar()
        {
            Protocol.Avatar a = new Protocol.Avatar();
            a.uiAccountId = AccountId;
            a.uiPlayerId = PlayerId;
            a.uiPlayerLevel = Level;
            a.uiPlayerJob = Job;
            a.uiWeaponId = Weapon;
            a.uiClothesId = Clothes;
            a.strPlayerName = Name ?? string.Empty;
            return a;
        }
    }
}
