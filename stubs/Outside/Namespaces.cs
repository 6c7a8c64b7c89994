// Stand-ins for two libraries whose namespaces the game imports and does not otherwise use:
// SimpleJSON and UnityScript.Lang. Each holds one empty type so that the namespace exists.
namespace SimpleJSON
{
    public class JSONNode { }
}

namespace UnityScript.Lang
{
    public class UnityBuiltins { }
}
