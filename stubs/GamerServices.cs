// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices, the console's sign-in and
// marketplace service, which MonoGame does not have. It is not rebuilt: nobody is signed in,
// the game is always the unpaid trial, and the marketplace never opens.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public static class Guide
    {
        public static bool IsTrialMode
        {
            get { return true; }
        }

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    public class Gamer
    {
        public static SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();
    }

    public class SignedInGamer : Gamer
    {
        public GamerPrivileges Privileges = new GamerPrivileges();
    }

    public class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }
}
