// Stand-in for namespaces of the closed engine that the project's files name in using lines but
// take nothing from. Each holds one internal type so the namespace exists.

namespace CommonAI
{
    internal static class CommonAINamespace
    {
    }
}

namespace CommonAI.Core
{
    internal static class CoreNamespace
    {
    }
}

namespace CommonAI.Client
{
    internal static class ClientNamespace
    {
    }
}

namespace CommonAI.Client.State
{
    internal static class StateNamespace
    {
    }
}

namespace CommonAI.Client.Scene
{
    internal static class SceneNamespace
    {
    }
}

namespace CommonAI.Events
{
    internal static class EventsNamespace
    {
    }
}

namespace CommonAI.Events.Player
{
    internal static class PlayerNamespace
    {
    }
}

namespace CommonAI.Events.Command
{
    internal static class CommandNamespace
    {
    }
}

namespace CommonAI.Events.Battle
{
    internal static class BattleNamespace
    {
    }
}

namespace CommonAI.Events.AOI
{
    internal static class AOINamespace
    {
    }
}

namespace CommonAI.Events.AOI.Move
{
    internal static class MoveNamespace
    {
    }
}

namespace CommonAI.Zone.Resources
{
    internal static class ResourcesNamespace
    {
    }
}

namespace CommonAI.Zone.Command
{
    internal static class CommandNamespace
    {
    }
}

namespace CommonAI.Zone.ZoneObject
{
    internal static class ZoneObjectNamespace
    {
    }
}
