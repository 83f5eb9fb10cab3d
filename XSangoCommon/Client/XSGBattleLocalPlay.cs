/*
 * Runs a battle entirely in-process. The constructor builds an EditorScene with this object as its
 * zone listener, then queues a ClientEnterScene event so the scene starts with the local client
 * entering it. SendAction pushes client actions straight into the scene. Whatever the scene emits
 * comes back through onEventHandler and onResponseHandler. Each callback first passes the message,
 * stamped with the scene's elapsed milliseconds, to the optional replay and validate recorders,
 * and only then calls Layer.ProcessMessage.
 */
using System;
using CommonAI.Zone.ZoneEditor;
using CommonLang.IO;
using CommonAI.Zone.Replay;
using CommonLang.Protocol;
using CommonAIClient.Client;


namespace XSangoCommon.Client
{
    public class XSGBattleLocalPlay : AbstractBattle, CommonAI.Zone.InstanceZoneListener
    {
        private EditorScene mZone;
        private CommonAI.Zone.Instance.InstanceUnit mSender;
        private XSGReplayRecorder mReplayRecorder;
        private XSGValidateRecorder mValidateRecorder;

        public XSGBattleLocalPlay(EditorTemplates data_root, SceneData scene,int splitDIV,
            CommonAI.Zone.Instance.Script.ISceneScriptFactory scriptEngine = null)
            : base(data_root)
        {
            this.Layer.ActorSyncMode = default(CommonAI.ZoneClient.SyncMode);

            // The last argument is splitDIV times the terrain grid cell width; for example,
            // splitDIV 4 with a cell width of 32 passes 128.
            this.mZone = CommonAI.Zone.TemplateManager.Factory.CreateEditorScene(data_root.Templates, this, scene, scriptEngine, splitDIV * scene.Terrain.GridCellW);
            this.mZone.IsSyncZ = true;
            this.mZone.queueEvent(new CommonAI.ZoneClient.ClientEnterScene(scene.ID, data_root.Templates.ResourceVersion));
          
        }

        public EditorScene Zone
        {
            get { return this.mZone; }
        }
        public override void SendAction(CommonAI.Zone.Action action)
        {
            // The sender unit is looked up once, by the layer actor's ObjectID, and then cached.
            // Actions sent before the actor exists go out with a null sender.
            if (this.mSender == null && this.Layer.Actor != null)
            {
                this.mSender = this.Zone.getUnit(this.Layer.Actor.ObjectID);
            }
            action.sender = this.mSender;
            this.Zone.pushAction(action);
            this.mSendPack++;
        }

        private int mRecvPack = 0;
        private int mSendPack = 0;
        /// <summary>
        /// Once StopRecorder clears this flag, nothing in this class sets it back, so recorders
        /// attached later by SetRecorder receive nothing either.
        /// </summary>
        private bool IsCanRecorder = true;
        public void onEventHandler(CommonAI.Zone.Event e)
        {
            this.mRecvPack++;
            if (IsCanRecorder)
            {
                if (mReplayRecorder != null)
                {
                    mReplayRecorder.Record(e, this.Zone.PassTimeMS);
                }
                if (mValidateRecorder != null)
                {
                    mValidateRecorder.Record(e, this.Zone.PassTimeMS);
                }
            }
            this.Layer.ProcessMessage(e);
         
        }
        public void onResponseHandler(CommonAI.Zone.Instance.InstanceZoneObject obj, CommonAI.Zone.ActorRequest req, CommonAI.Zone.ActorResponse rsp)
        {
            this.mRecvPack++;
            if (IsCanRecorder)
            {
                if (mReplayRecorder != null)
                {
                    mReplayRecorder.Record(rsp, this.Zone.PassTimeMS);
                }
                if (mValidateRecorder != null)
                {
                    mValidateRecorder.Record(rsp, this.Zone.PassTimeMS);
                }
            }
            this.Layer.ProcessMessage(rsp);
           
        }

        public void SetRecorder(XSGReplayRecorder replayRecorder = null, XSGValidateRecorder validateRecorder= null)
        {
            this.mReplayRecorder = replayRecorder;
            this.mValidateRecorder = validateRecorder;
        }

        public void StopRecorder()
        {
            this.IsCanRecorder = false;
        }
    }
}
