// Stand-in for the closed engine's client side (CommonAI.ZoneClient, CommonAIClient.Client): the
// enter-scene message and the battle's client layer, which follows the zone's events and takes
// the player's unit as its actor.
using CommonLang.IO;
using CommonLang.IO.Attribute;
using CommonAI.Zone;
using CommonAI.Zone.ZoneEditor;
using CommonAI.ZoneClient;

namespace CommonAI.ZoneClient
{
    /// <summary>
    /// How the actor's moves are synchronised.
    /// </summary>
    public enum SyncMode : int
    {
        ForceByServer,
        MoveByClient,
    }

    /// <summary>
    /// A client entered the scene SceneID with the resource version ResVersion.
    /// </summary>
    [MessageType(0x00010201)]
    public class ClientEnterScene : Event
    {
        public int SceneID;
        public string ResVersion;

        public ClientEnterScene()
        {
        }

        public ClientEnterScene(int sceneID, string resVersion)
        {
            SceneID = sceneID;
            ResVersion = resVersion;
        }

        public override void WriteExternal(IOutputStream output)
        {
            output.PutS32(SceneID);
            output.PutUTF(ResVersion);
        }

        public override void ReadExternal(IInputStream input)
        {
            SceneID = input.GetS32();
            ResVersion = input.GetUTF();
        }
    }
}

namespace CommonAIClient.Client
{
    /// <summary>
    /// The unit the client plays.
    /// </summary>
    public class LayerActor
    {
        public LayerActor(int objectID)
        {
            ObjectID = objectID;
        }

        public int ObjectID { get; private set; }
    }

    /// <summary>
    /// The client's view of a zone, fed with the zone's events. After a ClientEnterScene, the
    /// first player unit added (AddUnitEvent.IsPlayer) becomes the Actor.
    /// </summary>
    public class ZoneLayer
    {
        public ZoneLayer(EditorTemplates data_root)
        {
            DataRoot = data_root;
        }

        public EditorTemplates DataRoot { get; private set; }
        public SyncMode ActorSyncMode { get; set; }
        public int SceneID { get; private set; }
        public bool IsEntered { get; private set; }
        public LayerActor Actor { get; private set; }

        public void ProcessMessage(Event e)
        {
            if (e is ClientEnterScene enter)
            {
                IsEntered = true;
                SceneID = enter.SceneID;
            }
            else if (e is AddUnitEvent add)
            {
                if (IsEntered && Actor == null && add.IsPlayer)
                {
                    Actor = new LayerActor(add.ObjectID);
                }
            }
            else if (e is RemoveObjectEvent remove)
            {
                if (Actor != null && Actor.ObjectID == remove.ObjectID)
                {
                    Actor = null;
                }
            }
        }
    }

    /// <summary>
    /// A battle as a client plays it: its layer follows the zone, and actions go to the zone
    /// through SendAction.
    /// </summary>
    public abstract class AbstractBattle
    {
        public AbstractBattle(EditorTemplates data_root)
        {
            DataRoot = data_root;
            Layer = new ZoneLayer(data_root);
        }

        public EditorTemplates DataRoot { get; private set; }
        public ZoneLayer Layer { get; private set; }

        public abstract void SendAction(Action action);
    }
}
