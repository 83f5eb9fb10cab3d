/*
 * Zone items that carry an element type and a selected flag, plus the enums for stage, unit,
 * element and fly-word states. The element type is read from the template's XSangoItemProperties
 * when the item is built. Select sets the flag and, for items that clients can see, queues a
 * select event on the parent zone. The two static comparers match Comparison<XSGElementItem>, so a
 * list of items can be sorted by element type or by ID. The scene is found lazily through the
 * template factory and then kept.
 */
using CommonAI.Zone.Instance;
using CommonAI.Zone;
using CommonAI.Zone.ZoneObject;
using XSangoCommon.Plugin;

namespace XSangoCommon.Zone
{
    public class XSGElementItem : InstanceItem
    {
        /// <summary>
        /// 元素类型
        /// </summary>
        public ElementType elementType;

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool isSelected;

        protected XSangoScene xSanguoScene = null;
        public XSangoScene XSGScene
        {
            get
            {
                // On first read the factory is cast with "as", so it must be an XSangoZoneFactory
                // or this access throws. The result is cached for later reads.
                if (xSanguoScene == null)
                {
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

        public override bool ClientVisible
        {
            get
            {
                // Only items of force 0 count as client visible, and Select sends no event for any
                // other force.
                return base.Force == 0;
            }
        }

        public XSGElementItem(InstanceZone zone, ItemTemplate item, string name, byte force, InstanceUnit creater)
            : base(zone, item, name, force, creater)
        {
            // The template's properties must be XSangoItemProperties, or building the item throws.
            this.elementType = (item.Properties as XSangoItemProperties).elementType;
        }

        /// <summary>
        /// 选择元 素，通知元 素相管客户端
        /// </summary>
        public void Select()
        {
            // The flag is set even when no event is sent to clients.
            this.isSelected = true;
            if (this.ClientVisible)
            {
                XSGElementItemEvent e = new XSGElementItemEvent();
                e.actionType = XSGElementItemEvent.ActionType.Select;
                this.Parent.queueObjectEvent(this, e);
            }
        }

        #region compare
        /// <summary>
        /// 按类型排序
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int SortByType(XSGElementItem x, XSGElementItem y)
        {
            // The enum values are 0 to 2, so the result lies between -2 and 2. For example, Ice
            // (0) against Thunder (2) gives -2, so Ice sorts first.
            return (byte)x.elementType - (byte)y.elementType;
        }

        /// <summary>
        /// 按ID 排序
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int SortByID(XSGElementItem x, XSGElementItem y)
        {
            // A plain ID difference sorts the items by ascending ID.
            return x.ID - y.ID;
        }
        #endregion
    }

    /// <summary>
    /// Phases a stage moves through, from formation through battle to game over.
    /// </summary>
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
        GUARD,//守盖状态
        BACK,//回原本地方状态
        WAIT,//等待等状态
        GO_INTO_NEXT,//走向下一次锥际室
        FORMATE,//配布阶段状态
        GOTO_NEXT,//下一次玩家准备状态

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
    /// Byte-sized; each name other than None lists a mix of three elements.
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
    /// 飞字类型
    /// </summary>
    public enum XSGFlyWordType
    {
        NORMAL,//正常文字
        UP,//弹起来文字（加血）
        DOWN,//向下射线文字（扣血）
    }
}
