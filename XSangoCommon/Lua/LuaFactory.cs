/*
 * Each constructed subclass replaces the static Instance. Instance therefore returns the most
 * recently created factory, or null before any has been created.
 */
using System;

namespace XSangoCommon.Lua
{
    public abstract class LuaFactory
    {
        abstract public void Init();
        abstract public ILuaState Load(String filename);

        public LuaFactory()
        {
            mInstance = this;
        }

        private static LuaFactory mInstance;
        public static LuaFactory Instance
        {
            get { return mInstance; }
        }
    }
}
