/*
 * Reads the command line and runs one of two jobs. "story <id>" starts the Lua engine, loads that
 * story and disposes the story manager. "battle", alone or with two file names, sets up templates
 * and plug-ins through LocalBattle.Setup and runs one local battle into the replay and validate
 * files. It then prints every placed unit, the master, the winner and both record sizes. Any other
 * argument shape prints the usage line and exits with 1.
 */
using System;
using System.IO;
using XSangoCommon.Zone;

/// <summary>
/// The program's start. It does the host's part: starts the Lua engine and runs what it is asked.
/// Usage: XSango story &lt;id&gt; | XSango battle [replayFile validateFile]
/// </summary>
class Program
{
    static int Main(string[] args)
    {
        // A story needs exactly two arguments; int.Parse throws FormatException on an id that is
        // not a whole number.
        if (args.Length == 2 && args[0] == "story")
        {
            // Init makes a fresh Lua state and runs Scripts/Story.lua before the story is loaded.
            new XSanguoLuaEngine().Init();
            RunStory(int.Parse(args[1]));
            return 0;
        }
        // "battle" with exactly one extra argument matches neither branch, so it falls through to
        // the usage line.
        if ((args.Length == 1 || args.Length == 3) && args[0] == "battle")
        {
            // With no file names, both records go next to the executable as battle.replay and
            // battle.validate.
            string replayFile = args.Length == 3 ? args[1] : Path.Combine(AppContext.BaseDirectory, "battle.replay");
            string validateFile = args.Length == 3 ? args[2] : Path.Combine(AppContext.BaseDirectory, "battle.validate");
            RunBattle(replayFile, validateFile);
            return 0;
        }
        Console.WriteLine("usage: XSango story <id> | XSango battle [replayFile validateFile]");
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

    // Runs a local battle from formation to game over, writing its two records.
    static void RunBattle(string replayFile, string validateFile)
    {
        LocalBattle battle;
        int winner;
        // File.Create overwrites existing files. Both streams are closed when the block ends,
        // before their lengths are read.
        using (FileStream replay = File.Create(replayFile), validate = File.Create(validateFile))
        {
            battle = new LocalBattle(LocalBattle.Setup(), replay, validate);
            winner = battle.Run(Console.Out);
        }
        foreach (XSangoUnit unit in battle.Units)
        {
            Console.WriteLine("  " + unit.Info.Name + " force " + unit.Force + " HP " + unit.CurrentHP + "/" + unit.MaxHP + " MP " + unit.CurrentMP);
        }
        Console.WriteLine("  master " + battle.Master.Info.Name + " force " + battle.Master.Force + " HP " + battle.Master.CurrentHP + "/" + battle.Master.MaxHP + " MP " + battle.Master.CurrentMP);
        // -1 means the fight's tick limit ran out with both forces still standing.
        Console.WriteLine(winner < 0 ? "no winner" : "winner: force " + winner);
        Console.WriteLine("replay record: " + replayFile + " (" + new FileInfo(replayFile).Length + " bytes)");
        Console.WriteLine("validate record: " + validateFile + " (" + new FileInfo(validateFile).Length + " bytes)");
    }
}
