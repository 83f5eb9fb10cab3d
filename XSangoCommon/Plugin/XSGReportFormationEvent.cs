/*
 * Carries a battle report's opening data as a zone event: the stage name and, for each side, the
 * head string, VIP, name, level, sex, combat score, server ID, guild name and formation list.
 * WriteExternal and ReadExternal move these values through the stream in one fixed order. That
 * order differs from the order the fields are declared in, so the two methods must be changed
 * together. Formation units are serialized by their own external methods through PutExt and
 * GetExt.
 */
using System.Collections.Generic;
using CommonLang;
using CommonLang.IO;
using CommonLang.IO.Attribute;
using CommonAI;
using CommonAI.Core;
using CommonAI.Zone;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// 720905 tags this event on the wire, and it must stay distinct from the other MessageType
    /// numbers used by the events in this namespace.
    /// </summary>
    [MessageType(720905)]
    public class XSGReportFormationEvent : ZoneEvent
    {
        public string stageName;
        public string ourHead;
        public string enemyHead;
        public int ourVip;
        public int enemyVip;
        public string ourName;
        public string enemyName;
        public short ourLevel;
        public short enemyLevel;
        public byte ourSex;
        public byte enemySex;
        public int ourCombatScore;
        public int enemyCombatScore;
        public int ourServerID;
        public int enemyServerID;
        public string ourGuildName;
        public string enemyGuildName;
        /// <summary>
        /// Both lists start empty rather than null, so an event filled only with scalar fields can
        /// still be written; ReadExternal replaces them.
        /// </summary>
        public List<XSGFormationUnitInfo> ourFormation = new List<XSGFormationUnitInfo>();
        public List<XSGFormationUnitInfo> enemyFormation = new List<XSGFormationUnitInfo>();
        public XSGReportFormationEvent()
        {

        }
        public override void WriteExternal(IOutputStream output)
        {
            output.PutUTF(stageName);

            output.PutUTF(ourHead);
            output.PutUTF(enemyHead);

            output.PutS32(ourVip);
            output.PutS32(enemyVip);
            
            output.PutUTF(ourName);
            output.PutUTF(enemyName);

            output.PutS16(ourLevel);
            output.PutS16(enemyLevel);

            // Combat scores go out before the sex bytes, although the fields are declared the
            // other way round; ReadExternal reads them in this same order.
            output.PutS32(ourCombatScore);
            output.PutS32(enemyCombatScore);
          
            output.PutU8(ourSex);
            output.PutU8(enemySex);

            output.PutS32(ourServerID);
            output.PutS32(enemyServerID);

            output.PutUTF(ourGuildName);
            output.PutUTF(enemyGuildName);

            output.PutList<XSGFormationUnitInfo>(ourFormation, output.PutExt);
            output.PutList<XSGFormationUnitInfo>(enemyFormation, output.PutExt);
        }

        public override void ReadExternal(IInputStream input)
        {
            stageName = input.GetUTF();
            ourHead = input.GetUTF();
            enemyHead = input.GetUTF();
            ourVip = input.GetS32();
            enemyVip = input.GetS32();
            ourName = input.GetUTF();
            enemyName = input.GetUTF();
            ourLevel = input.GetS16();
            enemyLevel = input.GetS16();
            ourCombatScore = input.GetS32();
            enemyCombatScore = input.GetS32();
            ourSex = input.GetU8();
            enemySex = input.GetU8();
            ourServerID = input.GetS32();
            enemyServerID = input.GetS32();
            ourGuildName = input.GetUTF();
            enemyGuildName = input.GetUTF();
            // GetExt builds each XSGFormationUnitInfo in the order PutExt wrote them; the field is
            // reassigned, so a reference held to the earlier list does not see the read units.
            ourFormation = input.GetList<XSGFormationUnitInfo>(input.GetExt<XSGFormationUnitInfo>);
            enemyFormation = input.GetList<XSGFormationUnitInfo>(input.GetExt<XSGFormationUnitInfo>);
            
        }
    }
}
