// Stand-in for the closed engine's battle record (CommonAI.Zone.Replay): the record header and
// the timed event log, written through CommonLang.IO.
using System;
using CommonLang.IO;
using CommonLang.Protocol;

namespace CommonAI.Zone.Replay
{
    /// <summary>
    /// A recorded battle. The head is Version, ResVersion, SceneID, Name, Desc and Time (binary
    /// DateTime); each log is PassTimeMS, the event's [MessageType] id and its payload.
    /// </summary>
    public class BattleRecordData
    {
        public class EventLog
        {
            public EventLog()
            {
            }

            public long PassTimeMS { get; set; }
            public Event EventData { get; set; }
        }

        public BattleRecordData()
        {
        }

        public string Version { get; set; } = "";
        public string ResVersion { get; set; } = "";
        public int SceneID { get; set; }
        public string Name { get; set; } = "";
        public string Desc { get; set; } = "";
        public DateTime Time { get; set; }

        public static void EncodeHead(OutputStream output, BattleRecordData data)
        {
            output.PutUTF(data.Version);
            output.PutUTF(data.ResVersion);
            output.PutS32(data.SceneID);
            output.PutUTF(data.Name);
            output.PutUTF(data.Desc);
            output.PutS64(data.Time.ToBinary());
        }

        public static void EncodeLog(TemplateManager templates, OutputStream output, EventLog log)
        {
            MessageCodec codec = output.Codec != null ? output.Codec : TemplateManager.MessageCodec;
            output.PutS64(log.PassTimeMS);
            output.PutS32(codec.GetTypeID(log.EventData.GetType()));
            log.EventData.WriteExternal(output);
        }
    }
}
