// Stand-in for the closed engine's messages (CommonAI.Zone): events sent from a zone to its
// listener, actions sent into a zone, and the engine's own object events.
using System;
using CommonLang.IO;
using CommonLang.IO.Attribute;
using CommonAI.Zone.Instance;

namespace CommonAI.Zone
{
    /// <summary>
    /// Receives everything a zone sends, in the order it was queued.
    /// </summary>
    public interface InstanceZoneListener
    {
        void onEventHandler(Event e);
        void onResponseHandler(InstanceZoneObject obj, ActorRequest req, ActorResponse rsp);
    }

    /// <summary>
    /// A message; it writes and reads its own payload.
    /// </summary>
    public class Event : IExternalizable
    {
        public Event()
        {
        }

        public virtual void WriteExternal(IOutputStream output)
        {
        }

        public virtual void ReadExternal(IInputStream input)
        {
        }
    }

    /// <summary>
    /// An event of a whole zone.
    /// </summary>
    public class ZoneEvent : Event
    {
        public ZoneEvent()
        {
        }
    }

    /// <summary>
    /// An event of one zone object; ObjectID is filled in when it is queued.
    /// </summary>
    public class ObjectEvent : ZoneEvent
    {
        public int ObjectID;

        public ObjectEvent()
        {
        }

        public ObjectEvent(int objectID)
        {
            ObjectID = objectID;
        }

        public override void WriteExternal(IOutputStream output)
        {
            output.PutS32(ObjectID);
        }

        public override void ReadExternal(IInputStream input)
        {
            ObjectID = input.GetS32();
        }
    }

    /// <summary>
    /// A request an actor sends to its zone.
    /// </summary>
    public class ActorRequest : Event
    {
        public ActorRequest()
        {
        }
    }

    /// <summary>
    /// The zone's answer to an ActorRequest.
    /// </summary>
    public class ActorResponse : Event
    {
        public ActorResponse()
        {
        }
    }

    /// <summary>
    /// A unit joined the zone.
    /// </summary>
    [MessageType(0x00010001)]
    public class AddUnitEvent : ObjectEvent
    {
        public int TemplateID;
        public string Name;
        public byte Force;
        public int Level;
        public bool IsPlayer;
        public float X;
        public float Y;
        public float Direction;
        public int CurrentHP;
        public int MaxHP;

        public AddUnitEvent()
        {
        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutS32(TemplateID);
            output.PutUTF(Name);
            output.PutU8(Force);
            output.PutS32(Level);
            output.PutBool(IsPlayer);
            output.PutF32(X);
            output.PutF32(Y);
            output.PutF32(Direction);
            output.PutS32(CurrentHP);
            output.PutS32(MaxHP);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            TemplateID = input.GetS32();
            Name = input.GetUTF();
            Force = input.GetU8();
            Level = input.GetS32();
            IsPlayer = input.GetBool();
            X = input.GetF32();
            Y = input.GetF32();
            Direction = input.GetF32();
            CurrentHP = input.GetS32();
            MaxHP = input.GetS32();
        }
    }

    /// <summary>
    /// A spell joined the zone.
    /// </summary>
    [MessageType(0x00010002)]
    public class AddSpellEvent : ObjectEvent
    {
        public int TemplateID;
        public int LauncherID;
        public int TargetID;
        public float X;
        public float Y;
        public float Direction;

        public AddSpellEvent()
        {
        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutS32(TemplateID);
            output.PutS32(LauncherID);
            output.PutS32(TargetID);
            output.PutF32(X);
            output.PutF32(Y);
            output.PutF32(Direction);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            TemplateID = input.GetS32();
            LauncherID = input.GetS32();
            TargetID = input.GetS32();
            X = input.GetF32();
            Y = input.GetF32();
            Direction = input.GetF32();
        }
    }

    /// <summary>
    /// An item joined the zone.
    /// </summary>
    [MessageType(0x00010003)]
    public class AddItemEvent : ObjectEvent
    {
        public int TemplateID;
        public string Name;
        public byte Force;
        public float X;
        public float Y;

        public AddItemEvent()
        {
        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutS32(TemplateID);
            output.PutUTF(Name);
            output.PutU8(Force);
            output.PutF32(X);
            output.PutF32(Y);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            TemplateID = input.GetS32();
            Name = input.GetUTF();
            Force = input.GetU8();
            X = input.GetF32();
            Y = input.GetF32();
        }
    }

    /// <summary>
    /// An object left the zone.
    /// </summary>
    [MessageType(0x00010004)]
    public class RemoveObjectEvent : ObjectEvent
    {
        public RemoveObjectEvent()
        {
        }
    }

    /// <summary>
    /// A unit's hit points or mana changed during one update; the values are the new ones.
    /// </summary>
    [MessageType(0x00010005)]
    public class UnitFieldChangedEvent : ObjectEvent
    {
        public int CurrentHP;
        public int MaxHP;
        public int CurrentMP;
        public int MaxMP;

        public UnitFieldChangedEvent()
        {
        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutS32(CurrentHP);
            output.PutS32(MaxHP);
            output.PutS32(CurrentMP);
            output.PutS32(MaxMP);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            CurrentHP = input.GetS32();
            MaxHP = input.GetS32();
            CurrentMP = input.GetS32();
            MaxMP = input.GetS32();
        }
    }

    /// <summary>
    /// A unit died; AttackerID is 0 when nobody killed it.
    /// </summary>
    [MessageType(0x00010006)]
    public class UnitDeadEvent : ObjectEvent
    {
        public int AttackerID;

        public UnitDeadEvent()
        {
        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutS32(AttackerID);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            AttackerID = input.GetS32();
        }
    }

    /// <summary>
    /// A dead unit came back.
    /// </summary>
    [MessageType(0x00010007)]
    public class UnitRebirthEvent : ObjectEvent
    {
        public float X;
        public float Y;
        public int CurrentHP;

        public UnitRebirthEvent()
        {
        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutF32(X);
            output.PutF32(Y);
            output.PutS32(CurrentHP);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            X = input.GetF32();
            Y = input.GetF32();
            CurrentHP = input.GetS32();
        }
    }

    /// <summary>
    /// A command string for the client's script layer. The game packs its own commands in it.
    /// </summary>
    [MessageType(0x00010008)]
    public class ScriptCommandEvent : ZoneEvent
    {
        /// <summary>
        /// The command kinds the game sends as the first field of Message.
        /// </summary>
        public enum XSGScriptCommandEvent : int
        {
            XsgTipsEvent = 1,
            FloatingNumberEvent = 2,
            XSGMPChangeEvent = 3,
            XSGATKSpeedChange = 4,
        }

        public string Message;

        public ScriptCommandEvent()
        {
        }

        public ScriptCommandEvent(string message)
        {
            Message = message;
        }

        public override void WriteExternal(IOutputStream output)
        {
            output.PutUTF(Message);
        }

        public override void ReadExternal(IInputStream input)
        {
            Message = input.GetUTF();
        }
    }

    /// <summary>
    /// Something a client asks a zone to do.
    /// </summary>
    public class Action : IExternalizable
    {
        /// <summary>
        /// The unit that sent the action.
        /// </summary>
        public InstanceUnit sender;

        public Action()
        {
        }

        public virtual void WriteExternal(IOutputStream output)
        {
        }

        public virtual void ReadExternal(IInputStream input)
        {
        }
    }

    /// <summary>
    /// An action of one object; the zone hands it to IFormula.OnUnitHandleNetMessage for the
    /// sender.
    /// </summary>
    public class ObjectAction : Action
    {
        public ObjectAction()
        {
        }
    }

    [MessageType(0x00010101)]
    public class UnitLaunchSkillAction : ObjectAction
    {
        public int SkillID;

        public UnitLaunchSkillAction()
        {
        }

        public UnitLaunchSkillAction(int skillID)
        {
            SkillID = skillID;
        }

        public override void WriteExternal(IOutputStream output)
        {
            output.PutS32(SkillID);
        }

        public override void ReadExternal(IInputStream input)
        {
            SkillID = input.GetS32();
        }
    }
}
