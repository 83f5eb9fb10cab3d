/*
 * Records the replay stream. It writes every event except validation-only ones and any type whose
 * full name is listed in IgnoreMessages. It stops itself after the report-over event.
 */
using System;
using System.Collections.Generic;
using CommonAI.Zone;
using CommonLang.IO;
using CommonLang;
using CommonAI.Zone.Replay;
using XSangoCommon.Plugin;

namespace XSangoCommon.Client
{
    public class XSGReplayRecorder : XSGRecorder
    {
        List<String> IgnoreMessages = new List<String>();

        public XSGReplayRecorder(TemplateManager templates,int sceneID, string name)
            : base(templates,sceneID, name)
        {

        }

        protected override void DoRecord(Event evt, long passTimeMS)
        {
            if (IsMaskEvent(evt))
            {
                BattleRecordData.EventLog log = new BattleRecordData.EventLog();
                log.PassTimeMS = passTimeMS;
                log.EventData = evt;
                BattleRecordData.EncodeLog(this.mTemplates, this.mStream, log);
            }


            // If the over event passes the filter, it is written first; the pause then drops
            // everything after it.
            if (evt is XSGReportOverEvent)
            {
                SetPause(true);
            }
        }

        private bool IsMaskEvent(Event evt)
        {
            // A ReplayEvent is still recorded even when it is also a ValidateEvent; only pure
            // validation events are skipped.
            if (evt is ValidateEvent && !(evt is ReplayEvent))
                return false;

            String typeName = evt.GetType().FullName;
            if (IgnoreMessages.Contains(typeName))
                return false;

            return true;
        }
    }
}
