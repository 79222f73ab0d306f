// Stand-in for the SimpleJSON library: only its namespace is imported.
namespace SimpleJSON
{
    internal static class JSON
    {
    }
}
