// Stands in for SLua, Unity's Lua binding: its LuaState, handing on to NLua.
namespace SLua
{
    public class LuaState
    {
        NLua.Lua lua = new NLua.Lua();

        public object this[string path]
        {
            get { return ToSLua(lua[path]); }
        }

        // Runs the chunk and gives its first result, or null when it returns nothing.
        public object doString(string str)
        {
            object[] ret = lua.DoString(str);
            return ret.Length > 0 ? ToSLua(ret[0]) : null;
        }

        public object doFile(string fn)
        {
            object[] ret = lua.DoFile(fn);
            return ret.Length > 0 ? ToSLua(ret[0]) : null;
        }

        // Gives NLua's values as SLua's: every Lua number as double (NLua gives Lua 5.4 integers
        // as long), tables and functions wrapped.
        internal static object ToSLua(object o)
        {
            if (o is long integer)
            {
                return (double)integer;
            }
            if (o is NLua.LuaTable table)
            {
                return new LuaTable(table);
            }
            if (o is NLua.LuaFunction function)
            {
                return new LuaFunction(function);
            }
            return o;
        }
    }
}
