// Stand-in for the game's servers: the monthly sign-in (with re-signs of missed days and the
// cumulative rewards), the seven-day login rewards, and gift codes. Rewards come from the client's
// sign table (CSevenLoader): rows 1-7 the seven days, 10000 + day the day of the month, 20000 + n
// the reward for n days signed in a month. Days are counted on this machine's calendar, as the
// client's SIGNMediator shows them.
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public DateTime Created = DateTime.Now.Date;                 // the seven-day rewards count from it
        public readonly HashSet<int> SevenClaimed = new HashSet<int>();
        public int SignMonth;                                        // year * 12 + month of MonthSigned
        public readonly HashSet<int> MonthSigned = new HashSet<int>();
        public uint TrapSignCount;                                   // re-signs used this month
        public readonly HashSet<string> UsedCodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    }

    public partial class GameServer
    {
        // Cost of a re-sign in diamonds (SIGNMediator.Buqian checks it too).
        public const uint TrapSignPrice = 50;

        // The gift codes this server holds, and what each gives (once per role).
        private readonly Dictionary<string, string> m_giftCodes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "WELCOME", "41900101~500$41900102~20" },
            { "HEROES", "41900101~1000" },
        };

        private static DateTime Today { get { return DateTime.Now.Date; } }

        // The month's record, begun anew when the month has turned.
        private static void CheckMonth(Role role)
        {
            int month = Today.Year * 12 + Today.Month;
            if (role.SignMonth == month) return;
            role.SignMonth = month;
            role.MonthSigned.Clear();
            role.TrapSignCount = 0;
        }

        private int SevenDaysOpen(Role role)
        {
            return Math.Min(7, (int)(Today - role.Created.Date).TotalDays + 1);
        }

        // 3512: the seven days reached so far, 1 claimed, 0 to claim.
        private void SendSevenDays(Connection c, Role role)
        {
            G2CNotifySevenDaysSignChanged push = new G2CNotifySevenDaysSignChanged();
            for (int d = 1; d <= SevenDaysOpen(role); d++)
                push.vecSignData.Add(new SignData { uiDay = (ushort)d, uiSign = (ushort)(role.SevenClaimed.Contains(d) ? 1 : 0) });
            c.Send((ushort)ProCG.GAME_NOTIFY_SEVEN_DAYS_SIGN_CHANGED, push);
        }

        // 3514: the month's days up to today, 1 signed, 0 not.
        private void SendMonth(Connection c, Role role)
        {
            CheckMonth(role);
            G2CNotifyMonthDaysSignChanged push = new G2CNotifyMonthDaysSignChanged();
            for (int d = 1; d <= Today.Day; d++)
                push.vecSignData.Add(new SignData { uiDay = (ushort)d, uiSign = (ushort)(role.MonthSigned.Contains(d) ? 1 : 0) });
            c.Send((ushort)ProCG.GAME_NOTIFY_MONTH_SIGN_CHANGED, push);
        }

        private void SendSignState(Connection c, Role role)
        {
            SendSevenDays(c, role);
            SendMonth(c, role);
        }

        private static void SignAck(Connection c, ProCG id, EnumErrorType result)
        {
            G2CAckSignResult ack = new G2CAckSignResult();
            ack.uiResult = (uint)result;
            c.Send((ushort)id, ack);
        }

        // 3511 C2GSevenDaysSign -> 3516: the day's reward; 220 claimed before, 219 a day not reached.
        private void OnSevenDaysSign(Connection c, BinaryReader br)
        {
            C2GSevenDaysSign req = new C2GSevenDaysSign();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            int day = (int)req.uiDay;
            if (day < 1 || day > SevenDaysOpen(role) || Row("sign", (uint)day) == null) result = EnumErrorType.EnumErrorType_ConfigError;
            else if (!role.SevenClaimed.Add(day)) result = EnumErrorType.EnumErrorType_Signed;
            else
            {
                GiveList(c, role, Row("sign", (uint)day)[2]);
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_SevenSignCount, (uint)role.SevenClaimed.Count);
                SendSevenDays(c, role);
            }
            SignAck(c, ProCG.GAME_ACK_SIGN_SEVEN_RESULT, result);
            Write("connection " + c.Id + ": seven-day reward " + day + " -> " + (uint)result);
        }

        // 3513 -> 3517: signs today; 220 when signed already.
        private void OnMonthSign(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            if (role == null) return;
            CheckMonth(role);
            EnumErrorType result = role.MonthSigned.Contains(Today.Day) ? EnumErrorType.EnumErrorType_Signed : Sign(c, role, Today.Day);
            SignAck(c, ProCG.GAME_ACK_SIGN_MONTH_RESULT, result);
            Write("connection " + c.Id + ": month sign day " + Today.Day + " -> " + (uint)result);
        }

        // 3515 -> 3517: signs the first missed day of the month for 50 diamonds, as many times a
        // month as the role's VIP level allows (vip column 6); 223 with no missed day, 224 with no
        // re-sign left, 221 without the diamonds.
        private void OnMonthTrapSign(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            if (role == null) return;
            CheckMonth(role);
            int missed = 0;
            for (int d = 1; d < Today.Day && missed == 0; d++)
                if (!role.MonthSigned.Contains(d)) missed = d;
            string[] vip = Row("vip", VipLevel(role));
            EnumErrorType result;
            if (missed == 0) result = EnumErrorType.EnumErrorType_NotNeedTrapSign;
            else if (vip == null || role.TrapSignCount >= uint.Parse(vip[6])) result = EnumErrorType.EnumErrorType_TrapSignCountNotEnough;
            else if (role.Diamond < TrapSignPrice) result = EnumErrorType.EnumErrorType_DiamondNotEnough;
            else
            {
                role.Diamond -= TrapSignPrice;
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_Diamond, role.Diamond);
                role.TrapSignCount++;
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_TrapMonthSignCount, role.TrapSignCount);
                result = Sign(c, role, missed);
            }
            SignAck(c, ProCG.GAME_ACK_SIGN_MONTH_RESULT, result);
            Write("connection " + c.Id + ": month re-sign day " + missed + " -> " + (uint)result);
        }

        // Signs a day: its reward, and the cumulative reward the count of days signed reaches.
        private EnumErrorType Sign(Connection c, Role role, int day)
        {
            string[] row = Row("sign", (uint)(10000 + day));
            if (row == null) return EnumErrorType.EnumErrorType_ConfigError;
            role.MonthSigned.Add(day);
            GiveList(c, role, row[2]);
            string[] total = Row("sign", (uint)(20000 + role.MonthSigned.Count));
            if (total != null) GiveList(c, role, total[2]);
            SendMonth(c, role);
            return EnumErrorType.EnumErrorType_Success;
        }

        // 3518 C2GGiftCode -> 3519: the code's reward, once per role; 216 for a code this server
        // doesn't hold, 235 for one the role has used.
        private void OnGiftCode(Connection c, BinaryReader br)
        {
            C2GGiftCode req = new C2GGiftCode();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            string code = (req.strCode ?? string.Empty).Trim();
            string reward;
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (!m_giftCodes.TryGetValue(code, out reward)) result = EnumErrorType.EnumErrorType_ClientParamErrorOrConfigError;
            else if (!role.UsedCodes.Add(code)) result = EnumErrorType.EnumErrorType_GetRewardTimesLimit;
            else GiveList(c, role, reward);
            Ack(c, ProCG.GAME_ACK_GIFT_CODE_RESULT, (uint)result);
            Write("connection " + c.Id + ": gift code \"" + code + "\" -> " + (uint)result);
        }
    }
}
