// Stand-in for the closed engine's editor data (CommonAI.Zone.ZoneEditor): the loaded data root,
// scene data and the scene zone built from it.
using CommonAI.Zone.Instance;

namespace CommonAI.Zone.ZoneEditor
{
    /// <summary>
    /// The loaded game data.
    /// </summary>
    public class EditorTemplates
    {
        public EditorTemplates(TemplateManager templates)
        {
            Templates = templates;
        }

        public TemplateManager Templates { get; private set; }
    }

    public class TerrainData
    {
        public int GridCellW { get; set; } = 1;
        public int GridCellH { get; set; } = 1;
        public int XCount { get; set; } = 40;
        public int YCount { get; set; } = 20;
    }

    /// <summary>
    /// One scene of the game data.
    /// </summary>
    public class SceneData
    {
        public int ID { get; set; }
        public string Name { get; set; } = "";
        public TerrainData Terrain { get; set; } = new TerrainData();
        public ISceneProperties Properties { get; set; }
    }

    /// <summary>
    /// A zone made from scene data.
    /// </summary>
    public class EditorScene : InstanceZone
    {
        public EditorScene(TemplateManager templates, InstanceZoneListener listener, SceneData data)
            : base(templates, listener)
        {
            Data = data;
        }

        public SceneData Data { get; private set; }
    }
}
