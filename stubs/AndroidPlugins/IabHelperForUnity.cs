// Stand-in for the game's Android in-app billing plug-in (Java class
// com.garnorex.avabel.util.IabHelperForUnity, reached through AndroidJavaClass) and the app store
// behind it: the store is there but nothing is ever paid. Setup succeeds, the inventory holds no
// purchase, no product details are known, every purchase flow comes back not purchased and there is
// nothing to consume. No key, setting or date changes these answers.
using com.unity3d.player;

namespace com.garnorex.avabel.util
{
    public static class IabHelperForUnity
    {
        /// <summary>Answer code of a purchase flow that ended without payment.</summary>
        public const int RESULT_NOT_PURCHASED = 1;
        /// <summary>Answer code of a consume request for something that is not owned.</summary>
        public const int RESULT_ITEM_NOT_OWNED = 8;

        const string ReplyMethod = "OnRecieve";

        public static void startSetup(string recieverName, string base64PublicKey)
        {
            UnityPlayer.UnitySendMessage(recieverName, ReplyMethod, "0");
        }

        public static void queryInventorySkuAsync(string[] productIds, string recieverName)
        {
            UnityPlayer.UnitySendMessage(recieverName, ReplyMethod, "0;[]");
        }

        /// <summary>Answers "result;count" of the purchases kept on the device: none.</summary>
        public static void getQueryInventoryAsync(string recieverName)
        {
            UnityPlayer.UnitySendMessage(recieverName, ReplyMethod, "0;0");
        }

        /// <summary>Sends each kept purchase to one of the ';'-separated receivers: there are none.</summary>
        public static void queryInventoryAsync(string recieverNames) { }

        public static void consumeAsync(string recieverName, string itemType, string signature, string jsonPurchaseInfo)
        {
            UnityPlayer.UnitySendMessage(recieverName, ReplyMethod, RESULT_ITEM_NOT_OWNED.ToString());
        }

        public static void launchPurchaseFlow(string recieverName, string sku, string itemType, int requestCode, string developerPayload)
        {
            UnityPlayer.UnitySendMessage(recieverName, ReplyMethod, RESULT_NOT_PURCHASED.ToString());
        }

        public static void dispose() { }
    }
}
