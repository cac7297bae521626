// Stand-in for XNA 3.1's gamer services (Microsoft.Xna.Framework.GamerServices: sign-in and
// billing), which MonoGame does not have. One local profile is signed in on PlayerIndex.One.
// Nothing is ever bought here: the game stays in trial unless a test's own call sets
// Guide.SimulateTrialMode to false, and ShowMarketplace sells nothing.
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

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
        static bool trial = true;

        /// <summary>
        /// No licence is ever granted, so the game is a trial until a test sets this false.
        /// </summary>
        public static bool SimulateTrialMode
        {
            get { return trial; }
            set { trial = value; }
        }

        public static bool IsTrialMode
        {
            get { return trial; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace is not available: nothing is sold, the game stays in trial.");
        }

        /// <summary>
        /// The storage device selector: there is one device, the local folder, so it is chosen at
        /// once and the callback runs before this returns.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            Task<StorageDevice> selection = Task.FromResult(new StorageDevice());
            if (callback != null)
                callback(selection);
            return selection;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }

    public class SignedInGamer
    {
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class SignedInGamerCollection
    {
        SignedInGamer localProfile = new SignedInGamer();

        public SignedInGamer this[PlayerIndex index]
        {
            get { return index == PlayerIndex.One ? localProfile : null; }
        }

        public SignedInGamer this[int index]
        {
            get { return this[(PlayerIndex)index]; }
        }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }
}
