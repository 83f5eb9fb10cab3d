/*
 * Holds the logic version string that XSGRecorder writes into each battle record header as its
 * Version.
 */
using System;
using CommonLang.Property;
using CommonAI.Zone;
using CommonAI.Zone.Resources;
using CommonAI.Zone.Attributes;

namespace XSangoCommon.Plugin
{
    public class XSangoConfig:ICommonConfig
    {
        [Desc("逻辑版本号(必须和游戏版本号一致,战报验证需要用)", "编辑器配置属性")]
        public String Version;
    }
 
}
