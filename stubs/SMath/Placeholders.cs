// Stand-in for the host's API: the plug-in imports these namespaces but uses none of their types.
namespace SMath
{
    internal static class Placeholder { }
}

namespace SMath.Math.Symbolic
{
    internal static class Placeholder { }
}

namespace SMath.Drawing
{
    internal static class Placeholder { }
}

namespace SMath.Drawing.Units
{
    internal static class Placeholder { }
}

namespace SMath.Controls
{
    internal static class Placeholder { }
}
