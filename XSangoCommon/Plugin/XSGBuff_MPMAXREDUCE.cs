/*
 * Adds the buff's EffectValue to the unit's mirrored MPMaxReduceRate when the buff begins and
 * subtracts it when it ends. After each change, MPMax is recomputed from the total rate and pushed
 * to the unit with SetMaxMP. Unlike the other property buffs, no property validation event is sent
 * here.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_MPMAXREDUCE : XSGBuffBase
    {
        public XSGBuff_MPMAXREDUCE()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            
            unitVirtual.mMirrorProp.MPMaxReduceRate = unitVirtual.mMirrorProp.MPMaxReduceRate + mProp.EffectValue;
            // MPMax is derived from the whole accumulated rate, not adjusted by a delta. A rate of
            // 0 gives 1000, and 2000 gives 8000 / 10 = 800. Integer division drops remainders, so
            // 2005 gives 7995 / 10 = 799.
            unitVirtual.mMirrorProp.MPMax = (10000 - unitVirtual.mMirrorProp.MPMaxReduceRate) / 10;
            unitVirtual.mUnit.SetMaxMP(unitVirtual.mMirrorProp.MPMax,false);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(buffBeginFormat,new object[]{unitVirtual.mUnit.DesName,"怒耗上限减少",mProp.EffectValue,"怒耗上限",unitVirtual.mMirrorProp.MPMaxReduceRate});
                XSGLogger.GetInstance().Log("当前怒气上限 ="+unitVirtual.mMirrorProp.MPMax);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            
            unitVirtual.mMirrorProp.MPMaxReduceRate = unitVirtual.mMirrorProp.MPMaxReduceRate - mProp.EffectValue;
            // The same formula as in OnBuffBegin runs again, so after the last matching end with a
            // total rate of 0, MPMax returns to 1000.
            unitVirtual.mMirrorProp.MPMax = (10000 - unitVirtual.mMirrorProp.MPMaxReduceRate) / 10;
            unitVirtual.mUnit.SetMaxMP(unitVirtual.mMirrorProp.MPMax,false);
            if (XSGLogger.LogEnable)
            {
                // The logged change is negated to show the reduction being removed.
                XSGLogger.GetInstance().Log(buffEndFormat, new object[] { unitVirtual.mUnit.DesName, "怒耗上限减少", -mProp.EffectValue, "怒耗上限", unitVirtual.mMirrorProp.MPMaxReduceRate });
                XSGLogger.GetInstance().Log("当前怒气上限 =" + unitVirtual.mMirrorProp.MPMax);
            }
            
            base.OnBuffEnd(unitVirtual);
        }
    }
}
