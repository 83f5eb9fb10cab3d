/*
 * Base for the Int16 and Int32 wrappers: it holds one shared Random for keys and the tamper
 * callback.
 */
using System;
using System.Security.Cryptography;

namespace XSangoCommon
{
    public class Encryption
    {
        protected static Random random = new Random();
        public static Action<string> CheatDeal;
    }
}
