/*
 * Writes a battle record as a header followed by time-stamped event logs, encoded with the
 * template manager's message codec. Output goes to a private MemoryStream until SetOut points it
 * at another stream. The header is written lazily, just before the first event recorded on the
 * current stream. Calling SetOut resets that flag, so each new stream gets its own header.
 * Subclasses override DoRecord to filter events and can pause themselves through SetPause.
 */
using System;
using System.IO;
using CommonAI.Zone;
using CommonLang.IO;
using CommonLang;
using CommonAI.Zone.Replay;
using XSangoCommon.Plugin;

namespace XSangoCommon.Client
{
    public class XSGRecorder
    {
        protected OutputStream mStream;
        protected TemplateManager mTemplates;
        private bool isRecordHeader = false;
        protected bool isPause = false;

        XSangoConfig XSGConfig;

        public XSGRecorder(TemplateManager templates, int sceneID, string name)
        {
            mTemplates = templates;
            // RecordHeader reads Version from this config, so the templates' ExtConfig needs to be
            // an XSangoConfig.
            XSGConfig = templates.ExtConfig as XSangoConfig;
            this.SceneID = sceneID;
            this.Name = name;
            this.Desc = "";
            // The record time is taken once, at construction, not when the first event is written.
            this.Time = DateTime.Now;
            this.ResVersion = templates.ResourceVersion;
            mStream = new OutputStream(new MemoryStream(), TemplateManager.MessageCodec);
        }

        public int SceneID { get; private set; }
        public String Name { get; set; }
        public String Desc { get; set; }
        public DateTime Time { get; set; }
        public String ResVersion { get; private set; }
        public void SetOut(Stream stream)
        {
            this.isRecordHeader = false;
            this.mStream.SetStream(stream);
        }

        public void SetPause(bool isPause)
        {
            this.isPause = isPause;
        }

        public void Record(Event evt, long passTimeMS)
        {
            // A paused recorder drops the event without writing the header, so a recorder paused
            // from the start leaves its stream empty.
            if (isPause) return;
            RecordHeader();
            DoRecord(evt, passTimeMS);
        }

        protected void RecordHeader()
        {
            if (!isRecordHeader)
            {
                isRecordHeader = true;
                BattleRecordData meta = new BattleRecordData();
                meta.Name = this.Name;
                meta.Desc = this.Desc;
                meta.Time = this.Time;
                meta.SceneID = this.SceneID;
                meta.ResVersion = this.ResVersion;
                meta.Version = XSGConfig.Version;
                BattleRecordData.EncodeHead(mStream, meta);
                
            }
        }
        protected virtual void DoRecord(Event evt, long passTimeMS)
        {
                BattleRecordData.EventLog log = new BattleRecordData.EventLog();
                log.PassTimeMS = passTimeMS;
                log.EventData= evt;
                BattleRecordData.EncodeLog(this.mTemplates, this.mStream, log);
        }
    }


}
