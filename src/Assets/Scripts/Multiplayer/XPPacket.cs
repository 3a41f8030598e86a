/*
 * Holds an XP amount and whether that XP is shared.
 */
using System;

[Serializable]
public class XPPacket
{
    public int XP;
    public bool ShareXP;

    public XPPacket(int newXP, bool newShareXP)
    {
        XP = newXP;
        ShareXP = newShareXP;
    }
}
