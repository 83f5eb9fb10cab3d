/*
 * An empty class with only a parameterless constructor; it holds no state.
 */
using CommonAI.Zone.Instance;

namespace XSangoCommon.Plugin
{
    public class PickElementAction
    {
        public PickElementAction()
        {

        }
    }
}
