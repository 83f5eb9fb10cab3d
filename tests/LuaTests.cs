/*
 * Runs StoryManager and LuaFactory against the real scripts, with a fresh XSanguoLuaEngine
 * initialised before each test. LoadStory keeps, switches or clears the running story, and each
 * story it stops fires OnStoryStop and sets its table's running flag to false. LuaFactory.Load
 * gives a state whose functions are called by name, or null for an unknown script.
 */
using XSangoCommon.Lua;
using Xunit;

// StoryManager.Instance and LuaFactory.Instance are static: every test that uses them sits in
// this collection, so none runs beside another.
[CollectionDefinition("Lua")]
public class LuaCollection
{
}

// Story 1 and 2 are the stories that Scripts/Story.lua knows.
[Collection("Lua")]
public class StoryTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this count of OnStoryStop calls starts at zero
    /// every time.
    /// </summary>
    int stops;

    // Starts as the program does: a new Lua engine, and no story running.
    public StoryTests()
    {
        new XSanguoLuaEngine().Init();
        // The handler is cleared before Dispose, so stopping a story left by an earlier test is
        // not counted, and is then set again.
        StoryManager.Instance.OnStoryStop = null;
        StoryManager.Instance.Dispose();
        StoryManager.Instance.OnStoryStop = delegate () { stops++; };
    }

    [Fact]
    public void AKnownIdLoadsItsStory()
    {
        StoryScript story = StoryManager.Instance.LoadStory(1);
        Assert.Equal(1, story.storyId);
        Assert.Equal("The Oath of the Peach Garden", story.storyTable["name"]);
        Assert.Same(story, StoryManager.Instance.currentStory);
    }

    [Fact]
    public void TheSameIdGivesTheRunningStoryBack()
    {
        StoryScript story = StoryManager.Instance.LoadStory(1);
        // Loading the id that is already running returns the same object without stopping it, so
        // stops stays 0.
        Assert.Same(story, StoryManager.Instance.LoadStory(1));
        Assert.Equal(0, stops);
        Assert.Equal(true, story.storyTable["running"]);
    }

    [Fact]
    public void AnotherIdStopsTheRunningStoryAndLoadsItsOwn()
    {
        StoryScript first = StoryManager.Instance.LoadStory(1);
        StoryScript second = StoryManager.Instance.LoadStory(2);
        // Switching from story 1 to story 2 fires OnStoryStop once and flips the first story's
        // running flag to false.
        Assert.Equal(1, stops);
        Assert.Equal(false, first.storyTable["running"]);
        Assert.Equal("The Yellow Turbans", second.storyTable["name"]);
        Assert.Same(second, StoryManager.Instance.currentStory);
    }

    [Fact]
    public void AnUnknownIdGivesNullAndLeavesNoStoryRunning()
    {
        StoryManager.Instance.LoadStory(1);
        // Story 1 is still stopped before null comes back for 99, which is why stops is 1.
        Assert.Null(StoryManager.Instance.LoadStory(99));
        Assert.Null(StoryManager.Instance.currentStory);
        Assert.Equal(1, stops);
    }

    [Fact]
    public void DisposeStopsTheRunningStory()
    {
        StoryScript story = StoryManager.Instance.LoadStory(2);
        // Dispose stops the running story and clears currentStory.
        StoryManager.Instance.Dispose();
        Assert.Equal(1, stops);
        Assert.Equal(false, story.storyTable["running"]);
        Assert.Null(StoryManager.Instance.currentStory);
    }
}

[Collection("Lua")]
public class LuaFactoryTests
{
    public LuaFactoryTests()
    {
        new XSanguoLuaEngine().Init();
    }

    [Fact]
    public void SkillTemplateGivesTheBattleFunctionsWithNumbersAsDouble()
    {
        ILuaState state = LuaFactory.Instance.Load("skillTemplate");
        // The results come back boxed, and Assert.Equal compares them as objects, so the limits
        // must be double: a boxed int 6600 would not equal 6600.0.
        Assert.Equal(false, state.GetFunction("GenMustCrit").Call(1001));
        Assert.Equal(6600.0, state.GetFunction("GetMaxArmorLimit").Call());
        Assert.Equal(6600.0, state.GetFunction("GetMaxResistLimit").Call());
        Assert.Equal(6600.0, state.GetFunction("GetMaxCritRateLimit").Call());
        Assert.Equal(2500.0, state.GetFunction("GetMinHitRateLimit").Call());
    }

    [Fact]
    public void ANameWithNoScriptGivesNull()
    {
        // An unknown script name gives null rather than an exception.
        Assert.Null(LuaFactory.Instance.Load("NoSuchScript"));
    }
}
