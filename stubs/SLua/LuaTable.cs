// Stands in for SLua, Unity's Lua binding: its LuaTable, handing on to NLua.
namespace SLua
{
    public class LuaTable
    {
        NLua.LuaTable table;

        internal LuaTable(NLua.LuaTable table)
        {
            this.table = table;
        }

        public object this[string key]
        {
            get { return LuaState.ToSLua(table[key]); }
        }
    }
}
