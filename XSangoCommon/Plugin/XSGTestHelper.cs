/*
 * Lazily created shared instance holding one switch, UseLuaFunction, which is true until set; the
 * constructor registers itself in mInstance, so all callers of GetInstance share the value.
 */
namespace XSangoCommon.Plugin
{
    public class XSGTestHelper
    {
        private bool mUseLuaFunction = true;
        private XSGTestHelper()
        {
            mInstance = this;
        }

        static XSGTestHelper mInstance = null;
        public static XSGTestHelper GetInstance()
        {
            if (mInstance == null)
            {
                new XSGTestHelper();
               
            }
            return mInstance;
        }

        public bool UseLuaFunction
        {
            get { return mUseLuaFunction; }
            set { mUseLuaFunction = value; }
        }
    }
}
