/*
 * Lookup of a named Lua function, which is then called with any arguments.
 */
namespace XSangoCommon.Lua {
    public interface ILuaState {
        ILuaFunction GetFunction(string func_name);
    }

    public interface ILuaFunction {
        object Call(params object[] args);
    }
}
