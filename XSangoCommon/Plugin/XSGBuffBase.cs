/*
 * Buff effects share this base for their setup and lifecycle. The factory calls SetArg once on a
 * new buff with its template id, properties and state. After that the effect runs through
 * OnBuffBegin, OnBuffUpdate, OnBuffEnd and OnHit. Subclasses override only the hooks they need and
 * call the base so that mSender stays recorded. OnBuffEnd undoes what OnBuffBegin applied, so the
 * begin hook must run first.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public abstract class XSGBuffBase
    {
        private BuffState buff;
        /// <summary>
        /// The shield buffs pass this id to AddToBuffRemoveList to queue their own removal.
        /// </summary>
        public int mTemplateID = 0;
        public XSangoBuffProperties mProp = null;
        public XSangoVirtualUnit mSender = null;

        public bool IsActive = true;
        //no use , just for some log printed on server
        protected string buffBeginFormat = "{0}buffBegin {1}={2},{3}={4}";
        protected string buffEndFormat = "{0}buffEnd {1}={2},{3}={4}";
        public XSGBuffBase()
        {
        }

        /// <summary>
        /// 设置buff模板id和模板数据以及对应的buffState
        /// </summary>
        public virtual void SetArg(int templateID,XSangoBuffProperties prop,BuffState buff)
        {
            mTemplateID = templateID;
            mProp = prop;
            this.buff = buff;
        }

        public virtual void Dispose()
        {
            // Once mProp is null, any hook that reads it would throw, so Dispose has to be the
            // last call on a buff.
            mProp = null;
        }

        public virtual void OnBuffBegin(XSangoVirtualUnit unitVirtual,XSangoVirtualUnit sender)
        {
            mSender = sender;
        }

        public virtual void OnBuffUpdate(XSangoVirtualUnit unitVirtual)
        {

        }

        public virtual void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {

        }

        /// <returns>0表示不处理,需要处理伤害的情况下返回非0</returns>
        public virtual int OnHit(XSangoVirtualUnit hitter, XSangoVirtualUnit attacker, AttackSource source)
        {
            // The default of 0 leaves hits alone for buffs that do not act on them.
            return 0;
        }
    }
}
