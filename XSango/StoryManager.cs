
/// <summary>
/// Keeps at most one active story script behind a lazily created shared instance. Loading the same
/// id returns the running script, while any other id stops it and builds a new one from a Lua story
/// table. Set OnStoryStop before loading, because it is copied into each new script.
/// </summary>
class StoryManager
{
	public System.Action OnStoryStop;
    static StoryManager _instance;

    public StoryScript currentStory;

    public StoryManager()
    {
    }

    public static StoryManager Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new StoryManager();
            }
            return _instance;
        }
    }

    public void Dispose()
    {
        if (null != currentStory)
        {
            currentStory.StopStory();
            currentStory = null;
        }
    }

    public StoryScript LoadStory(int storyId)
    {
        if (null != currentStory)
        {
            if (currentStory.storyId == storyId)
            {
                return currentStory;
            }

            currentStory.StopStory();
            currentStory = null;
        }

        object luaRet = XSanguoLuaEngine.Lua.doString("return Story.LoadStory(" + storyId.ToString() + ")");
        // A non-table result returns null and leaves no current story, since any previous one was
        // already stopped.
        if (!(luaRet is SLua.LuaTable storyTable))
        {
            return null;
        }

        currentStory = new StoryScript(storyId, storyTable);
        currentStory.finishCallback = OnStoryStop;
        return currentStory;
    }
}
