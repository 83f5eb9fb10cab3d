/*
 * Keeps a short both as a plain copy and XORed with a random key from 0 to 32766. Decryption
 * rebuilds the value from the XOR pair, reports any mismatch with the plain copy through
 * CheatDeal, and returns the rebuilt value. For example, 5 with key 3 stores 6, and 6 ^ 3 gives 5.
 */
using System;

namespace XSangoCommon
{
    public class Int16Encryption: Encryption
    {
        short oriValue;
        short encValue;
        short encKey;

        public Int16Encryption(short initValue = 0)
        {
            Encryption(initValue);
        }

        public void Encryption(short newValue)
        {
            lock (this)
            {
                this.oriValue = newValue;
                encKey = (short)random.Next(Int16.MaxValue);
                encValue = (short)(newValue ^ encKey);
            }
        }

        public short Decryption()
        {
            lock (this)
            {
                short ret = (short)(encValue ^ encKey);
                if (oriValue != ret)
                {
                    string log = string.Format("作弊修改数值 原始值={0},修改为{1}", ret, oriValue);
                    // The name is fully qualified because, inside this class, the simple name
                    // Encryption means the method, not the base type.
                    if(XSangoCommon.Encryption.CheatDeal != null)
                    {
                        XSangoCommon.Encryption.CheatDeal(log);
                    }
                }
                return ret;
            }
        }
    }
}
