using CommonAI.Zone;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Script;
using CommonAI.Zone.ZoneEditor;
using XSangoCommon.Plugin;

namespace XSangoCommon.Zone
{
    /// <summary>
    /// The engine's zone factory for this game, installed as TemplateManager.Factory. It builds
    /// the XSango scene and every object in it, and keeps the last scene it built, which the
    /// units and items reach through XSangoScene.
    /// </summary>
    public class XSangoZoneFactory : InstanceZoneFactory
    {
        public XSangoZoneFactory()
        {
        }

        /// <summary>
        /// The scene made by the last CreateEditorScene.
        /// </summary>
        public XSangoScene XSangoScene { get; private set; }

        public override EditorScene CreateEditorScene(TemplateManager templates, InstanceZoneListener listener, SceneData data, ISceneScriptFactory scriptFactory, int spaceDiv)
        {
            XSangoScene = new XSangoScene(listener, data, templates);
            return XSangoScene;
        }

        /// <summary>
        /// A player template (UnitInfo.UnitType.TYPE_PLAYER, the master unit) makes an
        /// XSangoPlayerUnit, any other an XSangoUnit. The unit's properties are set up on it
        /// before it joins the zone, so its battle logic exists from its first update, and its
        /// hit points and mana are taken from them (an HPMax of 0 means the HP value).
        /// </summary>
        public override InstanceUnit CreateUnit(InstanceZone zone, UnitInfo info, string name, byte force, int level)
        {
            XSangoUnit unit;
            if (info.UType == UnitInfo.UnitType.TYPE_PLAYER)
            {
                unit = new XSangoPlayerUnit(zone, info, name, force, level);
            }
            else
            {
                unit = new XSangoUnit(zone, info, name, force, level);
            }
            XSangoUnitProperties prop = info.Properties as XSangoUnitProperties;
            if (prop != null)
            {
                if (prop.HPMax == 0)
                {
                    prop.HPMax = prop.HP;
                }
                prop.OnInit(unit);
                unit.SetMaxHP(prop.HPMax, false);
                unit.CurrentHP = prop.HP;
                unit.SetMaxMP(prop.MPMax, false);
                unit.mp = prop.MP;
            }
            return unit;
        }

        public override InstanceSpell CreateSpell(InstanceZone zone, SpellTemplate data, LaunchSpell launch, InstanceUnit launcher, InstanceZoneObject sender, int chainLevel)
        {
            return new XSangoSpell(zone, data, launch, launcher, sender, chainLevel);
        }

        public override InstanceItem CreateItem(InstanceZone zone, ItemTemplate item, string name, byte force, InstanceUnit creater)
        {
            return new XSGElementItem(zone, item, name, force, creater);
        }

        public override HateSystem CreateHateSystem(InstanceUnit owner)
        {
            return new XSangoHateSystem(owner);
        }
    }
}
