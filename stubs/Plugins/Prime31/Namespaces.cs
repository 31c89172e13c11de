// Stand-in for Prime31's plugins (third-party Unity assets): src imports the namespaces P31 and P31RestKit
// without using a type from them; these empty internal classes only make the namespaces exist.
namespace P31
{
	internal static class NamespaceAnchor { }
}

namespace P31RestKit
{
	internal static class NamespaceAnchor { }
}
