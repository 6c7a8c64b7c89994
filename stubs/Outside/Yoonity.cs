// Stand-in for the Yoonity utility library: only its debug switch, which a shipped build has off.
namespace Yoonity
{
    public static class DebugU
    {
        public static bool enabled = false;
    }
}
