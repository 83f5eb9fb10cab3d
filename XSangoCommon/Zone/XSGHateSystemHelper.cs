/*
 * Orders candidate units against an owner unit by implementing IComparer<XSangoUnit> through a
 * delegate that can be swapped. The constructor stores the owner and starts with closest-first
 * order. SetSortType picks one of the built-in orders, and SetCompareFunction installs any custom
 * delegate. Closest and weakest sort in ascending order. Farthest, magic attack, physical attack,
 * MP and combat value put the highest value first.
 */
using System.Collections.Generic;
using CommonAI.Zone.Instance;
using CommonAI.Zone;
using CommonAI.Zone.ZoneObject;
using CommonAI.RTS;
using System.Collections;

namespace XSangoCommon.Zone
{
    public class XSGHateSystemHelper : IComparer<XSangoUnit>
    {
        public enum CompareType
        {
            eClosest,
            eFarest,
            eWeakest,
            eMAGIC,
            eMP,
            eCombatValue,
            ePOWER,
        }

        public delegate int OnCompare(XSangoUnit x, XSangoUnit y);
        /// <summary>
        /// Compare calls this delegate directly, so it must be non-null whenever a sort runs.
        /// </summary>
        private OnCompare CompareFunction;
        
        /// <summary>
        /// The reference point for the distance orders, set once in the constructor. Its position
        /// is read again on every comparison.
        /// </summary>
        private XSangoUnit mOwner = null;
        public XSGHateSystemHelper(XSangoUnit unit)
        {
            mOwner = unit;
            SetSortType( CompareType.eClosest  );

        }
        
        public XSangoUnit GetOwner()
        {
            return mOwner;
        }

        /// <summary>
        /// A negative result puts x before y, so the unit that sorts first is the best match for
        /// the chosen order.
        /// </summary>
        public int Compare(XSangoUnit x, XSangoUnit y)
        {
            return CompareFunction(x, y);
        }

        public void SetSortType( CompareType type)
        {
            // There is no default branch, so an unlisted value keeps the previous comparison.
            switch( type)
            {
                case CompareType.eClosest :
                    CompareFunction = CompareClosestUnit;
                    break;
                case  CompareType.eFarest :
                    CompareFunction = CompareFarestUnit;
                    break;
                case CompareType.eWeakest :
                    CompareFunction = CompareWeakestUnit;
                    break;
                case CompareType.eMAGIC:
                     CompareFunction = CompareMagicUnit;
                    break;
                case CompareType.ePOWER:
                     CompareFunction = ComparePowerUnit;
                    break;
                case CompareType.eMP:
                     CompareFunction = CompareMPUnit;
                    break;
                case CompareType.eCombatValue:
                    CompareFunction = CompareCombatValue;
                    break;
            
            }
           
        }

        public void SetCompareFunction(OnCompare cFun)
        {
            CompareFunction = cFun;
        }


        private int CompareClosestUnit(XSangoUnit x, XSangoUnit y)
        {
            float x_dis = MathVector.getDistance(x.X, x.Y, mOwner.X,	mOwner.Y);
            float y_dis = MathVector.getDistance(y.X, y.Y,mOwner.X, mOwner.Y);
            // The sign is returned rather than the float difference cast to int, which would turn
            // 0.4 into 0. Distances 3 and 5 give -2, which returns -1, so x sorts first.
            float tmp = x_dis - y_dis;
            if (tmp < 0) return -1;
            else if (tmp > 0) return 1;
            else return 0;
        }

        private int CompareFarestUnit(XSangoUnit x, XSangoUnit y)
        {
            float x_dis = MathVector.getDistance(x.X, x.Y, mOwner.X, mOwner.Y);
            float y_dis = MathVector.getDistance(y.X, y.Y, mOwner.X, mOwner.Y);
            float tmp = x_dis - y_dis;
            // The signs are reversed, so farther units sort first.
            if (tmp < 0) return 1;
            else if (tmp > 0) return -1;

            return 0;
        }
        private int CompareWeakestUnit(XSangoUnit x, XSangoUnit y)
        {
            // The comparison uses the HP ratio, not absolute HP. For example, 30/100 = 0.3 against
            // 50/200 = 0.25 puts y first. A MaxHP of 0 gives infinity, or NaN when CurrentHP is
            // also 0. NaN fails both tests below and so yields 0.
            float x_hp = (float)x.CurrentHP / (float)x.MaxHP;
            float y_hp = (float)y.CurrentHP / (float)y.MaxHP;
            if (x_hp < y_hp)
            {
                return -1; 
            }
            else if(x_hp > y_hp)
            {
                return 1;
            }

            return 0;
        }

        private int CompareMagicUnit(XSangoUnit x, XSangoUnit y)
        {
            // The values come from the mirrored properties behind GetVirtual. Higher magic attack
            // sorts first.
            int x_magic = x.GetVirtual().mMirrorProp.MagicAttack;
            int y_magic = y.GetVirtual().mMirrorProp.MagicAttack;
            if (x_magic < y_magic)
            {
                return 1;
            }
            else if (x_magic > y_magic)
            {
                return -1;
            }

            return 0;
        }
        /// <summary>
        /// Higher physical attack sorts first, in the same way as the magic order.
        /// </summary>
        private int ComparePowerUnit(XSangoUnit x, XSangoUnit y)
        {
            int x_power= x.GetVirtual().mMirrorProp.PhysicsAttack ;
            int y_power = y.GetVirtual().mMirrorProp.PhysicsAttack;
            if (x_power < y_power)
            {
                return 1;
            }
            else if (x_power > y_power)
            {
                return -1;
            }
            return 0;
        }
        private int CompareMPUnit(XSangoUnit x, XSangoUnit y)
        {
            // current_mp is compared directly, so units with more MP sort first.
            int x_value = x.current_mp;
            int y_value = y.current_mp;
            if (x_value < y_value)
            {
                return 1;
            }
            else if (x_value > y_value)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Higher combat value sorts first, and equal values give 0, so their order is left to the
        /// sort.
        /// </summary>
        private int CompareCombatValue(XSangoUnit x, XSangoUnit y)
        {
            int x_value = x.GetVirtual().mMirrorProp.combatValue;
            int y_value = y.GetVirtual().mMirrorProp.combatValue;
            if (x_value < y_value)
            {
                return 1;
            }
            else if (x_value > y_value)
            {
                return -1;
            }
            return 0;
        }


    }


}
