// Stand-in for the Play Games basic API types: the client configuration and its builder, the
// popup gravity, and the status codes and player stats named by the platform hooks.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        private PlayGamesClientConfiguration() { }

        public class Builder
        {
            public Builder EnableSavedGames() { return this; }

            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }

    public enum Gravity
    {
        TOP
    }

    public enum CommonStatusCodes
    {
    }

    public class PlayerStats
    {
    }
}
