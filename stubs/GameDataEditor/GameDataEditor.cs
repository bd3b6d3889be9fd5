// Stand-in for the Game Data Editor library: the scripts import its namespace but call nothing in
// it. A namespace is seen from another assembly only through a type, hence the one below.
namespace GameDataEditor
{
    internal static class GameData
    {
    }
}
