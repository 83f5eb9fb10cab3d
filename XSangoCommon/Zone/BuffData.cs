/*
 * Plain data record for one buff instance: who applied it, its template and ID, duration, effect
 * strength and count, frame delay, and behaviour flags.
 */
using XSangoCommon.Plugin;
using CommonAI.Zone;

namespace XSangoCommon.Zone
{
    public class BuffData
    {
        public XSangoVirtualUnit attacker;
        public BuffTemplate buffTemplate;
        public int buffID;
        public int lifeTime;
        public int effectValue;
        public int effectTimes;
        public bool isDebuff;
        public bool isSuperPosition;
        public bool IsDispelable;
        public bool isHaloBuff;
        public int delayFrame;
    }
}
