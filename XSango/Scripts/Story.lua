-- The client's stories. Story.LoadStory(id) gives a new table for a known id, nil for any other.
Story = {}

local stories =
{
    [1] = "The Oath of the Peach Garden",
    [2] = "The Yellow Turbans",
}

function Story.LoadStory(id)
    local name = stories[id]
    if name == nil then
        return nil
    end
    local story = { id = id, name = name, running = true }
    function story.stop()
        story.running = false
    end
    return story
end
