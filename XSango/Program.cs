using System;

/// <summary>
/// The program's start. It does the host's part: starts the Lua engine and runs what it is asked.
/// Usage: XSango story &lt;id&gt;
/// </summary>
class Program
{
    static int Main(string[] args)
    {
        new XSanguoLuaEngine().Init();

        if (args.Length == 2 && args[0] == "story")
        {
            RunStory(int.Parse(args[1]));
            return 0;
        }
        Console.WriteLine("usage: XSango story <id>");
        return 1;
    }

    // Loads the story through StoryManager and ends it again.
    static void RunStory(int storyId)
    {
        StoryManager.Instance.OnStoryStop = delegate ()
        {
            Console.WriteLine("story " + storyId + " stopped");
        };
        StoryScript story = StoryManager.Instance.LoadStory(storyId);
        if (null == story)
        {
            Console.WriteLine("no story " + storyId + " found");
            return;
        }
        Console.WriteLine("story " + story.storyId + " loaded: " + story.storyTable["name"]);
        StoryManager.Instance.Dispose();
    }
}
