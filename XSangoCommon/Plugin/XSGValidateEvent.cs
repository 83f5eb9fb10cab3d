/*
 * Validation events: object and zone events marked ValidateEvent that record what a battle
 * computed, such as absorbed HP, the starting formations, hit damage, HP and MP changes by cause,
 * locked HP and a unit's mirror properties. Those deriving from ObjectEvent write their base
 * fields first. The hit, HP and MP events put a BitSet8 mask ahead of their values as one byte and
 * then write only the values whose bits are set. The reader decodes the mask first to know which
 * ints follow.
 */
using System.Collections.Generic;
using CommonLang;
using CommonLang.IO;
using CommonLang.IO.Attribute;
using CommonAI.Zone;
using CommonAI.Zone.Instance;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Three ints follow the base fields in the order hp, damage, AbsorbHP, and ReadExternal must
    /// keep that order.
    /// </summary>
    [MessageType(724994)]
    public class XSGValidateAbsorbHPEvent : ObjectEvent, ValidateEvent
    {
        public int hp;
        public int damage;
        public int AbsorbHP = 0;
        public XSGValidateAbsorbHPEvent()
        {

        }

        public override void WriteExternal(CommonLang.IO.IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutS32(hp);
            output.PutS32(damage);
            output.PutS32(AbsorbHP);
        }

        public override void ReadExternal(CommonLang.IO.IInputStream input)
        {
            base.ReadExternal(input);
            hp = input.GetS32();
            damage = input.GetS32();
            AbsorbHP = input.GetS32();
        }

    }

    /// <summary>
    /// Zone event, so unlike the others in this file it writes no ObjectEvent base fields before
    /// its own.
    /// </summary>
    [MessageType(724992)]
    public class XSGValidateFormationEvent : ZoneEvent, ValidateEvent
    {
        /// <summary>
        /// copyBuff goes out as one int ahead of the two unit lists; both lists start empty so
        /// writing works before they are filled.
        /// </summary>
        public int copyBuff;
        public List<XSGValidateUnitInfo> ourValidateUnitList = new List<XSGValidateUnitInfo>();
        public List<XSGValidateUnitInfo> enemyValidateUnitList = new List<XSGValidateUnitInfo>();
        public XSGValidateFormationEvent()
        {

        }

        public override void WriteExternal(CommonLang.IO.IOutputStream output)
        {
            output.PutS32(copyBuff);
            output.PutList<XSGValidateUnitInfo>(ourValidateUnitList, output.PutExt);
            output.PutList<XSGValidateUnitInfo>(enemyValidateUnitList, output.PutExt);
        }

        public override void ReadExternal(CommonLang.IO.IInputStream input)
        {
            copyBuff = input.GetS32();
            ourValidateUnitList = input.GetList<XSGValidateUnitInfo>(input.GetExt<XSGValidateUnitInfo>);
            enemyValidateUnitList = input.GetList<XSGValidateUnitInfo>(input.GetExt<XSGValidateUnitInfo>);
        }

    }

    [MessageType(724997)]
    public class XSGValidateHitHPEvent : ObjectEvent, ValidateEvent
    {
        public int damage;
        
        public int attackUnitID;
        public int attackSkillID;
        public int attackBuffID;

        /// <summary>
        /// Bit 0 marks a normal attack, bit 1 a skill and bit 2 a buff; the mask is private, so
        /// only these properties change it.
        /// </summary>
        private CommonLang.BitSet8 mask = new CommonLang.BitSet8();

        public XSGValidateHitHPEvent()
        {

        }

        public bool IsNormal
        {
            get { return mask.Get(0); }
            set { mask.Set(0, value); }
        }
        public bool IsSkill
        {
            get { return mask.Get(1); }
            set { mask.Set(1, value); }
        }

        public bool IsBuff
        {
            get { return mask.Get(2); }
            set { mask.Set(2, value); }
        }

        public override void WriteExternal(CommonLang.IO.IOutputStream output)
        {
            base.WriteExternal(output);
            // The mask goes first so ReadExternal can decide which IDs follow. The skill and buff
            // IDs are written only when the normal bit is clear. With IsSkill and IsBuff both set,
            // both IDs go out, skill first. With IsNormal set, neither goes out, even if the other
            // bits are set.
            output.PutU8(mask.Mask);
            output.PutS32(damage);
            output.PutS32(attackUnitID);

            if (!IsNormal)   
            {
                if (IsSkill)
                {
                    output.PutS32(attackSkillID);
                }
                if (IsBuff)
                {
                    output.PutS32(attackBuffID);
                }
            }
        }

        public override void ReadExternal(CommonLang.IO.IInputStream input)
        {
            base.ReadExternal(input);
            mask.Mask = input.GetU8();
            damage = input.GetS32();
            attackUnitID = input.GetS32();
            // Mirrors the writer; an ID that is not read keeps whatever value the object already
            // had.
            if (!IsNormal)  
            {
                if (IsSkill)
                {
                    attackSkillID = input.GetS32();
                }
                if (IsBuff)
                {
                    attackBuffID = input.GetS32();
                }
            }
        }

    }

    [MessageType(725000)]
    public class XSGValidateHPEvent : ObjectEvent, ValidateEvent
    {
        /// <summary>
        /// Each member's value is its bit index in the one-byte mask, so reordering or inserting
        /// members changes the wire format, and at most eight causes fit.
        /// </summary>
        public enum HPChange
        {
            Hit,
            Absorb,
            Rebound,
            Lock,
            Modify,
            Set,
        }

        public int hitHP = 0;
        public int absorbHP = 0;
        public int reboundHP = 0;
        public int lockHP = 0;
        public int modifyHP = 0;
        public int setHP = 0;
        

        /// <summary>
        /// Public, so bits can be set on it directly; SetMaskValue is the route that also stores
        /// the matching value.
        /// </summary>
        public BitSet8 mask = new BitSet8();

        public XSGValidateHPEvent()
        {

        }

        public bool IsMASK_Hit
        {
            get { return mask.Get((int)HPChange.Hit); }
        }
        public bool IsMASK_Absorb
        {
            get { return mask.Get((int)HPChange.Absorb); }
        }

        public bool IsMASK_Rebound
        {
            get { return mask.Get((int)HPChange.Rebound); }
        }

        public bool IsMASK_Lock
        {
            get { return mask.Get((int)HPChange.Lock); }
        }

        public bool IsMASK_Modify
        {
            get { return mask.Get((int)HPChange.Modify); }
        }
        public bool IsMASK_Set
        {
            get { return mask.Get((int)HPChange.Set); }
        }


        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            // Values follow the mask in enum order, only for set bits: a mask with Hit and Lock
            // writes the byte, then hitHP, then lockHP.
            output.PutU8(mask.Mask);
            if (IsMASK_Hit)
                output.PutS32(hitHP);
            if (IsMASK_Absorb)
                output.PutS32(absorbHP);
            if (IsMASK_Rebound)
                output.PutS32(reboundHP);
            if (IsMASK_Lock)
                output.PutS32(lockHP);
            if (IsMASK_Modify)
                output.PutS32(modifyHP);
            if (IsMASK_Set)
                output.PutS32(setHP);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            // Fields whose bit is clear are not reset and keep their previous values.
            mask.Mask = input.GetU8();
            if (IsMASK_Hit)
                hitHP = input.GetS32();
            if (IsMASK_Absorb)
                absorbHP = input.GetS32();
            if (IsMASK_Rebound)
                reboundHP = input.GetS32();
            if (IsMASK_Lock)
                lockHP = input.GetS32();
            if (IsMASK_Modify)
                modifyHP = input.GetS32();
            if (IsMASK_Set)
                setHP = input.GetS32();
        }

        public void SetMaskValue(HPChange maskIndex, int changeValue)
        {
            // The enum value is the bit index, so HPChange.Lock selects bit 3.
            SetMaskValue((int)maskIndex, changeValue);
        }

        /// <summary>
        /// The chain sees only the bit of maskIndex, so the value goes to that field; the bits set
        /// by earlier calls are put back after it.
        /// </summary>
        public void SetMaskValue(int maskIndex, int changeValue)
        {
            byte earlier = mask.Mask;
            // Without clearing, the else-if chain would stop at the first bit already set, so a
            // Hit bit from an earlier call would take a Lock value.
            mask.Mask = 0;
            mask.Set(maskIndex, true);
            if (IsMASK_Hit)
            {
                hitHP = changeValue;
            }
            else if (IsMASK_Absorb)
            {
                absorbHP = changeValue;
            }
            else if (IsMASK_Rebound)
            {
                reboundHP = changeValue;
            }
            else if (IsMASK_Lock)
            {
                lockHP = changeValue;
            }
            else if (IsMASK_Modify)
            {
                modifyHP = changeValue;
            }
            else if (IsMASK_Set)
            {
                setHP = changeValue;
            }
            // With Hit already set, a Lock call of 40 stores lockHP = 40 and leaves both Hit and
            // Lock set. Bits are only ever added here, and a second call with the same index just
            // overwrites its value.
            mask.Mask |= earlier;
        }

    }

    [MessageType(724996)]
    public class XSGValidateLockHPEvent : ObjectEvent, ValidateEvent
    {
        /// <summary>
        /// The one int written after the base fields.
        /// </summary>
        public int hp;
        
        public XSGValidateLockHPEvent()
        {

        }

        public override void WriteExternal(CommonLang.IO.IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutS32(hp);
        }

        public override void ReadExternal(CommonLang.IO.IInputStream input)
        {
            base.ReadExternal(input);
            hp = input.GetS32();
        }

    }

    [MessageType(724998)]
    public class XSGValidateMirrorPropEvent : ObjectEvent, ValidateEvent
    {
        public XSangoUnitProperties mirrorProp;
        public XSGValidateMirrorPropEvent()
        {

        }

        public override void WriteExternal(CommonLang.IO.IOutputStream output)
        {
            base.WriteExternal(output);
            // The mirror properties use their own external serialization; ReadExternal builds the
            // object with GetExt and replaces the field.
            output.PutExt(this.mirrorProp);
        }

        public override void ReadExternal(CommonLang.IO.IInputStream input)
        {
            base.ReadExternal(input);
            mirrorProp = input.GetExt<XSangoUnitProperties>();
        }

    }

    [MessageType(725001)]
    public class XSGValidateMPEvent : ObjectEvent, ValidateEvent
    {
        /// <summary>
        /// Seven members, bits 0 to 6 of the byte mask; the same ordering rule as HPChange applies.
        /// </summary>
        public enum MPChange
        {
            Attack,
            Hit,
            Steal,
            KillReward,
            Recover,
            Skill,
            Set,
        }

        public int attackMP = 0;
        public int hitMP = 0;
        public int stealMP = 0;
        public int killRewardMP = 0;
        public int recoverMP = 0;
        public int skillMP = 0;
        public int setMP = 0;

        public BitSet8 mask = new BitSet8();

        public XSGValidateMPEvent()
        {

        }

        public bool IsMASK_Attack
        {
            get { return mask.Get((int)MPChange.Attack); }
        }
        public bool IsMASK_Hit
        {
            get { return mask.Get((int)MPChange.Hit); }
        }

        public bool IsMASK_Steal
        {
            get { return mask.Get((int)MPChange.Steal); }
        }

        public bool IsMASK_KillReward
        {
            get { return mask.Get((int)MPChange.KillReward); }
        }

        public bool IsMASK_Recover
        {
            get { return mask.Get((int)MPChange.Recover); }
        }
        public bool IsMASK_Skill
        {
            get { return mask.Get((int)MPChange.Skill); }
        }
        public bool IsMASK_Set
        {
            get { return mask.Get((int)MPChange.Set); }
        }


        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            // Same scheme as the HP event: the mask byte, then each set value from Attack to Set.
            // Hit and Steal, for example, give the byte, then hitMP, then stealMP.
            output.PutU8(mask.Mask);
            if (IsMASK_Attack)
                output.PutS32(attackMP);
            if (IsMASK_Hit)
                output.PutS32(hitMP);
            if (IsMASK_Steal)
                output.PutS32(stealMP);
            if (IsMASK_KillReward)
                output.PutS32(killRewardMP);
            if (IsMASK_Recover)
                output.PutS32(recoverMP);
            if (IsMASK_Skill)
                output.PutS32(skillMP);
            if (IsMASK_Set)
                output.PutS32(setMP);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            // Unset fields keep their previous values here as well.
            mask.Mask = input.GetU8();
            if (IsMASK_Attack)
                attackMP = input.GetS32();
            if (IsMASK_Hit)
                hitMP = input.GetS32();
            if (IsMASK_Steal)
                stealMP = input.GetS32();
            if (IsMASK_KillReward)
                killRewardMP = input.GetS32();
            if (IsMASK_Recover)
                recoverMP = input.GetS32();
            if (IsMASK_Skill)
                skillMP = input.GetS32();
            if(IsMASK_Set)
                setMP = input.GetS32();
        }

        public void SetMaskValue(MPChange maskIndex, int changeValue)
        {
            SetMaskValue((int)maskIndex, changeValue);
        }

        /// <summary>
        /// As in the HP event, the value goes to maskIndex's field and earlier bits stay set.
        /// </summary>
        public void SetMaskValue(int maskIndex, int changeValue)
        {
            byte earlier = mask.Mask;
            // Cleared for the same reason as in the HP event, then restored by the OR at the end:
            // with Steal set, a Recover call of 20 stores recoverMP = 20 and leaves both bits set.
            mask.Mask = 0;
            mask.Set(maskIndex, true);
            if (IsMASK_Attack)
            {
                attackMP = changeValue;
            }
            else if (IsMASK_Hit)
            {
                hitMP = changeValue;
            }
            else if (IsMASK_Steal)
            {
                stealMP = changeValue;
            }
            else if (IsMASK_KillReward)
            {
                killRewardMP = changeValue;
            }
            else if (IsMASK_Recover)
            {
                recoverMP = changeValue;
            }
            else if (IsMASK_Skill)
            {
                skillMP = changeValue;
            }
            else if (IsMASK_Set)
            {
                setMP = changeValue;
            }
            mask.Mask |= earlier;
        }

    }
}
