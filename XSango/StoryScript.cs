
/// <summary>
/// A running story: the table that Story.LoadStory gave for its id.
/// </summary>
class StoryScript
{
    public int storyId;
    public SLua.LuaTable storyTable;
    public System.Action finishCallback;

    public StoryScript(int storyId, SLua.LuaTable storyTable)
    {
        this.storyId = storyId;
        this.storyTable = storyTable;
    }

    public void StopStory()
    {
        SLua.LuaFunction stop = storyTable["stop"] as SLua.LuaFunction;
        if (null != stop)
        {
            stop.call();
        }
        if (null != finishCallback)
        {
            finishCallback();
        }
    }
}
