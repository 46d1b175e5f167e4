/*
 * Holds a unit's fighting attributes and converts them between plain and guarded form. Transform
 * samples Common.EncryptNumber at 0 and 1 with the two ClientMain keys to get the map's slope and
 * offset. Map then applies that map, or its inverse, to every field. IsNumberAccordFormula decodes
 * a guarded card and compares it field by field with the plain copy, exactly for ints and with a
 * relative tolerance for floats. Decode only gives back the stored values while the keys are the
 * same as when the card was encrypted.
 */
using System;

/// <summary>
/// The fighting attributes of a unit. Cards kept by CPlayer hold every value run through
/// Common.EncryptNumber with the two guard keys ClientMain draws at start-up (GameGuardkey1,
/// GameGuardkey2); Decode gives the plain card, Encrypt the guarded one.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public struct stCharacterCard
{
    public int nMaxHp;
    public int nMaxMp;
    public int nAttack;
    public int nDefence;
    public int nHitRate;
    public int nDodge;
    public int nBingo;
    /// <summary>
    /// Although named like floats, these two fields are ints, so Transform rounds them as it does
    /// the other int fields.
    /// </summary>
    public int fMagicAttack;
    public int fMagicDefence;
    public float fTenaticy;
    public float fStrenth;
    public float fIntel;
    public float fPhysique;
    public float fSpirit;
    public float fHitRateAddition;
    public float fDodgeAddition;
    public float fBingoAddition;
    public float fBingoDamage;
    public float fDamageReduce;
    public float fDamagePromote;
    public float fLifeSteal;
    public float fDamageReflex;
    public float fMoveSpeed;
    public float fWalkSpeed;

    /// <summary>
    /// Returns a new card and leaves this one unchanged, since the struct is copied.
    /// </summary>
    public stCharacterCard Encrypt()
    {
        return Transform(true);
    }

    public stCharacterCard Decode()
    {
        return Transform(false);
    }

    /// <summary>
    /// The guarded card must decode to the plain copy taken when it was stored; any other value
    /// was changed in memory.
    /// </summary>
    public static bool IsNumberAccordFormula(stCharacterCard plain, stCharacterCard guarded)
    {
        // Decoding here means the guarded card's floats come back through double arithmetic, which
        // is why they are compared with Same rather than with ==.
        stCharacterCard d = guarded.Decode();
        return plain.nMaxHp == d.nMaxHp && plain.nMaxMp == d.nMaxMp && plain.nAttack == d.nAttack
            && plain.nDefence == d.nDefence && plain.nHitRate == d.nHitRate && plain.nDodge == d.nDodge
            && plain.nBingo == d.nBingo && plain.fMagicAttack == d.fMagicAttack && plain.fMagicDefence == d.fMagicDefence
            && Same(plain.fTenaticy, d.fTenaticy) && Same(plain.fStrenth, d.fStrenth)
            && Same(plain.fIntel, d.fIntel) && Same(plain.fPhysique, d.fPhysique)
            && Same(plain.fSpirit, d.fSpirit) && Same(plain.fHitRateAddition, d.fHitRateAddition)
            && Same(plain.fDodgeAddition, d.fDodgeAddition) && Same(plain.fBingoAddition, d.fBingoAddition)
            && Same(plain.fBingoDamage, d.fBingoDamage) && Same(plain.fDamageReduce, d.fDamageReduce)
            && Same(plain.fDamagePromote, d.fDamagePromote) && Same(plain.fLifeSteal, d.fLifeSteal)
            && Same(plain.fDamageReflex, d.fDamageReflex) && Same(plain.fMoveSpeed, d.fMoveSpeed)
            && Same(plain.fWalkSpeed, d.fWalkSpeed);
    }

    /// <summary>
    /// The tolerance is 0.001 times |a|, but never less than 0.001. For a = 200 it is 0.2, so 200.1
    /// matches. For a = 0.5 it is 0.001, so 0.502 does not.
    /// </summary>
    private static bool Same(float a, float b)
    {
        return Math.Abs(a - b) <= 0.001f * Math.Max(1f, Math.Abs(a));
    }

    private stCharacterCard Transform(bool encrypt)
    {
        // The keys are read on every call, so a card encrypted under one pair of keys decodes
        // wrongly after the keys change.
        int key1 = ClientMain.GameGuardkey1;
        int key2 = ClientMain.GameGuardkey2;
        // EncryptNumber is a straight-line map of the value for given keys, e = a * v + b, so its
        // inverse is read off the map itself: b = e(0), a = e(1) - e(0).
        double b = Common.EncryptNumber(0, key1, key2);
        double a = Common.EncryptNumber(1, key1, key2) - b;
        // A zero slope would make the inverse divide by zero, so Decode gives back the card
        // unchanged instead.
        if (!encrypt && a == 0)
        {
            MyLog.LogError("stCharacterCard.Decode: the guard keys give no inverse");
            return this;
        }

        stCharacterCard c = this;
        c.nMaxHp = ToInt(Map(nMaxHp, a, b, encrypt));
        c.nMaxMp = ToInt(Map(nMaxMp, a, b, encrypt));
        c.nAttack = ToInt(Map(nAttack, a, b, encrypt));
        c.nDefence = ToInt(Map(nDefence, a, b, encrypt));
        c.nHitRate = ToInt(Map(nHitRate, a, b, encrypt));
        c.nDodge = ToInt(Map(nDodge, a, b, encrypt));
        c.nBingo = ToInt(Map(nBingo, a, b, encrypt));
        c.fMagicAttack = ToInt(Map(fMagicAttack, a, b, encrypt));
        c.fMagicDefence = ToInt(Map(fMagicDefence, a, b, encrypt));
        // Float fields keep the double result narrowed to float without rounding, so they can
        // drift slightly from the original.
        c.fTenaticy = (float)Map(fTenaticy, a, b, encrypt);
        c.fStrenth = (float)Map(fStrenth, a, b, encrypt);
        c.fIntel = (float)Map(fIntel, a, b, encrypt);
        c.fPhysique = (float)Map(fPhysique, a, b, encrypt);
        c.fSpirit = (float)Map(fSpirit, a, b, encrypt);
        c.fHitRateAddition = (float)Map(fHitRateAddition, a, b, encrypt);
        c.fDodgeAddition = (float)Map(fDodgeAddition, a, b, encrypt);
        c.fBingoAddition = (float)Map(fBingoAddition, a, b, encrypt);
        c.fBingoDamage = (float)Map(fBingoDamage, a, b, encrypt);
        c.fDamageReduce = (float)Map(fDamageReduce, a, b, encrypt);
        c.fDamagePromote = (float)Map(fDamagePromote, a, b, encrypt);
        c.fLifeSteal = (float)Map(fLifeSteal, a, b, encrypt);
        c.fDamageReflex = (float)Map(fDamageReflex, a, b, encrypt);
        c.fMoveSpeed = (float)Map(fMoveSpeed, a, b, encrypt);
        c.fWalkSpeed = (float)Map(fWalkSpeed, a, b, encrypt);
        return c;
    }

    private static double Map(double v, double a, double b, bool encrypt)
    {
        // For example, with a = 3 and b = 5, encrypting 10 gives 35, and decoding 35 gives (35 -
        // 5) / 3 = 10.
        return encrypt ? a * v + b : (v - b) / a;
    }

    private static int ToInt(double v)
    {
        // Math.Round rounds halves to even by default, so a decoded 2.5 becomes 2 and 3.5 becomes
        // 4.
        return (int)Math.Round(v);
    }
}
