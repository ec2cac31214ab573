// Stand-in for the SimpleJSON library: the game's code only names its namespace, so it holds
// nothing else.
namespace SimpleJSON
{
	internal static class Namespace { }
}
