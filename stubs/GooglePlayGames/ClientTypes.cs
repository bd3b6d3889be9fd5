// Stand-in for the Play Games client plumbing named by the platform hooks (IClientImpl): the token
// client and the native platform configuration. Both are blank.
namespace GooglePlayGames
{
    public class TokenClient
    {
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}
