// Stand-in for the game's servers: the new player's way in. A role made at chapter 0 is taken by
// the client through the teaching battle; its clear (3065) moves the role on to chapter 1, told to
// the client (3091 CurChapter) before it goes to the home town. The guides the client has shown
// (3027) are kept on the role and sent back when it enters the game (3015 uiGuideStep), so none is
// shown twice.
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class GameServer
    {
        // 3027 C2GGuideStep: the role's guide progress.
        private void OnGuideStep(Connection c, BinaryReader br)
        {
            C2GGuideStep req = new C2GGuideStep();
            req.Read(br);
            if (c.Role == null) return;
            c.Role.GuideStep = req.uiGuideStep;
            Write("connection " + c.Id + ": player " + c.Role.PlayerId + " guide step " + req.uiGuideStep);
        }

        // 3065 C2GClearTeachChapter: the teaching battle is won; the role moves on to chapter 1.
        private void OnClearTeachChapter(Connection c, BinaryReader br)
        {
            C2GClearTeachChapter req = new C2GClearTeachChapter();
            req.Read(br);
            Role role = c.Role;
            if (role == null || role.Chapter != 0) return;
            role.Chapter = 1;
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_CurChapter, role.Chapter);
            Write("connection " + c.Id + ": player " + role.PlayerId + " cleared the teaching battle, chapter 1");
        }
    }
}
