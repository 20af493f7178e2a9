// Stand-in server area (see Program.cs): not yet filled.
namespace StandIn;

public static class Versions
{
    public static void Map(WebApplication app, string dataDir)
    {
    }
}
