using System;
using System.Collections.Generic;
using System.IO;
using XSangoCommon.Lua;

/// <summary>
/// The client's Lua engine: one SLua state for the story scripts and the battle's scripts.
/// Creating it installs it as LuaFactory.Instance.
/// </summary>
class XSanguoLuaEngine : LuaFactory
{
    public static SLua.LuaState Lua;

    static string ScriptPath = Path.Combine(AppContext.BaseDirectory, "Scripts");

    // Scripts already run, by name; null where there is no such script.
    Dictionary<string, ILuaState> loaded = new Dictionary<string, ILuaState>();

    public override void Init()
    {
        Lua = new SLua.LuaState();
        loaded.Clear();
        Load("Story");
    }

    /// <summary>
    /// Runs the script filename.lua from the scripts folder the first time it is asked for.
    /// Every script shares the one state, so its functions are looked up among the globals.
    /// </summary>
    public override ILuaState Load(String filename)
    {
        ILuaState state;
        if (loaded.TryGetValue(filename, out state))
        {
            return state;
        }

        string path = Path.Combine(ScriptPath, filename + ".lua");
        if (File.Exists(path))
        {
            Lua.doFile(path);
            state = new ScriptState();
        }
        loaded[filename] = state;
        return state;
    }

    class ScriptState : ILuaState
    {
        public ILuaFunction GetFunction(string func_name)
        {
            SLua.LuaFunction func = Lua[func_name] as SLua.LuaFunction;
            if (null == func)
            {
                return null;
            }
            return new ScriptFunction(func);
        }
    }

    class ScriptFunction : ILuaFunction
    {
        SLua.LuaFunction func;

        public ScriptFunction(SLua.LuaFunction func)
        {
            this.func = func;
        }

        public object Call(params object[] args)
        {
            return func.call(args);
        }
    }
}
