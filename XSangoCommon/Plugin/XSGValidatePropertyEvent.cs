/*
 * Carries a chosen subset of a unit's properties, picked by a 64-bit mask whose bit numbers are
 * the BaseProperty values. WriteExternal sends the base event data, the raw mask and the
 * IsValidateChange flag. It then sends only the fields whose bit is set, in enum order.
 * ReadExternal reads the mask first and uses it to decide which fields follow, so both methods
 * must keep the same order. SetChangeProperty replaces the mask and copies the selected fields
 * from an XSangoUnitProperties; SetMaskValue adds one bit and stores one value, and the two leave
 * IsValidateChange in opposite states.
 */
using CommonLang.IO;
using CommonLang;
using CommonAI.Zone;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin {
    /// <summary>
    /// Tags the class with message type 724999; each event class in this group carries a different
    /// number.
    /// </summary>
    [MessageType(724999)]    

    public class XSGValidatePropertyEvent : ObjectEvent, ValidateEvent
    {
        /// <summary>
        /// Each value is a bit number in mask and also fixes where its field sits in the serialized
        /// stream. Values run from 0 to 45 with no gaps, and WriteExternal, ReadExternal and
        /// SetChangeProperty list the fields in this same order. Adding a property means adding a
        /// value here, a field, and a line at the matching place in each of those methods.
        /// </summary>
        public enum BaseProperty
        { 
            HPMax = 0,
            PhysicsAttack = 1,
            PhysicsDefense = 2,
            MagicAttack = 3,
            MagicDefence = 4,
            CriticalStrike = 5,
            CriticalStrikeRate = 6,
            CriticalStrikeDefense = 7,
            CriticalStrikeDefenseRate = 8,
            RecoverHPStage = 9,
            HitRate = 10,
            DodgeRate = 11,
            AttackSpeedRate = 12,
            ReducePhysicsDefense = 13,
            ReduceMagicDefense = 14,
            RecoverMPStage = 15,
            MPMax = 16,
            MPMaxReduceRate = 17,
            MPExtra = 18,
            KillRewardMP = 19,
            CricalStrikeDamageRate = 20,
            CricalStrikeDamageAddRate = 21,
            CricalStrikeDamageReduceRate = 22,
            CureAllAddRate = 23,
            MoveSpeedRate = 24,
            AbsorbHP = 25,
            StealMP = 26,
            /// <summary>
            /// Bit 27 is the one property that travels as a string, through PutUTF and GetUTF,
            /// instead of a 32-bit integer.
            /// </summary>
            ImmuneState = 27,
            ReboundPhyAtt = 28,
            AbsorbPhyAtt = 29,
            AbsorbMagAtt = 30,
            AddAllSkillLv = 31,
            LaunchSkillInterval = 32,
            LaunchSkillIntervalRate = 33,
            HurtPoro = 34,
            DefPoro = 35,
            MagicHurtPoro = 36,
            MagicDefPoro = 37,
            CurePoro = 38,
            HealPoro = 39,
            CombatValue = 40,
            RebirthTimeMS = 41,
            RebirthTimes = 42,
            /// <summary>
            /// Bits 43 and 44 are carried as 16-bit values, so they take two bytes on the wire
            /// instead of four.
            /// </summary>
            ChangeBuffLifetime = 43,
            DeadAwardMP = 44,
            /// <summary>
            /// Bit 45 is the highest bit in use, so bits 46 to 63 of the 64-bit mask select no
            /// field and add nothing to the stream.
            /// </summary>
            IsLaunchSkillAwardMP = 45,
        }

        /// <summary>
        /// The one piece of state that all four methods share: it decides which fields are written,
        /// which are read, and which branch SetMaskValue assigns. Fields whose bit is clear keep
        /// whatever value they hold but are left out of the stream.
        /// </summary>
        private BitSet64 mask = new BitSet64();


        /// <summary>
        /// Each getter only tests one bit of mask and never changes it. The write, read and copy
        /// methods use these getters as their guards, so the flag and its field always go together.
        /// </summary>
        public bool IsMASK_HPMax { get { return mask.Get((int)BaseProperty.HPMax); } }
		public bool IsMASK_PhysicsAttack { get { return mask.Get((int)BaseProperty.PhysicsAttack); } }
		public bool IsMASK_PhysicsDefense { get { return mask.Get((int)BaseProperty.PhysicsDefense); } }
		public bool IsMASK_MagicAttack { get { return mask.Get((int)BaseProperty.MagicAttack); } }
		public bool IsMASK_MagicDefence { get { return mask.Get((int)BaseProperty.MagicDefence); } }
		public bool IsMASK_CriticalStrike { get { return mask.Get((int)BaseProperty.CriticalStrike); } }
		public bool IsMASK_CriticalStrikeRate { get { return mask.Get((int)BaseProperty.CriticalStrikeRate); } }
		public bool IsMASK_CriticalStrikeDefense { get { return mask.Get((int)BaseProperty.CriticalStrikeDefense); } }
		public bool IsMASK_CriticalStrikeDefenseRate { get { return mask.Get((int)BaseProperty.CriticalStrikeDefenseRate); } }
		public bool IsMASK_RecoverHPStage { get { return mask.Get((int)BaseProperty.RecoverHPStage); } }
		public bool IsMASK_HitRate { get { return mask.Get((int)BaseProperty.HitRate); } }
		public bool IsMASK_DodgeRate { get { return mask.Get((int)BaseProperty.DodgeRate); } }
		public bool IsMASK_AttackSpeedRate { get { return mask.Get((int)BaseProperty.AttackSpeedRate); } }
		public bool IsMASK_ReducePhysicsDefense { get { return mask.Get((int)BaseProperty.ReducePhysicsDefense); } }
		public bool IsMASK_ReduceMagicDefense { get { return mask.Get((int)BaseProperty.ReduceMagicDefense); } }
		public bool IsMASK_RecoverMPStage { get { return mask.Get((int)BaseProperty.RecoverMPStage); } }
		public bool IsMASK_MPMax { get { return mask.Get((int)BaseProperty.MPMax); } }
		public bool IsMASK_MPMaxReduceRate { get { return mask.Get((int)BaseProperty.MPMaxReduceRate); } }
		public bool IsMASK_MPExtra { get { return mask.Get((int)BaseProperty.MPExtra); } }
		public bool IsMASK_KillRewardMP { get { return mask.Get((int)BaseProperty.KillRewardMP); } }
		public bool IsMASK_CricalStrikeDamageRate { get { return mask.Get((int)BaseProperty.CricalStrikeDamageRate); } }
		public bool IsMASK_CricalStrikeDamageAddRate { get { return mask.Get((int)BaseProperty.CricalStrikeDamageAddRate); } }
		public bool IsMASK_CricalStrikeDamageReduceRate { get { return mask.Get((int)BaseProperty.CricalStrikeDamageReduceRate); } }
		public bool IsMASK_CureAllAddRate { get { return mask.Get((int)BaseProperty.CureAllAddRate); } }
		public bool IsMASK_MoveSpeedRate { get { return mask.Get((int)BaseProperty.MoveSpeedRate); } }
		public bool IsMASK_AbsorbHP { get { return mask.Get((int)BaseProperty.AbsorbHP); } }
		public bool IsMASK_StealMP { get { return mask.Get((int)BaseProperty.StealMP); } }
		public bool IsMASK_ImmuneState { get { return mask.Get((int)BaseProperty.ImmuneState); } }
		public bool IsMASK_ReboundPhyAtt { get { return mask.Get((int)BaseProperty.ReboundPhyAtt); } }
		public bool IsMASK_AbsorbPhyAtt { get { return mask.Get((int)BaseProperty.AbsorbPhyAtt); } }
		public bool IsMASK_AbsorbMagAtt { get { return mask.Get((int)BaseProperty.AbsorbMagAtt); } }
		public bool IsMASK_AddAllSkillLv { get { return mask.Get((int)BaseProperty.AddAllSkillLv); } }
		public bool IsMASK_LaunchSkillInterval { get { return mask.Get((int)BaseProperty.LaunchSkillInterval); } }
		public bool IsMASK_LaunchSkillIntervalRate { get { return mask.Get((int)BaseProperty.LaunchSkillIntervalRate); } }
		public bool IsMASK_HurtPoro { get { return mask.Get((int)BaseProperty.HurtPoro); } }
		public bool IsMASK_DefPoro { get { return mask.Get((int)BaseProperty.DefPoro); } }
		public bool IsMASK_MagicHurtPoro { get { return mask.Get((int)BaseProperty.MagicHurtPoro); } }
		public bool IsMASK_MagicDefPoro { get { return mask.Get((int)BaseProperty.MagicDefPoro); } }
		public bool IsMASK_CurePoro { get { return mask.Get((int)BaseProperty.CurePoro); } }
		public bool IsMASK_HealPoro { get { return mask.Get((int)BaseProperty.HealPoro); } }
		public bool IsMASK_CombatValue { get { return mask.Get((int)BaseProperty.CombatValue); } }
		public bool IsMASK_RebirthTimeMS { get { return mask.Get((int)BaseProperty.RebirthTimeMS); } }
		public bool IsMASK_RebirthTimes { get { return mask.Get((int)BaseProperty.RebirthTimes); } }
		public bool IsMASK_ChangeBuffLifetime { get { return mask.Get((int)BaseProperty.ChangeBuffLifetime); } }
		public bool IsMASK_DeadAwardMP { get { return mask.Get((int)BaseProperty.DeadAwardMP); } }
		public bool IsMASK_IsLaunchSkillAwardMP { get { return mask.Get((int)BaseProperty.IsLaunchSkillAwardMP); } }

        /// <summary>
        /// Sent on every write, whatever the mask holds. SetChangeProperty sets it to true and
        /// SetMaskValue sets it back to false, so it records which of the two filled the event
        /// last.
        /// </summary>
        public bool IsValidateChange = false;
        /// <summary>
        /// Zero and empty are only starting values: after ReadExternal, any property whose bit was
        /// clear in the received mask still holds its value from before the read.
        /// </summary>
        public int HPMax = 0;
		public int PhysicsAttack = 0;
		public int PhysicsDefense = 0;
		public int MagicAttack = 0;
		public int MagicDefence = 0;
		public int CriticalStrike = 0;
		public int CriticalStrikeRate = 0;
		public int CriticalStrikeDefense = 0;
		public int CriticalStrikeDefenseRate = 0;
		public int RecoverHPStage = 0;
		public int HitRate = 0;
		public int DodgeRate = 0;
		public int AttackSpeedRate = 0;
		public int ReducePhysicsDefense = 0;
		public int ReduceMagicDefense = 0;
		public int RecoverMPStage = 0;
		public int MPMax = 0;
		public int MPMaxReduceRate = 0;
		public int MPExtra = 0;
		public int KillRewardMP = 0;
		public int CricalStrikeDamageRate = 0;
		public int CricalStrikeDamageAddRate = 0;
		public int CricalStrikeDamageReduceRate = 0;
		public int CureAllAddRate = 0;
		public int MoveSpeedRate = 0;
		public int AbsorbHP = 0;
		public int StealMP = 0;
		/// <summary>
		/// Starts as an empty string rather than null, and only a set bit 27 makes it part of the
		/// stream.
		/// </summary>
		public string ImmuneState = "";
		public int ReboundPhyAtt = 0;
		public int AbsorbPhyAtt = 0;
		public int AbsorbMagAtt = 0;
		public int AddAllSkillLv = 0;
		public int LaunchSkillInterval = 0;
		public int LaunchSkillIntervalRate = 0;
		/// <summary>
		/// These lower-case fields hold the properties from HurtPoro to RebirthTimes; their casing
		/// differs from the enum names, but each guard pairs them one to one.
		/// </summary>
		public int hurtPoro = 0;
		public int defPoro = 0;
		public int magicHurtPoro = 0;
		public int magicDefPoro = 0;
		public int curePoro = 0;
		public int healPoro = 0;
		public int combatValue = 0;
		public int rebirthTimeMS = 0;
		public int rebirthTimes = 0;
		/// <summary>
		/// Both short fields are written with PutS16 and read with GetS16, so they cover only
		/// -32768 to 32767.
		/// </summary>
		public short ChangeBuffLifetime = 0;
		public short DeadAwardMP = 0;
		/// <summary>
		/// The only field that does not start at zero or empty: a new instance that reads a mask
		/// without bit 45 keeps true here.
		/// </summary>
		public bool IsLaunchSkillAwardMP = true;

        public XSGValidatePropertyEvent() { }

        /// <summary>
        /// Writes the fields in enum order, each guarded by its own bit. For example, with bits 0
        /// and 16 set, it writes the base data, the mask, the flag, then HPMax and MPMax as two
        /// 32-bit values and nothing else. With an empty mask only the base data, the mask and the
        /// flag go out.
        /// </summary>
        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            // The mask has to come before any field, because the reader needs it to know which
            // fields follow.
            output.PutS64(mask.Mask);
            // Not gated by the mask, so it is present in every message.
            output.PutBool(IsValidateChange);
            if(IsMASK_HPMax)output.PutS32(HPMax);
            if (IsMASK_PhysicsAttack) output.PutS32(PhysicsAttack);
            if (IsMASK_PhysicsDefense) output.PutS32(PhysicsDefense);
            if (IsMASK_MagicAttack) output.PutS32(MagicAttack);
            if (IsMASK_MagicDefence) output.PutS32(MagicDefence);
            if (IsMASK_CriticalStrike) output.PutS32(CriticalStrike);
            if (IsMASK_CriticalStrikeRate) output.PutS32(CriticalStrikeRate);
            if (IsMASK_CriticalStrikeDefense) output.PutS32(CriticalStrikeDefense);
            if (IsMASK_CriticalStrikeDefenseRate) output.PutS32(CriticalStrikeDefenseRate);
            if (IsMASK_RecoverHPStage) output.PutS32(RecoverHPStage);
            if (IsMASK_HitRate) output.PutS32(HitRate);
            if (IsMASK_DodgeRate) output.PutS32(DodgeRate);
            if (IsMASK_AttackSpeedRate) output.PutS32(AttackSpeedRate);
            if (IsMASK_ReducePhysicsDefense) output.PutS32(ReducePhysicsDefense);
            if (IsMASK_ReduceMagicDefense) output.PutS32(ReduceMagicDefense);
            if (IsMASK_RecoverMPStage) output.PutS32(RecoverMPStage);
            if (IsMASK_MPMax) output.PutS32(MPMax);
            if (IsMASK_MPMaxReduceRate) output.PutS32(MPMaxReduceRate);
            if (IsMASK_MPExtra) output.PutS32(MPExtra);
            if (IsMASK_KillRewardMP) output.PutS32(KillRewardMP);
            if (IsMASK_CricalStrikeDamageRate) output.PutS32(CricalStrikeDamageRate);
            if (IsMASK_CricalStrikeDamageAddRate) output.PutS32(CricalStrikeDamageAddRate);
            if (IsMASK_CricalStrikeDamageReduceRate) output.PutS32(CricalStrikeDamageReduceRate);
            if (IsMASK_CureAllAddRate) output.PutS32(CureAllAddRate);
            if (IsMASK_MoveSpeedRate) output.PutS32(MoveSpeedRate);
            if (IsMASK_AbsorbHP) output.PutS32(AbsorbHP);
            if (IsMASK_StealMP) output.PutS32(StealMP);
            // The string's length is variable, so everything after it lands at an offset that
            // depends on its content.
            if (IsMASK_ImmuneState) output.PutUTF(ImmuneState);
            if (IsMASK_ReboundPhyAtt) output.PutS32(ReboundPhyAtt);
            if (IsMASK_AbsorbPhyAtt) output.PutS32(AbsorbPhyAtt);
            if (IsMASK_AbsorbMagAtt) output.PutS32(AbsorbMagAtt);
            if (IsMASK_AddAllSkillLv) output.PutS32(AddAllSkillLv);
            if (IsMASK_LaunchSkillInterval) output.PutS32(LaunchSkillInterval);
            if (IsMASK_LaunchSkillIntervalRate) output.PutS32(LaunchSkillIntervalRate);
            if (IsMASK_HurtPoro) output.PutS32(hurtPoro);
            if (IsMASK_DefPoro) output.PutS32(defPoro);
            if (IsMASK_MagicHurtPoro) output.PutS32(magicHurtPoro);
            if (IsMASK_MagicDefPoro) output.PutS32(magicDefPoro);
            if (IsMASK_CurePoro) output.PutS32(curePoro);
            if (IsMASK_HealPoro) output.PutS32(healPoro);
            if (IsMASK_CombatValue) output.PutS32(combatValue);
            if (IsMASK_RebirthTimeMS) output.PutS32(rebirthTimeMS);
            if (IsMASK_RebirthTimes) output.PutS32(rebirthTimes);
            // The two short properties take two bytes each, and they must be read back with GetS16
            // at the same place.
            if (IsMASK_ChangeBuffLifetime) output.PutS16(ChangeBuffLifetime);
            if (IsMASK_DeadAwardMP) output.PutS16(DeadAwardMP);
            // Written last, as a single bool, only when bit 45 is set.
            if (IsMASK_IsLaunchSkillAwardMP) output.PutBool(IsLaunchSkillAwardMP);
            
        }

        /// <summary>
        /// Mirrors WriteExternal step by step. It reads the mask, then pulls each field only if its
        /// bit is set, in the same enum order. Any change in order or width on one side shifts
        /// every later field on the other. Fields whose bit is clear are not reset, so they keep
        /// their earlier values; on a freshly constructed event those are the initializers.
        /// </summary>
        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            // Replaces the whole mask, so any bits left on this instance by earlier SetMaskValue
            // or SetChangeProperty calls are dropped.
            mask.Mask = input.GetS64();
            // Read before any field, in the same place WriteExternal puts it.
            IsValidateChange = input.GetBool();
            if (IsMASK_HPMax) HPMax = input.GetS32();
            if (IsMASK_PhysicsAttack) PhysicsAttack = input.GetS32();
            if (IsMASK_PhysicsDefense) PhysicsDefense = input.GetS32();
            if (IsMASK_MagicAttack) MagicAttack = input.GetS32();
            if (IsMASK_MagicDefence) MagicDefence = input.GetS32();
            if (IsMASK_CriticalStrike) CriticalStrike = input.GetS32();
            if (IsMASK_CriticalStrikeRate) CriticalStrikeRate = input.GetS32();
            if (IsMASK_CriticalStrikeDefense) CriticalStrikeDefense = input.GetS32();
            if (IsMASK_CriticalStrikeDefenseRate) CriticalStrikeDefenseRate = input.GetS32();
            if (IsMASK_RecoverHPStage) RecoverHPStage = input.GetS32();
            if (IsMASK_HitRate) HitRate = input.GetS32();
            if (IsMASK_DodgeRate) DodgeRate = input.GetS32();
            if (IsMASK_AttackSpeedRate) AttackSpeedRate = input.GetS32();
            if (IsMASK_ReducePhysicsDefense) ReducePhysicsDefense = input.GetS32();
            if (IsMASK_ReduceMagicDefense) ReduceMagicDefense = input.GetS32();
            if (IsMASK_RecoverMPStage) RecoverMPStage = input.GetS32();
            if (IsMASK_MPMax) MPMax = input.GetS32();
            if (IsMASK_MPMaxReduceRate) MPMaxReduceRate = input.GetS32();
            if (IsMASK_MPExtra) MPExtra = input.GetS32();
            if (IsMASK_KillRewardMP) KillRewardMP = input.GetS32();
            if (IsMASK_CricalStrikeDamageRate) CricalStrikeDamageRate = input.GetS32();
            if (IsMASK_CricalStrikeDamageAddRate) CricalStrikeDamageAddRate = input.GetS32();
            if (IsMASK_CricalStrikeDamageReduceRate) CricalStrikeDamageReduceRate = input.GetS32();
            if (IsMASK_CureAllAddRate) CureAllAddRate = input.GetS32();
            if (IsMASK_MoveSpeedRate) MoveSpeedRate = input.GetS32();
            if (IsMASK_AbsorbHP) AbsorbHP = input.GetS32();
            if (IsMASK_StealMP) StealMP = input.GetS32();
            // The string is read with GetUTF, matching PutUTF on the writing side.
            if (IsMASK_ImmuneState) ImmuneState = input.GetUTF();
            if (IsMASK_ReboundPhyAtt) ReboundPhyAtt = input.GetS32();
            if (IsMASK_AbsorbPhyAtt) AbsorbPhyAtt = input.GetS32();
            if (IsMASK_AbsorbMagAtt) AbsorbMagAtt = input.GetS32();
            if (IsMASK_AddAllSkillLv) AddAllSkillLv = input.GetS32();
            if (IsMASK_LaunchSkillInterval) LaunchSkillInterval = input.GetS32();
            if (IsMASK_LaunchSkillIntervalRate) LaunchSkillIntervalRate = input.GetS32();
            if (IsMASK_HurtPoro) hurtPoro = input.GetS32();
            if (IsMASK_DefPoro) defPoro = input.GetS32();
            if (IsMASK_MagicHurtPoro) magicHurtPoro = input.GetS32();
            if (IsMASK_MagicDefPoro) magicDefPoro = input.GetS32();
            if (IsMASK_CurePoro) curePoro = input.GetS32();
            if (IsMASK_HealPoro) healPoro = input.GetS32();
            if (IsMASK_CombatValue) combatValue = input.GetS32();
            if (IsMASK_RebirthTimeMS) rebirthTimeMS = input.GetS32();
            if (IsMASK_RebirthTimes) rebirthTimes = input.GetS32();
            if (IsMASK_ChangeBuffLifetime) ChangeBuffLifetime = input.GetS16();
            if (IsMASK_DeadAwardMP) DeadAwardMP = input.GetS16();
            // Read last; when bit 45 is clear, the field keeps its previous value, true on a new
            // instance.
            if (IsMASK_IsLaunchSkillAwardMP) IsLaunchSkillAwardMP = input.GetBool();
            
        }

        /// <summary>
        /// Passes the enum value's number on unchanged to the int overload.
        /// </summary>
        public void SetMaskValue(BaseProperty maskIndex, int changeValue)
        {
            SetMaskValue((int)maskIndex, changeValue);
        }
        /// <summary>
        /// Records one property change and keeps the bits from earlier calls. For example,
        /// SetMaskValue(HPMax, 500) then SetMaskValue(MPMax, 80) leaves HPMax 500, MPMax 80 and
        /// bits 0 and 16 set, so a following WriteExternal sends both values. Calling it twice with
        /// the same index overwrites the value and leaves the mask as it was.
        /// </summary>
        public void SetMaskValue(int maskIndex, int changeValue)
        {

            // Bits set by earlier calls stay set, so the mask only accumulates until
            // SetChangeProperty replaces it. The chain below sees only the bit just set, so the
            // value goes to maskIndex's property; the earlier bits are put back after it.
            long earlier = this.mask.Mask;
            // The chain uses else-if in enum order, so the lowest set bit wins. If the old bits
            // stayed in place, an earlier HPMax bit would make SetMaskValue(MPMax, 80) write 80
            // into HPMax instead.
            this.mask.Mask = 0;
            this.mask.Set(maskIndex, true);
            // Even after SetChangeProperty set the flag to true, one call here turns it back to
            // false.
            this.IsValidateChange = false;
            // The short properties keep only the low 16 bits (70000 becomes 4464), and the bool
            // property becomes true for any nonzero value.
            if (IsMASK_HPMax) HPMax = changeValue;
            else if (IsMASK_PhysicsAttack) PhysicsAttack = changeValue;
            else if (IsMASK_PhysicsDefense) PhysicsDefense = changeValue;
            else if (IsMASK_MagicAttack) MagicAttack = changeValue;
            else if (IsMASK_MagicDefence) MagicDefence = changeValue;
            else if (IsMASK_CriticalStrike) CriticalStrike = changeValue;
            else if (IsMASK_CriticalStrikeRate) CriticalStrikeRate = changeValue;
            else if (IsMASK_CriticalStrikeDefense) CriticalStrikeDefense = changeValue;
            else if (IsMASK_CriticalStrikeDefenseRate) CriticalStrikeDefenseRate = changeValue;
            else if (IsMASK_RecoverHPStage) RecoverHPStage = changeValue;
            else if (IsMASK_HitRate) HitRate = changeValue;
            else if (IsMASK_DodgeRate) DodgeRate = changeValue;
            else if (IsMASK_AttackSpeedRate) AttackSpeedRate = changeValue;
            else if (IsMASK_ReducePhysicsDefense) ReducePhysicsDefense = changeValue;
            else if (IsMASK_ReduceMagicDefense) ReduceMagicDefense = changeValue;
            else if (IsMASK_RecoverMPStage) RecoverMPStage = changeValue;
            else if (IsMASK_MPMax) MPMax = changeValue;
            else if (IsMASK_MPMaxReduceRate) MPMaxReduceRate = changeValue;
            else if (IsMASK_MPExtra) MPExtra = changeValue;
            else if (IsMASK_KillRewardMP) KillRewardMP = changeValue;
            else if (IsMASK_CricalStrikeDamageRate) CricalStrikeDamageRate = changeValue;
            else if (IsMASK_CricalStrikeDamageAddRate) CricalStrikeDamageAddRate = changeValue;
            else if (IsMASK_CricalStrikeDamageReduceRate) CricalStrikeDamageReduceRate = changeValue;
            else if (IsMASK_CureAllAddRate) CureAllAddRate = changeValue;
            else if (IsMASK_MoveSpeedRate) MoveSpeedRate = changeValue;
            else if (IsMASK_AbsorbHP) AbsorbHP = changeValue;
            else if (IsMASK_StealMP) StealMP = changeValue;
            else if (IsMASK_ReboundPhyAtt) ReboundPhyAtt = changeValue;
            else if (IsMASK_AbsorbPhyAtt) AbsorbPhyAtt = changeValue;
            else if (IsMASK_AbsorbMagAtt) AbsorbMagAtt = changeValue;
            else if (IsMASK_AddAllSkillLv) AddAllSkillLv = changeValue;
            else if (IsMASK_LaunchSkillInterval) LaunchSkillInterval = changeValue;
            else if (IsMASK_LaunchSkillIntervalRate) LaunchSkillIntervalRate = changeValue;
            else if (IsMASK_HurtPoro) hurtPoro = changeValue;
            else if (IsMASK_DefPoro) defPoro = changeValue;
            else if (IsMASK_MagicHurtPoro) magicHurtPoro = changeValue;
            else if (IsMASK_MagicDefPoro) magicDefPoro = changeValue;
            else if (IsMASK_CurePoro) curePoro = changeValue;
            else if (IsMASK_HealPoro) healPoro = changeValue;
            else if (IsMASK_CombatValue) combatValue = changeValue;
            else if (IsMASK_RebirthTimeMS) rebirthTimeMS = changeValue;
            else if (IsMASK_RebirthTimes) rebirthTimes = changeValue;
            else if (IsMASK_ChangeBuffLifetime) ChangeBuffLifetime = (short)changeValue;
            else if (IsMASK_DeadAwardMP) DeadAwardMP = (short)changeValue;
            else if (IsMASK_IsLaunchSkillAwardMP) IsLaunchSkillAwardMP = (changeValue != 0);
            // Merges the saved bits back in. The new bit is already set, so the result is the
            // earlier mask plus maskIndex.
            this.mask.Mask |= earlier;
        }

        /// <summary>
        /// Fills the event from a property snapshot. The given mask replaces the current one
        /// entirely, and only the selected fields are copied; the others keep their old values and
        /// are not written. When none of bits 0 to 45 is set, prop is never touched, so no field
        /// changes. If any of those bits is set, prop is dereferenced and must not be null.
        /// </summary>
        public void SetChangeProperty(long mask,XSangoUnitProperties prop)
        {
            // The parameter is also named mask, so this.mask is needed to reach the field.
            this.mask.Mask = mask;
            // Marks the event as built from a full property set, the opposite of SetMaskValue.
            IsValidateChange = true;

            // Uses independent ifs rather than else-if, so every selected property is copied in
            // one pass.
            if (IsMASK_HPMax) HPMax =prop.HPMax;
            if (IsMASK_PhysicsAttack) PhysicsAttack =prop.PhysicsAttack;
            if (IsMASK_PhysicsDefense) PhysicsDefense =prop.PhysicsDefense;
            if (IsMASK_MagicAttack) MagicAttack =prop.MagicAttack;
            if (IsMASK_MagicDefence) MagicDefence =prop.MagicDefence;
            if (IsMASK_CriticalStrike) CriticalStrike =prop.CriticalStrike;
            if (IsMASK_CriticalStrikeRate) CriticalStrikeRate =prop.CriticalStrikeRate;
            if (IsMASK_CriticalStrikeDefense) CriticalStrikeDefense =prop.CriticalStrikeDefense;
            if (IsMASK_CriticalStrikeDefenseRate) CriticalStrikeDefenseRate =prop.CriticalStrikeDefenseRate;
            if (IsMASK_RecoverHPStage) RecoverHPStage =prop.RecoverHPStage;
            if (IsMASK_HitRate) HitRate =prop.HitRate;
            if (IsMASK_DodgeRate) DodgeRate =prop.DodgeRate;
            if (IsMASK_AttackSpeedRate) AttackSpeedRate =prop.AttackSpeedRate;
            if (IsMASK_ReducePhysicsDefense) ReducePhysicsDefense =prop.ReducePhysicsDefense;
            if (IsMASK_ReduceMagicDefense) ReduceMagicDefense =prop.ReduceMagicDefense;
            if (IsMASK_RecoverMPStage) RecoverMPStage =prop.RecoverMPStage;
            if (IsMASK_MPMax) MPMax =prop.MPMax;
            if (IsMASK_MPMaxReduceRate) MPMaxReduceRate =prop.MPMaxReduceRate;
            if (IsMASK_MPExtra) MPExtra =prop.MPExtra;
            if (IsMASK_KillRewardMP) KillRewardMP =prop.KillRewardMP;
            if (IsMASK_CricalStrikeDamageRate) CricalStrikeDamageRate =prop.CricalStrikeDamageRate;
            if (IsMASK_CricalStrikeDamageAddRate) CricalStrikeDamageAddRate =prop.CricalStrikeDamageAddRate;
            if (IsMASK_CricalStrikeDamageReduceRate) CricalStrikeDamageReduceRate =prop.CricalStrikeDamageReduceRate;
            if (IsMASK_CureAllAddRate) CureAllAddRate =prop.CureAllAddRate;
            if (IsMASK_MoveSpeedRate) MoveSpeedRate =prop.MoveSpeedRate;
            if (IsMASK_AbsorbHP) AbsorbHP =prop.AbsorbHP;
            if (IsMASK_StealMP) StealMP =prop.StealMP;
            if (IsMASK_ImmuneState) ImmuneState = prop.ImmuneState;
            if (IsMASK_ReboundPhyAtt) ReboundPhyAtt =prop.ReboundPhyAtt;
            if (IsMASK_AbsorbPhyAtt) AbsorbPhyAtt =prop.AbsorbPhyAtt;
            if (IsMASK_AbsorbMagAtt) AbsorbMagAtt =prop.AbsorbMagAtt;
            if (IsMASK_AddAllSkillLv) AddAllSkillLv =prop.AddAllSkillLv;
            if (IsMASK_LaunchSkillInterval) LaunchSkillInterval =prop.LaunchSkillInterval;
            if (IsMASK_LaunchSkillIntervalRate) LaunchSkillIntervalRate =prop.LaunchSkillIntervalRate;
            if (IsMASK_HurtPoro) hurtPoro =prop.hurtPoro;
            if (IsMASK_DefPoro) defPoro =prop.defPoro;
            if (IsMASK_MagicHurtPoro) magicHurtPoro =prop.magicHurtPoro;
            if (IsMASK_MagicDefPoro) magicDefPoro =prop.magicDefPoro;
            if (IsMASK_CurePoro) curePoro =prop.curePoro;
            if (IsMASK_HealPoro) healPoro =prop.healPoro;
            if (IsMASK_CombatValue) combatValue =prop.combatValue;
            if (IsMASK_RebirthTimeMS) rebirthTimeMS = prop.rebirthTimeMS;
            if (IsMASK_RebirthTimes) rebirthTimes =prop.rebirthTimes;
            if (IsMASK_ChangeBuffLifetime) ChangeBuffLifetime =prop.ChangeBuffLifetime;
            if (IsMASK_DeadAwardMP) DeadAwardMP =prop.DeadAwardMP;
            // The bool is copied as it is, with no conversion, unlike SetMaskValue's nonzero test.
            if (IsMASK_IsLaunchSkillAwardMP) IsLaunchSkillAwardMP = prop.IsLaunchSkillAwardMP;
        }

    
    }
}
