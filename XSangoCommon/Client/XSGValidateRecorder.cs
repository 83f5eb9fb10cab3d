/*
 * Records the validation stream, the complement of XSGReplayRecorder. It keeps only ValidateEvent
 * instances plus four unit lifecycle event types, and pauses itself after the validate-result
 * event.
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
    public class XSGValidateRecorder : XSGRecorder
    {
        /// <summary>
        /// Types are matched by exact full name, so subclasses of these four events are not
        /// recorded unless they are ValidateEvents.
        /// </summary>
        List<String> maskMessages = new List<String>
        {
            typeof(AddUnitEvent).FullName,
            typeof(UnitFieldChangedEvent).FullName,
            typeof(UnitDeadEvent).FullName, 
            typeof(RemoveObjectEvent).FullName,
        };
        public XSGValidateRecorder(TemplateManager templates, int sceneID, string name)
            : base(templates, sceneID, name)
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


            // If the result event passes the filter, it is written first; the pause then drops
            // everything after it.
            if (evt is XSGValidateResultEvent)
            {
                SetPause(true);
            }
        }

        private bool IsMaskEvent(Event evt)
        {
            if (evt is ValidateEvent)
                return true;
            return maskMessages.Contains(evt.GetType().FullName);
        }
    }
}
