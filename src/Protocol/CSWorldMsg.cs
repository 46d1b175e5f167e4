#pragma warning disable 1591


namespace Protocol
{
    ///<summary>
    ///
    ///G2CNotifyPlayerUnionApplyChanged
    ///</summary>
    public  class G2CNotifyPlayerUnionApplyChanged : CBaseMsg
    {
        /// <summary>
        /// Starts as an empty list, so a newly built message writes only a zero count. Read adds
        /// entries to this same instance instead of replacing it, so reading twice into one object
        /// would hold both sets of entries.
        /// </summary>
        public PlayerUnionApplyDataVec sPlayerUnionApplyDataVec = new PlayerUnionApplyDataVec();

        /// <summary>
        /// The constructor is empty, and every collection and record comes from the field
        /// initializers. A new instance can therefore take either a Write or a Read call straight
        /// away.
        /// </summary>
        public G2CNotifyPlayerUnionApplyChanged() 
        {
        } 

        /// <summary>
        /// Writes a 16-bit count and then each entry in list order. With three entries the stream
        /// starts with bytes 03 00, because BinaryWriter is little-endian, and the three records
        /// follow it. An empty list writes just 00 00.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 申请工会列表 
            bw.Write((ushort)sPlayerUnionApplyDataVec.Count);
            // Entries have no separators or per-entry lengths, so each element's Write must emit
            // exactly the bytes its Read will later consume, or every later entry shifts.
            for (int index0 = 0; index0 < sPlayerUnionApplyDataVec.Count; index0++)  
            {
                sPlayerUnionApplyDataVec[index0].Write(bw);
            }

        }
        /// <summary>
        /// Mirrors Write by reading the 16-bit count and then building and reading that many
        /// entries. A count of 0 consumes only two bytes and leaves the list as it was.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 申请工会列表 
            ushort sPlayerUnionApplyDataVecCount = br.ReadUInt16();
            // The index is a ushort like the count it is compared with, so the loop runs at most
            // 65535 times and the index never leaves the count's range.
            for (ushort index0 = 0; index0 < sPlayerUnionApplyDataVecCount; index0++)  
            {
                // A fresh element on each pass keeps every decoded entry a separate object in the
                // list.
                var tmpsPlayerUnionApplyData = new PlayerUnionApplyData();
                tmpsPlayerUnionApplyData.Read( br);
                // Add runs only after the element's Read returns. If that Read throws, the
                // exception leaves the method first, so the earlier entries stay in the list and
                // the partly read one is never added.
                sPlayerUnionApplyDataVec.Add(tmpsPlayerUnionApplyData);
            }

        }
    }

    ///<summary>
    ///
    ///G2CNotifyUnionApplyChanged
    ///</summary>
    public  class G2CNotifyUnionApplyChanged : CBaseMsg
    {
        /// <summary>
        /// Holds UnionApplyData entries and uses the same count-prefixed layout as the message
        /// above.
        /// </summary>
        public UnionApplyDataVec sUnionApplyDataVec = new UnionApplyDataVec();

        public G2CNotifyUnionApplyChanged() 
        {
        } 

        /// <summary>
        /// Writes a 16-bit count, then each UnionApplyData record with no separator.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 申请人列表 
            bw.Write((ushort)sUnionApplyDataVec.Count);
            for (int index0 = 0; index0 < sUnionApplyDataVec.Count; index0++)  
            {
                sUnionApplyDataVec[index0].Write(bw);
            }

        }
        /// <summary>
        /// Reads the count and then that many UnionApplyData records, appending each one to the
        /// list already held.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 申请人列表 
            ushort sUnionApplyDataVecCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < sUnionApplyDataVecCount; index0++)  
            {
                var tmpsUnionApplyData = new UnionApplyData();
                tmpsUnionApplyData.Read( br);
                sUnionApplyDataVec.Add(tmpsUnionApplyData);
            }

        }
    }

    ///<summary>
    ///
    ///C2GApplyUnion
    ///</summary>
    public  class C2GApplyUnion : CBaseMsg
    {
        // 工会编号 
        public ushort uiUnionId;

        public C2GApplyUnion() 
        {
        } 

        /// <summary>
        /// The id is a 2-byte value, so the whole body is two bytes, and Read has to use ReadUInt16
        /// to stay aligned.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 工会编号 
            bw.Write(uiUnionId);

        }
        /// <summary>
        /// Reads the two bytes written above. Reading a wider type here would consume bytes that
        /// belong to whatever follows in the stream.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 工会编号 
            uiUnionId = br.ReadUInt16();

        }
    }

    ///<summary>
    ///
    ///G2CNotifyUnionMemberDataChanged
    ///</summary>
    public  class G2CNotifyUnionMemberDataChanged : CBaseMsg
    {
        /// <summary>
        /// Holds UnionMemberData entries and starts empty.
        /// </summary>
        public UnionMemberDataVec sUnionMemberDataVec = new UnionMemberDataVec();

        public G2CNotifyUnionMemberDataChanged() 
        {
        } 

        /// <summary>
        /// Writes the count prefix and then each member record in list order.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 成员信息列表 
            bw.Write((ushort)sUnionMemberDataVec.Count);
            for (int index0 = 0; index0 < sUnionMemberDataVec.Count; index0++)  
            {
                sUnionMemberDataVec[index0].Write(bw);
            }

        }
        /// <summary>
        /// Appends one UnionMemberData per counted entry, in the order they arrive.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 成员信息列表 
            ushort sUnionMemberDataVecCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < sUnionMemberDataVecCount; index0++)  
            {
                var tmpsUnionMemberData = new UnionMemberData();
                tmpsUnionMemberData.Read( br);
                sUnionMemberDataVec.Add(tmpsUnionMemberData);
            }

        }
    }

    ///<summary>
    ///
    ///G2CGetUnionListResult
    ///</summary>
    public  class G2CGetUnionListResult : CBaseMsg
    {
        /// <summary>
        /// Holds UnionData entries. The same record type appears alone in
        /// G2CNotifyUnionDataChanged.
        /// </summary>
        public UnionDataVec sUnionDataVec = new UnionDataVec();

        public G2CGetUnionListResult() 
        {
        } 

        /// <summary>
        /// Writes a 16-bit count followed by the UnionData records.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 工会列表 
            bw.Write((ushort)sUnionDataVec.Count);
            for (int index0 = 0; index0 < sUnionDataVec.Count; index0++)  
            {
                sUnionDataVec[index0].Write(bw);
            }

        }
        /// <summary>
        /// Reads the count and then that many UnionData records into the existing list.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 工会列表 
            ushort sUnionDataVecCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < sUnionDataVecCount; index0++)  
            {
                var tmpsUnionData = new UnionData();
                tmpsUnionData.Read( br);
                sUnionDataVec.Add(tmpsUnionData);
            }

        }
    }

    ///<summary>
    ///
    ///G2CNotifyUnionDataChanged
    ///</summary>
    public  class G2CNotifyUnionDataChanged : CBaseMsg
    {
        // 工会信息 
        public UnionData sUnionData = new UnionData();

        public G2CNotifyUnionDataChanged() 
        {
        } 

        /// <summary>
        /// A single nested record has no count prefix. Its bytes are exactly what UnionData.Write
        /// produces, and the message body holds nothing else.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 工会信息 
            sUnionData.Write(bw);

        }
        /// <summary>
        /// Read first replaces the field with a new UnionData and then fills it. The list messages
        /// behave differently: they append to the list they already hold.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 工会信息 
            sUnionData = new UnionData();
            sUnionData.Read(br);

        }
    }

    ///<summary>
    ///
    ///C2GCreateUnion
    ///</summary>
    public  class C2GCreateUnion : CBaseMsg
    {
        // 工会名称 
        public string strName;

        public C2GCreateUnion() 
        {
        } 

        /// <summary>
        /// The string format is left entirely to Network.Utility. Read must use the matching
        /// ReadString so that both sides follow the same format.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 工会名称 
            Network.Utility.Write(strName, bw);

        }
        /// <summary>
        /// strName is null until it is assigned or read. Here it takes whatever ReadString returns.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 工会名称 
            strName = Network.Utility.ReadString(br);

        }
    }

    ///<summary>
    ///
    ///C2GChangeSkin
    ///</summary>
    public  class C2GChangeSkin : CBaseMsg
    {
        /// <summary>
        /// A 4-byte unsigned value that makes up the whole body.
        /// </summary>
        public uint uiSkinId;

        public C2GChangeSkin() 
        {
        } 

        public override void Write(System.IO.BinaryWriter bw) 
        {
            // Writes four bytes, low byte first.
            bw.Write(uiSkinId);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            uiSkinId = br.ReadUInt32();

        }
    }

    ///<summary>
    ///
    ///G2CNotifySkinDataChanged
    ///</summary>
    public  class G2CNotifySkinDataChanged : CBaseMsg
    {
        /// <summary>
        /// The list holds UInt32Type wrappers rather than raw uint values, and each wrapper writes
        /// itself.
        /// </summary>
        public UInt32Array skinVec = new UInt32Array();

        public G2CNotifySkinDataChanged() 
        {
        } 

        public override void Write(System.IO.BinaryWriter bw) 
        {
            // With two skins, the body is the bytes 02 00 followed by the encoding of each
            // UInt32Type.
            bw.Write((ushort)skinVec.Count);
            for (int index0 = 0; index0 < skinVec.Count; index0++)  
            {
                // Each wrapper decides its own byte size through UInt32Type.Write. This loop adds
                // nothing between elements.
                skinVec[index0].Write(bw);
            }

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            ushort skinVecCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < skinVecCount; index0++)  
            {
                // Each value is read through a new UInt32Type, so the field keeps the wrapper type
                // rather than bare numbers.
                var tmpskin = new UInt32Type();
                tmpskin.Read( br);
                skinVec.Add(tmpskin);
            }

        }
    }

    ///<summary>
    ///
    ///G2CNoticeResult
    ///</summary>
    public  class G2CNoticeResult : CBaseMsg
    {
        // 结果 
        public ushort uiResult;
        /// <summary>
        /// Sits after uiResult on the wire and starts as an empty NoticeData record.
        /// </summary>
        public NoticeData noticeData = new NoticeData();

        public G2CNoticeResult() 
        {
        } 

        /// <summary>
        /// Writes a 2-byte result, a ushort here and not the 4-byte uint used by several other
        /// result messages, followed by the nested NoticeData record.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 结果 
            bw.Write(uiResult);
            // 记录number 
            noticeData.Write(bw);

        }
        /// <summary>
        /// Must read in the same order as Write: two bytes of result first, then a fresh NoticeData
        /// reads the bytes that remain.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 结果 
            uiResult = br.ReadUInt16();
            // 记录number 
            noticeData = new NoticeData();
            noticeData.Read(br);

        }
    }

    ///<summary>
    ///
    ///C2GGiftCode
    ///</summary>
    public  class C2GGiftCode : CBaseMsg
    {
        // 兑换码 
        public string strCode;

        public C2GGiftCode() 
        {
        } 

        /// <summary>
        /// A single string makes up the body. Its encoding comes from Network.Utility.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 兑换码 
            Network.Utility.Write(strCode, bw);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // 兑换码 
            strCode = Network.Utility.ReadString(br);

        }
    }

    ///<summary>
    ///
    ///C2GGuideStep
    ///</summary>
    public  class C2GGuideStep : CBaseMsg
    {
        // 引导步骤 
        public uint uiGuideStep;

        public C2GGuideStep() 
        {
        } 

        /// <summary>
        /// Writes the step as four bytes.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 引导步骤 
            bw.Write(uiGuideStep);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // 引导步骤 
            uiGuideStep = br.ReadUInt32();

        }
    }

    ///<summary>
    ///
    ///G2CNotifyActivityDataChange
    ///</summary>
    public  class G2CNotifyActivityDataChange : CBaseMsg
    {
        // 任务数据 
        public TaskDataVec taskDataVec = new TaskDataVec();

        // 轮盘抽奖 
        public ActivityDataVec actDataVec = new ActivityDataVec();

        public G2CNotifyActivityDataChange() 
        {
        } 

        /// <summary>
        /// Writes two lists back to back, each with its own 16-bit count. For example, two tasks
        /// and no activities write 02 00, then the two task records, then 00 00. The reader finds
        /// the second count only after consuming every task record exactly.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 任务数据 
            bw.Write((ushort)taskDataVec.Count);
            for (int index0 = 0; index0 < taskDataVec.Count; index0++)  
            {
                taskDataVec[index0].Write(bw);
            }

            // 轮盘抽奖 
            bw.Write((ushort)actDataVec.Count);
            for (int index0 = 0; index0 < actDataVec.Count; index0++)  
            {
                actDataVec[index0].Write(bw);
            }

        }
        /// <summary>
        /// Reads in the same order as Write. Any change to TaskData's encoding shifts where the
        /// actDataVec count is read from.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 任务数据 
            ushort taskDataVecCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < taskDataVecCount; index0++)  
            {
                var tmptaskData = new TaskData();
                tmptaskData.Read( br);
                taskDataVec.Add(tmptaskData);
            }

            // 轮盘抽奖 
            ushort actDataVecCount = br.ReadUInt16();
            // This loop starts only after the whole task list has been consumed, because the count
            // it uses was read right after the last task record.
            for (ushort index0 = 0; index0 < actDataVecCount; index0++)  
            {
                var tmpactData = new ActivityData();
                tmpactData.Read( br);
                actDataVec.Add(tmpactData);
            }

        }
    }

    ///<summary>
    ///
    ///C2GReqGetActivityReward
    ///</summary>
    public  class C2GReqGetActivityReward : CBaseMsg
    {
        // 活动ID 
        public uint uiActBaseId;

        public C2GReqGetActivityReward() 
        {
        } 

        /// <summary>
        /// Writes the id as four bytes, which is the whole body.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 活动ID 
            bw.Write(uiActBaseId);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // 活动ID 
            uiActBaseId = br.ReadUInt32();

        }
    }

    ///<summary>
    ///
    ///C2GReqSellItem
    ///</summary>
    public  class C2GReqSellItem : CBaseMsg
    {
        // 背包索引 
        public uint uiPackIndex;

        // 出售数量 
        public uint uiCount;

        public C2GReqSellItem() 
        {
        } 

        /// <summary>
        /// Writes two 4-byte fields, pack index and then count, for 8 bytes in all. Because both
        /// have the same type, swapping the order in Read alone would silently exchange the values.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 背包索引 
            bw.Write(uiPackIndex);

            // 出售数量 
            bw.Write(uiCount);

        }
        /// <summary>
        /// Reads the fields in the same order as Write: index first, then count.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 背包索引 
            uiPackIndex = br.ReadUInt32();

            // 出售数量 
            uiCount = br.ReadUInt32();

        }
    }

    /// <summary>
    /// Carries an item table id, a quantity and a one-byte flag, all with a fixed size. It has no
    /// strings or lists.
    /// </summary>
    public  class C2GReqSynthesis : CBaseMsg
    {
        public uint uiId;  // 道具TableId

        public uint uiCount;   // 合成数量

        /// <summary>
        /// Kept as a byte, so it takes exactly one byte after the two 4-byte fields and can hold
        /// only values from 0 to 255.
        /// </summary>
        public byte uiDiamond; //  0,非 1 合成不足时，使用宝石

        public C2GReqSynthesis() 
        {
        } 

        /// <summary>
        /// The body is 4 + 4 + 1 = 9 bytes. For example, id 7, count 2 and flag 1 give 07 00 00 00
        /// 02 00 00 00 01.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            bw.Write(uiId);
            bw.Write(uiCount);
            bw.Write(uiDiamond);

        }
        /// <summary>
        /// Reads the same 9 bytes in the same order. The final ReadByte matches the single flag
        /// byte.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            uiId = br.ReadUInt32();
            uiCount = br.ReadUInt32();
            uiDiamond = br.ReadByte();

        }
    }
    /// <summary>
    /// Two 4-byte unsigned values, for an 8-byte body.
    /// </summary>
    public  class G2CNotifyServerTime : CBaseMsg
    {
        public uint uiTime;  // utc 时间

        /// <summary>
        /// The second 4-byte value, which follows uiTime on the wire.
        /// </summary>
        public uint uiOpenServerTime;

        public G2CNotifyServerTime() 
        {
        } 

        /// <summary>
        /// Writes uiTime and then uiOpenServerTime, each as four little-endian bytes.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            bw.Write(uiTime);
            bw.Write(uiOpenServerTime);

        }
        /// <summary>
        /// Reads the two values in the order they were written.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            uiTime = br.ReadUInt32();
            uiOpenServerTime = br.ReadUInt32();

        }
    }

    ///<summary>
    ///客户端请求领取聚合奖励
    ///C2GGetVipReachReward
    ///</summary>
    public  class C2GGetVipReachReward : CBaseMsg
    {
        // 领取vip等级的聚合奖励 
        public uint uiVip;

        public C2GGetVipReachReward() 
        {
        } 

        /// <summary>
        /// Writes the vip value as four bytes, which is the whole body.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            bw.Write(uiVip);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            uiVip = br.ReadUInt32();

        }
    }

    ///<summary>
    ///七天签到
    ///C2GSevenDaysSign
    ///</summary>
    public  class C2GSevenDaysSign : CBaseMsg
    {
        /// <summary>
        /// A 4-byte day value that makes up the whole body.
        /// </summary>
        public uint uiDay;

        public C2GSevenDaysSign() 
        {
        } 

        public override void Write(System.IO.BinaryWriter bw) 
        {
            bw.Write(uiDay);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            uiDay = br.ReadUInt32();

        }
    }

    ///<summary>
    ///
    ///G2CNotifySevenDaysSignChanged
    ///</summary>
    public  class G2CNotifySevenDaysSignChanged : CBaseMsg
    {
        /// <summary>
        /// Holds SignData entries. The field type is the same one G2CNotifyMonthDaysSignChanged
        /// uses.
        /// </summary>
        public SignDataVec vecSignData = new SignDataVec();

        public G2CNotifySevenDaysSignChanged() 
        {
        } 

        /// <summary>
        /// The wire layout is identical to G2CNotifyMonthDaysSignChanged. Only the message class
        /// tells the two apart, because nothing in the body does.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            bw.Write((ushort)vecSignData.Count);
            for (int index0 = 0; index0 < vecSignData.Count; index0++)  
            {
                vecSignData[index0].Write(bw);
            }

        }
        /// <summary>
        /// Reads the count and then that many SignData records into the existing list.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            ushort vecSignDataCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < vecSignDataCount; index0++)  
            {
                var tmpvecSignData = new SignData();
                tmpvecSignData.Read( br);
                vecSignData.Add(tmpvecSignData);
            }

        }
    }

    ///<summary>
    ///
    ///G2CNotifyMonthDaysSignChanged
    ///</summary>
    public  class G2CNotifyMonthDaysSignChanged : CBaseMsg
    {
        /// <summary>
        /// Has the same field type and the same initial empty list as the seven-day message.
        /// </summary>
        public SignDataVec vecSignData = new SignDataVec();

        public G2CNotifyMonthDaysSignChanged() 
        {
        } 

        /// <summary>
        /// Writes a count prefix followed by SignData records, byte for byte the same layout as the
        /// seven-day message.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            bw.Write((ushort)vecSignData.Count);
            for (int index0 = 0; index0 < vecSignData.Count; index0++)  
            {
                vecSignData[index0].Write(bw);
            }

        }
        /// <summary>
        /// Appends one SignData per counted entry.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            ushort vecSignDataCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < vecSignDataCount; index0++)  
            {
                var tmpvecSignData = new SignData();
                tmpvecSignData.Read( br);
                vecSignData.Add(tmpvecSignData);
            }

        }
    }

    ///<summary>
    ///
    ///G2CAckSignResult
    ///</summary>
    public  class G2CAckSignResult : CBaseMsg
    {
        // 1成功 0失败 
        public uint uiResult;

        public G2CAckSignResult() 
        {
        } 

        /// <summary>
        /// The result is written as a full 4-byte uint, even though the existing comment lists only
        /// two values.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 1成功 0失败 
            bw.Write(uiResult);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // 1成功 0失败 
            uiResult = br.ReadUInt32();

        }
    }

    ///<summary>
    ///
    ///C2GReqApplyFriend
    ///</summary>
    public  class C2GReqApplyFriend : CBaseMsg
    {
        // 玩家ID 
        public ulong uiPlayerId;

        /// <summary>
        /// An 8-byte player id that makes up the whole body.
        /// </summary>
        public C2GReqApplyFriend() 
        {
        } 

        /// <summary>
        /// Writes eight bytes, low byte first.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 玩家ID 
            bw.Write(uiPlayerId);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // 玩家ID 
            uiPlayerId = br.ReadUInt64();

        }
    }

    ///<summary>
    ///
    ///G2CAckApplyFriend
    ///</summary>
    public  class G2CAckApplyFriend : CBaseMsg
    {
        // 结果 0OK other 错误码 
        public uint uiResult;

        public G2CAckApplyFriend() 
        {
        } 

        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 结果 0OK other 错误码 
            bw.Write(uiResult);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // 结果 0OK other 错误码 
            uiResult = br.ReadUInt32();

        }
    }

    ///<summary>
    ///
    ///G2CNotifyApplyFriend
    ///</summary>
    public  class G2CNotifyApplyFriend : CBaseMsg
    {
        // stFriendInfo 
        public FriendInfoBrief stFriendInfo = new FriendInfoBrief();

        public G2CNotifyApplyFriend() 
        {
        } 

        /// <summary>
        /// Writes the nested FriendInfoBrief with no prefix, so the body length depends only on
        /// that record's own encoding.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // stFriendInfo 
            this.stFriendInfo.Write(bw);

        }
        /// <summary>
        /// Replaces the record with a new instance before reading, so no earlier contents carry
        /// over.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // stFriendInfo 
            this.stFriendInfo = new FriendInfoBrief();
            this.stFriendInfo.Read(br);

        }
    }

    ///<summary>
    ///
    ///G2CNotifyApplyFriends
    ///</summary>
    public  class G2CNotifyApplyFriends : CBaseMsg
    {
        // vecFriendInfo 
        public FriendInfoBriefVec vecFriendInfo = new FriendInfoBriefVec();

        public G2CNotifyApplyFriends() 
        {
        } 

        /// <summary>
        /// Writes a count prefix and then each FriendInfoBrief record.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // vecFriendInfo 
            bw.Write((ushort)vecFriendInfo.Count);
            for (int index0 = 0; index0 < vecFriendInfo.Count; index0++)  
            {
                vecFriendInfo[index0].Write(bw);
            }

        }
        /// <summary>
        /// Reads the count and then that many FriendInfoBrief records.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // vecFriendInfo 
            ushort vecFriendInfoCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < vecFriendInfoCount; index0++)  
            {
                var tmpvecFriendInfo = new FriendInfoBrief();
                tmpvecFriendInfo.Read( br);
                vecFriendInfo.Add(tmpvecFriendInfo);
            }

        }
    }

    ///<summary>
    ///
    ///C2GReqAgreeAddFriend
    ///</summary>
    public  class C2GReqAgreeAddFriend : CBaseMsg
    {
        // playerid 一次批量添加 
        public Int64Array vecPlayerId = new Int64Array();

        public C2GReqAgreeAddFriend() 
        {
        } 

        /// <summary>
        /// Writes a batch of ids as a count prefix followed by each Int64Type's own encoding. An
        /// empty batch is just two zero bytes.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // playerid 一次批量添加 
            bw.Write((ushort)vecPlayerId.Count);
            for (int index0 = 0; index0 < vecPlayerId.Count; index0++)  
            {
                vecPlayerId[index0].Write(bw);
            }

        }
        /// <summary>
        /// Reads each id through a new Int64Type wrapper and appends it to the list.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // playerid 一次批量添加 
            ushort vecPlayerIdCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < vecPlayerIdCount; index0++)  
            {
                var tmpvecPlayerId = new Int64Type();
                tmpvecPlayerId.Read( br);
                vecPlayerId.Add(tmpvecPlayerId);
            }

        }
    }

    ///<summary>
    ///
    ///G2CAckAgreeAddFriend
    ///</summary>
    public  class G2CAckAgreeAddFriend : CBaseMsg
    {
        // 0:OK other 错误码 
        public IntArray vecResult = new IntArray();

        public G2CAckAgreeAddFriend() 
        {
        } 

        /// <summary>
        /// Writes a count prefix and then each IntType element's own encoding.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 0:OK other 错误码 
            bw.Write((ushort)vecResult.Count);
            for (int index0 = 0; index0 < vecResult.Count; index0++)  
            {
                vecResult[index0].Write(bw);
            }

        }
        /// <summary>
        /// Reads the count and then that many IntType values into the existing list.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 0:OK other 错误码 
            ushort vecResultCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < vecResultCount; index0++)  
            {
                var tmpvecResult = new IntType();
                tmpvecResult.Read( br);
                vecResult.Add(tmpvecResult);
            }

        }
    }

    ///<summary>
    ///
    ///G2CNotifyNewFriend
    ///</summary>
    public  class G2CNotifyNewFriend : CBaseMsg
    {
        // vecFirendInfo 
        public FriendInfoBriefVec vecFriendInfo = new FriendInfoBriefVec();

        public G2CNotifyNewFriend() 
        {
        } 

        /// <summary>
        /// Uses the same layout as G2CNotifyApplyFriends: a 16-bit count, then FriendInfoBrief
        /// records.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // vecFirendInfo 
            bw.Write((ushort)vecFriendInfo.Count);
            for (int index0 = 0; index0 < vecFriendInfo.Count; index0++)  
            {
                vecFriendInfo[index0].Write(bw);
            }

        }
        /// <summary>
        /// Reads the count and then the records into the list already held.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // vecFirendInfo 
            ushort vecFriendInfoCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < vecFriendInfoCount; index0++)  
            {
                var tmpvecFriendInfo = new FriendInfoBrief();
                tmpvecFriendInfo.Read( br);
                vecFriendInfo.Add(tmpvecFriendInfo);
            }

        }
    }

    ///<summary>
    ///
    ///C2GReqRefuseFriend
    ///</summary>
    public  class C2GReqRefuseFriend : CBaseMsg
    {
        // playerid 
        public Int64Array vecPlayerId = new Int64Array();

        public C2GReqRefuseFriend() 
        {
        } 

        /// <summary>
        /// The layout matches C2GReqAgreeAddFriend, a count followed by Int64Type ids, so only the
        /// message class separates the two.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // playerid 
            bw.Write((ushort)vecPlayerId.Count);
            for (int index0 = 0; index0 < vecPlayerId.Count; index0++)  
            {
                vecPlayerId[index0].Write(bw);
            }

        }
        /// <summary>
        /// Reads the id list in the same count-prefixed form.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // playerid 
            ushort vecPlayerIdCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < vecPlayerIdCount; index0++)  
            {
                var tmpvecPlayerId = new Int64Type();
                tmpvecPlayerId.Read( br);
                vecPlayerId.Add(tmpvecPlayerId);
            }

        }
    }

    ///<summary>
    ///
    ///G2CAckRefuseFriend
    ///</summary>
    public  class G2CAckRefuseFriend : CBaseMsg
    {
        // 0:OK other 错误码 
        public uint uiResult;

        public G2CAckRefuseFriend() 
        {
        } 

        /// <summary>
        /// Writes a 4-byte result, which is the whole body.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 0:OK other 错误码 
            bw.Write(uiResult);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // 0:OK other 错误码 
            uiResult = br.ReadUInt32();

        }
    }

    /// <summary>
    /// The body layout is the same as G2CNotifyNewFriend and G2CNotifyApplyFriends: a count
    /// followed by FriendInfoBrief records.
    /// </summary>
    public  class G2CAckRecommendFriend : CBaseMsg
    {
        public FriendInfoBriefVec vecFriendInfo = new FriendInfoBriefVec();

        public G2CAckRecommendFriend() 
        {
        } 

        /// <summary>
        /// Writes the count and then each FriendInfoBrief record.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // vecFirendInfo 
            bw.Write((ushort)vecFriendInfo.Count);
            for (int index0 = 0; index0 < vecFriendInfo.Count; index0++)  
            {
                vecFriendInfo[index0].Write(bw);
            }

        }
        /// <summary>
        /// Reads the count and then that many FriendInfoBrief records.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // vecFirendInfo 
            ushort vecFriendInfoCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < vecFriendInfoCount; index0++)  
            {
                var tmpvecFriendInfo = new FriendInfoBrief();
                tmpvecFriendInfo.Read( br);
                vecFriendInfo.Add(tmpvecFriendInfo);
            }

        }
    }

    ///<summary>
    ///
    ///C2GReqDeleteFriend
    ///</summary>
    public  class C2GReqDeleteFriend : CBaseMsg
    {
        // playerid 
        public Int64Array vecPlayerId = new Int64Array();

        public C2GReqDeleteFriend() 
        {
        } 

        /// <summary>
        /// Writes a count prefix followed by Int64Type ids.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // playerid 
            bw.Write((ushort)vecPlayerId.Count);
            for (int index0 = 0; index0 < vecPlayerId.Count; index0++)  
            {
                vecPlayerId[index0].Write(bw);
            }

        }
        /// <summary>
        /// Reads the ids into the existing list.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // playerid 
            ushort vecPlayerIdCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < vecPlayerIdCount; index0++)  
            {
                var tmpvecPlayerId = new Int64Type();
                tmpvecPlayerId.Read( br);
                vecPlayerId.Add(tmpvecPlayerId);
            }

        }
    }

    ///<summary>
    ///
    ///G2CAckDeleteFriend
    ///</summary>
    public  class G2CAckDeleteFriend : CBaseMsg
    {
        // 0ok other 错误码 
        public uint uiResult;

        public G2CAckDeleteFriend() 
        {
        } 

        /// <summary>
        /// Writes a 4-byte result.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 0ok other 错误码 
            bw.Write(uiResult);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // 0ok other 错误码 
            uiResult = br.ReadUInt32();

        }
    }

    ///<summary>
    ///
    ///G2CNotifyDeleteFriend
    ///</summary>
    public  class G2CNotifyDeleteFriend : CBaseMsg
    {
        // playerid 
        public Int64Array vecPlayerId = new Int64Array();

        public G2CNotifyDeleteFriend() 
        {
        } 

        /// <summary>
        /// Uses the same count-prefixed Int64Type layout as the delete request.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // playerid 
            bw.Write((ushort)vecPlayerId.Count);
            for (int index0 = 0; index0 < vecPlayerId.Count; index0++)  
            {
                vecPlayerId[index0].Write(bw);
            }

        }
        /// <summary>
        /// Reads the ids into the existing list.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // playerid 
            ushort vecPlayerIdCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < vecPlayerIdCount; index0++)  
            {
                var tmpvecPlayerId = new Int64Type();
                tmpvecPlayerId.Read( br);
                vecPlayerId.Add(tmpvecPlayerId);
            }

        }
    }

    ///<summary>
    ///
    ///C2GReqGiveVigor
    ///</summary>
    public  class C2GReqGiveVigor : CBaseMsg
    {
        // playerid 
        public ulong uiPlayerId;

        public C2GReqGiveVigor() 
        {
        } 

        /// <summary>
        /// Writes an 8-byte player id.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // playerid 
            bw.Write(uiPlayerId);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // playerid 
            uiPlayerId = br.ReadUInt64();

        }
    }

    ///<summary>
    ///
    ///G2CAckGiveVigor
    ///</summary>
    public  class G2CAckGiveVigor : CBaseMsg
    {
        // 0ok other 错误码 
        public uint uiResult;

        public G2CAckGiveVigor() 
        {
        } 

        /// <summary>
        /// Writes a 4-byte result.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 0ok other 错误码 
            bw.Write(uiResult);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // 0ok other 错误码 
            uiResult = br.ReadUInt32();

        }
    }

    /// <summary>
    /// The body is a single string written through Network.Utility.
    /// </summary>
    public  class C2GReqSearchFriend : CBaseMsg
    {
        // 玩家名字 
        public string strName;

        public C2GReqSearchFriend() 
        {
        } 

        /// <summary>
        /// Writes only the name, so its size depends entirely on Network.Utility's string format.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 玩家名字 
            Network.Utility.Write(strName, bw);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // 玩家名字 
            strName = Network.Utility.ReadString(br);

        }
    }

    ///<summary>
    ///
    ///G2CAckSearchFriend
    ///</summary>
    public  class G2CAckSearchFriend : CBaseMsg
    {
        // 0ok othe错误码 
        public uint uiResult;
        /// <summary>
        /// Comes after uiResult on the wire, so the list's count prefix starts at byte 4 of the
        /// body.
        /// </summary>
        public FriendInfoBriefVec vecFriendInfo = new FriendInfoBriefVec();

        public G2CAckSearchFriend() 
        {
        } 

        /// <summary>
        /// Writes a 4-byte result and then the list. An empty list still writes 00 00, so the
        /// layout does not depend on the result value.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 0ok othe错误码 
            bw.Write(uiResult);
            // vecFriendInfo 
            bw.Write((ushort)vecFriendInfo.Count);
            for (int index0 = 0; index0 < vecFriendInfo.Count; index0++)  
            {
                vecFriendInfo[index0].Write(bw);
            }

        }
        /// <summary>
        /// Reads the result first and then the list. Swapping these steps would read the result's
        /// low bytes as a count.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 0ok othe错误码 
            uiResult = br.ReadUInt32();
            // vecFriendInfo 
            ushort vecFriendInfoCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < vecFriendInfoCount; index0++)  
            {
                var tmpvecFriendInfo = new FriendInfoBrief();
                tmpvecFriendInfo.Read( br);
                vecFriendInfo.Add(tmpvecFriendInfo);
            }

        }
    }

    ///<summary>
    ///
    ///C2GGetConvoyLog
    ///</summary>
    public  class C2GGetConvoyLog : CBaseMsg
    {
        // 0 获取自己的拦截日志 1 全服最新10条 2 获取自己改变的其它运镖数据 
        public uint uiType;

        // 最后一个记录的ID 
        public uint uiLastId;

        public C2GGetConvoyLog() 
        {
        } 

        /// <summary>
        /// Writes an 8-byte body: the type, then the last id.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 0 获取自己的拦截日志 1 全服最新10条 2 获取自己改变的其它运镖数据 
            bw.Write(uiType);
            // 最后一个记录的ID 
            bw.Write(uiLastId);

        }
        /// <summary>
        /// Reads the two 4-byte fields in the order they were written.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 0 获取自己的拦截日志 1 全服最新10条 2 获取自己改变的其它运镖数据 
            uiType = br.ReadUInt32();
            // 最后一个记录的ID 
            uiLastId = br.ReadUInt32();

        }
    }

    ///<summary>
    ///
    ///G2CNotifyConvoyLog
    ///</summary>
    public  class G2CNotifyConvoyLog : CBaseMsg
    {
        // 如果Type为2  这条数据的VecLog为空 
        public ConvoyLogVec vecLog = new ConvoyLogVec();

        public G2CNotifyConvoyLog() 
        {
        } 

        /// <summary>
        /// Writes a count prefix followed by ConvoyLog records.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 如果Type为2  这条数据的VecLog为空 
            bw.Write((ushort)vecLog.Count);
            for (int index0 = 0; index0 < vecLog.Count; index0++)  
            {
                vecLog[index0].Write(bw);
            }

        }
        /// <summary>
        /// Reads the count and then that many ConvoyLog records into the existing list.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 如果Type为2  这条数据的VecLog为空 
            ushort vecLogCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < vecLogCount; index0++)  
            {
                var tmpvecLog = new ConvoyLog();
                tmpvecLog.Read( br);
                vecLog.Add(tmpvecLog);
            }

        }
    }

    /// <summary>
    /// 劫镖
    /// </summary>
    public  class C2GConvoyPlundered : CBaseMsg
    {
        public uint uiType;

        public ulong uiPlayerId;

        public C2GConvoyPlundered() 
        {
        } 

        /// <summary>
        /// Writes a 4-byte type followed by an 8-byte id, for 12 bytes in all.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            bw.Write(uiType);
            bw.Write(uiPlayerId);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // The widths must match Write: ReadUInt32 for the type and then ReadUInt64 for the id.
            uiType = br.ReadUInt32();
            uiPlayerId = br.ReadUInt64();

        }
    }

    /// <summary>
    /// 动画演示完毕，客户端请求劫镖奖励
    /// </summary>
    public  class C2GConvoyPlunder : CBaseMsg
    {
        public uint uiType;

        public ulong uiPlayerId;

        /// <summary>
        /// A single byte written after the id.
        /// </summary>
        public byte challengeRst;

        public C2GConvoyPlunder() 
        {
        } 

        /// <summary>
        /// The body is 4 + 8 + 1 = 13 bytes. Its first 12 bytes follow the same layout as
        /// C2GConvoyPlundered.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            bw.Write(uiType);
            bw.Write(uiPlayerId);
            bw.Write(challengeRst);

        }
        /// <summary>
        /// Reads type, id and then the one-byte field, matching the order in Write.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            uiType = br.ReadUInt32();
            uiPlayerId = br.ReadUInt64();
            challengeRst = br.ReadByte();

        }
    }

    /// <summary>
    /// The body is a single 4-byte result.
    /// </summary>
    public  class G2CAckConvoyPlunder : CBaseMsg
    {
        public uint uiResult;

        public G2CAckConvoyPlunder() 
        {
        } 

        public override void Write(System.IO.BinaryWriter bw) 
        {
            bw.Write(uiResult);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            uiResult = br.ReadUInt32();

        }
    }

    ///<summary>
    ///
    ///C2GConvoyStart
    ///</summary>
    public  class C2GConvoyStart : CBaseMsg
    {
        // 1 普通马车 2 黄金马车 
        public uint uiType;

        public C2GConvoyStart() 
        {
        } 

        /// <summary>
        /// Writes the type as four bytes.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 1 普通马车 2 黄金马车 
            bw.Write(uiType);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // 1 普通马车 2 黄金马车 
            uiType = br.ReadUInt32();

        }
    }

    ///<summary>
    ///
    ///G2CNotifyConvoyStart
    ///</summary>
    public  class G2CNotifyConvoyStart : CBaseMsg
    {
        // 0 成功 1 不在完成时间内已经完成运镖 2 元宝不足 3 血量少于60% 4 开启运镖条件 
        public uint uiResult;

        // 快照 
        public ConvoyInfo convoyInfo = new ConvoyInfo();

        public G2CNotifyConvoyStart() 
        {
        } 

        /// <summary>
        /// Writes the result and then the ConvoyInfo record. The record is written whatever the
        /// result value, so the body always contains both.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 0 成功 1 不在完成时间内已经完成运镖 2 元宝不足 3 血量少于60% 4 开启运镖条件 
            bw.Write(uiResult);
            // 快照 
            convoyInfo.Write(bw);

        }
        /// <summary>
        /// Reads the 4-byte result and then fills a new ConvoyInfo from the bytes that follow.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 0 成功 1 不在完成时间内已经完成运镖 2 元宝不足 3 血量少于60% 4 开启运镖条件 
            uiResult = br.ReadUInt32();
            // 快照 
            convoyInfo = new ConvoyInfo();
            convoyInfo.Read(br);

        }
    }

    ///<summary>
    ///
    ///C2GConvoyRefresh
    ///</summary>
    public  class C2GConvoyRefresh : CBaseMsg
    {
        // 1 手动刷新 2 自动刷新 
        public uint uiType;

        public C2GConvoyRefresh() 
        {
        } 

        /// <summary>
        /// Writes the refresh type as four bytes.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 1 手动刷新 2 自动刷新 
            bw.Write(uiType);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // 1 手动刷新 2 自动刷新 
            uiType = br.ReadUInt32();

        }
    }

    ///<summary>
    ///
    ///G2CAckConvoyRefresh
    ///</summary>
    public  class G2CAckConvoyRefresh : CBaseMsg
    {
        // 0 成功 1 元宝不足 
        public uint uiResult;

        public G2CAckConvoyRefresh() 
        {
        } 

        /// <summary>
        /// Writes a 4-byte result.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 0 成功 1 元宝不足 
            bw.Write(uiResult);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // 0 成功 1 元宝不足 
            uiResult = br.ReadUInt32();

        }
    }

    ///<summary>
    ///
    ///C2GGetConvoyData
    ///</summary>
    public  class C2GGetConvoyData : CBaseMsg
    {
        // 1 Self 2 新增 
        public uint uiType;

        public C2GGetConvoyData() 
        {
        } 

        /// <summary>
        /// Writes the type as four bytes.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 1 Self 2 新增 
            bw.Write(uiType);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // 1 Self 2 新增 
            uiType = br.ReadUInt32();

        }
    }

    ///<summary>
    ///
    ///G2CNotifyConvoyData
    ///</summary>
    public  class G2CNotifyConvoyData : CBaseMsg
    {
        /// <summary>
        /// Holds ConvoyInfo entries and starts empty.
        /// </summary>
        public ConvoyInfoVec convoyInfoVec = new ConvoyInfoVec();

        public G2CNotifyConvoyData() 
        {
        } 

        /// <summary>
        /// Writes a count prefix followed by each ConvoyInfo record.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            bw.Write((ushort)convoyInfoVec.Count);
            for (int index0 = 0; index0 < convoyInfoVec.Count; index0++)  
            {
                convoyInfoVec[index0].Write(bw);
            }

        }
        /// <summary>
        /// Reads the count and then that many ConvoyInfo records into the existing list.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            ushort convoyInfoVecCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < convoyInfoVecCount; index0++)  
            {
                var tmpconvoyInfoVec = new ConvoyInfo();
                tmpconvoyInfoVec.Read( br);
                convoyInfoVec.Add(tmpconvoyInfoVec);
            }

        }
    }

    ///<summary>
    ///
    ///C2GReportMacInfo
    ///</summary>
    public  class C2GReportMacInfo : CBaseMsg
    {
        // mac地址 
        public string sMacAddr;

        // mac gpu标识符 
        public string sMacID;

        // mac显卡型号 
        public string sMacType;

        public C2GReportMacInfo() 
        {
        } 

        /// <summary>
        /// Writes three strings in a fixed order. No field names go on the wire, so swapping two of
        /// these writes swaps the values the reader receives.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // mac地址 
            Network.Utility.Write(sMacAddr, bw);
            // mac gpu标识符 
            Network.Utility.Write(sMacID, bw);
            // mac显卡型号 
            Network.Utility.Write(sMacType, bw);

        }
        /// <summary>
        /// Reads the three strings in the same order as Write.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // mac地址 
            sMacAddr = Network.Utility.ReadString(br);
            // mac gpu标识符 
            sMacID = Network.Utility.ReadString(br);
            // mac显卡型号 
            sMacType = Network.Utility.ReadString(br);

        }
    }

    ///<summary>
    ///
    ///G2CAckPhoneNum
    ///</summary>
    public  class G2CAckPhoneNum : CBaseMsg
    {
        // phone num 
        public ulong uiPhoneNum;

        public G2CAckPhoneNum() 
        {
        } 

        /// <summary>
        /// Writes an 8-byte unsigned value, which is the whole body.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // phone num 
            bw.Write(uiPhoneNum);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // phone num 
            uiPhoneNum = br.ReadUInt64();

        }
    }

    ///<summary>
    ///
    ///G2CLoginGameResult
    ///</summary>
    public  class G2CLoginGameResult : CBaseMsg
    {
        public uint uiResult;

        public G2CLoginGameResult() 
        {
        } 

        /// <summary>
        /// Writes a 4-byte result.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            bw.Write(uiResult);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            uiResult = br.ReadUInt32();

        }
    }

    ///<summary>
    ///
    ///C2GReqGmCmd
    ///</summary>
    public  class C2GReqGmCmd : CBaseMsg
    {
        public string szGmCmd;

        public C2GReqGmCmd() 
        {
        } 

        /// <summary>
        /// The body is the command string alone.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            Network.Utility.Write(szGmCmd, bw);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            szGmCmd = Network.Utility.ReadString(br);

        }
    }

    ///<summary>
    ///
    ///G2CAckGmCmd
    ///</summary>
    public  class G2CAckGmCmd : CBaseMsg
    {
        public uint uiRet;

        public G2CAckGmCmd() 
        {
        } 

        /// <summary>
        /// Writes a 4-byte return value.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            bw.Write(uiRet);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            uiRet = br.ReadUInt32();

        }
    }

    ///<summary>
    ///
    ///C2GLoginCheckInfo
    ///</summary>
    public  class C2GLoginCheckInfo : CBaseMsg
    {
        // Account Id 
        public ulong uiAccountId;

        public C2GLoginCheckInfo() 
        {
        } 

        /// <summary>
        /// Writes the account id as eight bytes.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // Account Id 
            bw.Write(uiAccountId);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // Account Id 
            uiAccountId = br.ReadUInt64();

        }
    }

    ///<summary>
    ///
    ///G2CQueryRoleResult
    ///</summary>
    public  class G2CQueryRoleResult : CBaseMsg
    {
        // 结果 enum QueryRole 
        public ushort uiResult;

        // 上次登陆角色ID 
        public uint uiLastLoginId;

        /// <summary>
        /// Declared before avatarList but written after it, so it sits at the very end of the body.
        /// </summary>
        public ulong uiPhoneNumber;
        public AvatarList avatarList = new AvatarList();

        public G2CQueryRoleResult() 
        {
        } 

        /// <summary>
        /// The layout is a 2-byte result, a 4-byte last id, a 2-byte count, the Avatar records and
        /// then an 8-byte phone number. With no avatars the body is 2 + 4 + 2 + 8 = 16 bytes.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 结果 enum QueryRole 
            bw.Write(uiResult);
            // 上次登陆角色ID 
            bw.Write(uiLastLoginId);
            // 角色列表 
            bw.Write((ushort)avatarList.Count);
            for (int index0 = 0; index0 < avatarList.Count; index0++)  
            {
                avatarList[index0].Write(bw);
            }

            // Comes after the variable-length list, so a reader reaches it only after reading
            // every Avatar record exactly.
            bw.Write(uiPhoneNumber);

        }
        /// <summary>
        /// Reads the fields in the same order as Write, including the list before the phone number.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 结果 enum QueryRole 
            uiResult = br.ReadUInt16();
            // 上次登陆角色ID 
            uiLastLoginId = br.ReadUInt32();
            // 角色列表 
            ushort avatarListCount = br.ReadUInt16();
            for (ushort index0 = 0; index0 < avatarListCount; index0++)  
            {
                var tmpavatarList = new Avatar();
                tmpavatarList.Read( br);
                avatarList.Add(tmpavatarList);
            }

            // Must stay last so that it matches the position Write gives it.
            uiPhoneNumber = br.ReadUInt64();

        }
    }

    ///<summary>
    ///
    ///C2GSetUserName
    ///</summary>
    public  class C2GSetUserName : CBaseMsg
    {
        // user name(utf-8) 
        public string szUserName;

        public C2GSetUserName() 
        {
        } 

        /// <summary>
        /// A single string makes up the body.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // user name(utf-8) 
            Network.Utility.Write(szUserName, bw);

        }
        public override void Read(System.IO.BinaryReader br) 
        {
            // user name(utf-8) 
            szUserName = Network.Utility.ReadString(br);

        }
    }

    ///<summary>
    ///
    ///G2CCreateRoleResult
    ///</summary>
    public  class G2CCreateRoleResult : CBaseMsg
    {
        // 结果 enum CreateRole 
        public ushort uiResult;
        /// <summary>
        /// Starts as an empty Avatar, so Write has a record to emit even if the field was never
        /// set.
        /// </summary>
        public Avatar sNewAvatarInfo = new Avatar();

        public G2CCreateRoleResult() 
        {
        } 

        /// <summary>
        /// Writes a 2-byte result and then the Avatar record. The record is always written,
        /// whatever the result value.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 结果 enum CreateRole 
            bw.Write(uiResult);
            // AvatarInfo 
            sNewAvatarInfo.Write(bw);

        }
        /// <summary>
        /// Reads the two-byte result and then fills a new Avatar from the bytes that follow.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 结果 enum CreateRole 
            uiResult = br.ReadUInt16();
            // AvatarInfo 
            sNewAvatarInfo = new Avatar();
            sNewAvatarInfo.Read(br);

        }
    }

    ///<summary>
    ///
    ///G2CSetUserNameResult
    ///</summary>
    public  class G2CSetUserNameResult : CBaseMsg
    {
        // 结果 enum CreateRole 
        public ushort uiResult;

        // user name(utf-8) 
        public string szUserName;

        public G2CSetUserNameResult() 
        {
        } 

        /// <summary>
        /// Writes a 2-byte result followed by the name string.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 结果 enum CreateRole 
            bw.Write(uiResult);
            // user name(utf-8) 
            Network.Utility.Write(szUserName, bw);

        }
        /// <summary>
        /// Reads the result and then the string, in the order Write used.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 结果 enum CreateRole 
            uiResult = br.ReadUInt16();
            // user name(utf-8) 
            szUserName = Network.Utility.ReadString(br);

        }
    }

    ///<summary>
    ///
    ///C2GEnterGameInfo
    ///</summary>
    public  class C2GEnterGameInfo : CBaseMsg
    {
        public ulong uiAccountId;
        public ulong uiPlayerId;
        public uint uiProfessionId;

        public string szUserName;

        public C2GEnterGameInfo() 
        {
        } 

        /// <summary>
        /// Writes a fixed 20-byte prefix, made of 8 + 8 + 4 bytes, followed by the variable-length
        /// name.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            bw.Write(uiAccountId);
            bw.Write(uiPlayerId);
            bw.Write(uiProfessionId);
            Network.Utility.Write(szUserName, bw);

        }
        /// <summary>
        /// Reads the three fixed-width fields first. The string is read last because it is the only
        /// field without a fixed size.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            uiAccountId = br.ReadUInt64();
            uiPlayerId = br.ReadUInt64();
            uiProfessionId = br.ReadUInt32();
            szUserName = Network.Utility.ReadString(br);

        }
    }

    ///<summary>
    ///
    ///G2CEnterGameResult
    ///</summary>
    public  class G2CEnterGameResult : CBaseMsg
    {
        // 结果 enum ENTER_GAME_RESULT 
        public ushort uiResult;

        public G2CEnterGameResult() 
        {
        } 

        /// <summary>
        /// The body is two bytes.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw) 
        {
            // 结果 enum ENTER_GAME_RESULT 
            bw.Write(uiResult);

        }
        /// <summary>
        /// Reads the 2-byte result back.
        /// </summary>
        public override void Read(System.IO.BinaryReader br) 
        {
            // 结果 enum ENTER_GAME_RESULT 
            uiResult = br.ReadUInt16();

        }
    }


}
#pragma warning restore 1591
