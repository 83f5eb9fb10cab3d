using CommonAI.Zone.Instance;
using CommonAI.Zone;
using CommonAI.Zone.ZoneObject;
using XSangoCommon.Plugin;

namespace XSangoCommon.Zone
{
    public class XSGElementItem : InstanceItem
    {
        /// <summary>
        /// ÔªËØÀàÐÍ
        /// </summary>
        public ElementType elementType;

        /// <summary>
        /// ÊÇ·ñÑ¡ÖÐ
        /// </summary>
        public bool isSelected;

        protected XSangoScene xSanguoScene = null;
        public XSangoScene XSGScene
        {
            get
            {
                if (xSanguoScene == null)
                {
                    // Resolved lazily on first access; the cast requires the template factory to
                    // be an XSangoZoneFactory.
                    xSanguoScene = (TemplateManager.Factory as XSangoZoneFactory).XSangoScene;
                }

                return xSanguoScene;
            }
        }

        /// <summary>
        /// update property
        /// </summary>
        protected override void onUpdate()
        {
            
        }

        /// <summary>
        /// called when instance add to parent
        /// </summary>
        protected override void onAdded()
        {

        }

        /// <summary>
        /// called when instance removed from parent
        /// </summary>
        protected override void onRemoved()
        {
        }

        /// <summary>
        /// Only items owned by force 0 are shown to clients.
        /// </summary>
        public override bool ClientVisible
        {
            get
            {
                return base.Force == 0;
            }
        }

        public XSGElementItem(InstanceZone zone, ItemTemplate item, string name, byte force, InstanceUnit creater)
            : base(zone, item, name, force, creater)
        {
            // The template's properties must be XSangoItemProperties, or the cast gives null and
            // this line throws.
            this.elementType = (item.Properties as XSangoItemProperties).elementType;
        }

        /// <summary>
        /// Ñ¡ÔñÔª ËØ£¬Í¨ÖªÔª ËØÏà¹Ü¿Í»§¶Ë
        /// </summary>
        public void Select()
        {
            this.isSelected = true;
            // The selected flag is always set, but the event is queued only for items clients can
            // see.
            if (this.ClientVisible)
            {
                XSGElementItemEvent e = new XSGElementItemEvent();
                e.actionType = XSGElementItemEvent.ActionType.Select;
                this.Parent.queueObjectEvent(this, e);
            }
        }

        #region compare
        /// <summary>
        /// °´ÀàÐÍÅÅÐò
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int SortByType(XSGElementItem x, XSGElementItem y)
        {
            // Ordered by the underlying element value, so Ice comes before Fire before Thunder.
            return (byte)x.elementType - (byte)y.elementType;
        }

        /// <summary>
        /// °´ID ÅÅÐò
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int SortByID(XSGElementItem x, XSGElementItem y)
        {
            // Subtraction can overflow if IDs lie far apart in sign.
            return x.ID - y.ID;
        }
        #endregion
    }

    public enum StageState
    {
        DEFAULT,
        FORMATE,
        WAIT,
        BATTLE,
        GUARD,
        GOTO_NEXT,
        GAME_OVER,
    }
    public enum XUnitState
    {
        GUARD,//ÊØ¸Ç×´Ì¬
        BACK,//»ØÔ­±¾µØ·½×´Ì¬
        WAIT,//µÈ´ýµÈ×´Ì¬
        GO_INTO_NEXT,//×ßÏòÏÂÒ»´Î×¶¼ÊÊÒ
        FORMATE,//Åä²¼½×¶Î×´Ì¬
        GOTO_NEXT,//ÏÂÒ»´ÎÍæ¼Ò×¼±¸×´Ì¬

    }
}

namespace XSangoCommon.Plugin
{
    public enum ElementType
    {
        Ice ,
        Fire,
        Thunder,
    }

    /// <summary>
    /// Stored as a byte; None is zero, so a default value means no combination.
    /// </summary>
    public enum ElementJoinType:byte
    {
        None,
        IceIceIce,
        IceFireFire,
        IceThunderThunder,
        IceFireThunder,
        FireFireFire,
        IceIceFire,
        FireThunderThunder,
        ThunderThunderThunder,
        IceIceThunder,
        FireFireThunder
    }

    /// <summary>
    /// ·É×ÖÀàÐÍ
    /// </summary>
    public enum XSGFlyWordType
    {
        NORMAL,//Õý³£ÎÄ×Ö
        UP,//µ¯ÆðÀ´ÎÄ×Ö£¨¼ÓÑª£©
        DOWN,//ÏòÏÂÉäÏßÎÄ×Ö£¨¿ÛÑª£©
    }
}
