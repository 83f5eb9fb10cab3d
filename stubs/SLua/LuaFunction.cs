// Stands in for SLua, Unity's Lua binding: its LuaFunction, handing on to NLua.
namespace SLua
{
    public class LuaFunction
    {
        NLua.LuaFunction func;

        internal LuaFunction(NLua.LuaFunction func)
        {
            this.func = func;
        }

        // Gives the function's first result, or null when it returns nothing.
        public object call(params object[] args)
        {
            object[] ret = func.Call(args);
            return ret.Length > 0 ? LuaState.ToSLua(ret[0]) : null;
        }
    }
}
