/*
 * Int32 version of the same XOR scheme. It keeps a plain copy and an XORed copy, and Decryption
 * reports through CheatDeal when they disagree. For example, 10 with key 6 stores 12, and 12 ^ 6
 * gives 10.
 */
using System;

namespace XSangoCommon
{
    public class Int32Encryption : Encryption
    {
        int oriValue;
        int encValue;
        int encKey;

        public Int32Encryption(int initValue = 0)
        {
            Encryption(initValue);
        }

        public void Encryption(int newValue)
        {
            lock (this)
            {
                this.oriValue = newValue;
                // Random.Next excludes its upper bound, so the key falls between 0 and
                // Int32.MaxValue minus 1.
                encKey = random.Next(Int32.MaxValue);
                encValue = newValue ^ encKey;
            }
        }

        public int Decryption()
        {
            lock (this)
            {
                int ret = encValue ^ encKey;
                if (oriValue != ret)
                {
                    string log = string.Format("作弊修改数值 原始值={0},修改为{1}", ret, oriValue);
                    if (XSangoCommon.Encryption.CheatDeal != null)
                    {
                        XSangoCommon.Encryption.CheatDeal(log);
                    }
                }
                return ret;
            }
        }
    }
}
