/*
 * Object event whose 8-bit mask picks which of three payloads follow the base data. The Init bit
 * adds the skill level list, and the ActiveQueue bit adds the active and queue id lists. Any of
 * the Normal, Big, Recover or Next bits adds a single launched skill id. WriteExternal and
 * ReadExternal walk these in the same order, reading the mask first.
 */
using System.Collections.Generic;
using CommonLang.IO;
using CommonLang;
using CommonAI.Zone;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin {
    [MessageType(725004)]
    public class XSGValidateSkill : ObjectEvent,ValidateEvent
    {
        public int launchSkillID;

        /// <summary>
        /// Values 0 to 5 are bit numbers in mask, and bits 6 and 7 select nothing.
        /// </summary>
        public enum Skill
        { 
            Init = 0,
            ActiveQueue = 1,
            Normal = 2,
            Big = 3,
            Recover = 4,
            Next = 5,
            
        }

        /// <summary>
        /// Public, so callers set the bits directly before writing; no method here fills it.
        /// </summary>
        public BitSet8 mask = new BitSet8();
        public bool IsMASK_Init { get { return mask.Get((int)Skill.Init); } }
        public bool IsMASK_ActiveQueue { get { return mask.Get((int)Skill.ActiveQueue); } }
        public bool IsMASK_Normal { get { return mask.Get((int)Skill.Normal); } }
        public bool IsMASK_Big { get { return mask.Get((int)Skill.Big); } }
		public bool IsMASK_Recover { get { return mask.Get((int)Skill.Recover); } }
        public bool IsMASK_Next { get { return mask.Get((int)Skill.Next); } }

        /// <summary>
        /// The lists start empty, so an event that never receives their bit still holds empty lists
        /// rather than null.
        /// </summary>
        public List<SkillLevelData> skillInfo = new  List<SkillLevelData>();
        public List<int> skillActiveList = new List<int>();
        public List<int> skillQueueList = new  List<int>();

        public XSGValidateSkill() { }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutU8(mask.Mask);
            if (IsMASK_Init)
            {
                output.PutList(skillInfo,output.PutExt);
            }
            if (IsMASK_ActiveQueue)
            {  
                output.PutList(skillActiveList, output.PutS32);
                output.PutList(skillQueueList, output.PutS32);
            }
            // The four launch bits share one id, which is written once even when several are set.
            // With both Normal and Big set, for example, a single 32-bit id follows.
            if (this.IsMASK_Normal || this.IsMASK_Big || this.IsMASK_Recover || IsMASK_Next)
            {        
                output.PutS32(launchSkillID);
            }
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            mask.Mask = input.GetU8();
            if (IsMASK_Init)
            {
                // The lists are replaced by new ones; any list whose bit is clear keeps its prior
                // contents, and launchSkillID keeps its prior value the same way.
                skillInfo = input.GetList(input.GetExt<SkillLevelData>);
            }
            if (IsMASK_ActiveQueue)
            {  
                skillActiveList = input.GetList(input.GetS32);
                skillQueueList = input.GetList(input.GetS32);
            }
            if (this.IsMASK_Normal || this.IsMASK_Big || this.IsMASK_Recover || IsMASK_Next)
            {        
                launchSkillID = input.GetS32();
            }
        }
    }
}
