/*
 * Calls each leaderboard, Twitter and in-app-purchase entry point that the game offers and checks
 * its effect. The calls run while standard output and standard error are captured, then both
 * streams are restored. The messages the services print or log are searched in the captured text,
 * and the Twitter login state and the last recorded fulfillment are checked directly.
 */
using System;
using System.IO;
using System.Linq;
using com.amazon.device.iap.cpt;
using Soomla.Profile;
using Xunit;

public class OfferedCallsTests : Play
{
    [Fact]
    public void EachOfferedCallReachesItsStandInAndTheAnswerComesBackToTheWrapper()
    {
        Start();
        // Output and error go to separate writers because the leaderboard messages go to output
        // and the event handlers log to error.
        StringWriter screen = new StringWriter();
        StringWriter log = new StringWriter();
        Console.SetOut(screen);
        Console.SetError(log);
        MonetizationManager.instance.ShowLeaderboards();
        AmazonGameCircleWrapper.instance.ShowAmazonLeaderboard();
        SoomlaTwitterWrapper.instance.LoginToTwitter();
        // The login state is read between login and logout, the only moment it should be true.
        bool loggedIn = SoomlaProfile.IsLoggedIn(Provider.TWITTER);
        SoomlaTwitterWrapper.instance.LogoutOfTwitter();
        AmazonIAPWrapper.instance.GetUserData();
        AmazonIAPWrapper.instance.GetProductData();
        AmazonIAPWrapper.instance.GetPurchaseUpdates();
        AmazonIAPWrapper.instance.NotifyFulfillment();
        // New auto-flushing writers on the standard streams replace the captured ones, so later
        // tests print normally.
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });

        Assert.Contains("Play Games leaderboards", screen.ToString());
        Assert.Contains("GameCircle leaderboards", screen.ToString());
        Assert.True(loggedIn);
        Assert.False(SoomlaProfile.IsLoggedIn(Provider.TWITTER));
        string[] handled = { "OnLoginStarted", "OnLoginFinished", "OnLogoutStarted", "OnLogoutFinished",
            "GetUserDataResponseEvent called. Status = SUCCESSFUL", "GetProductDataResponseEvent called", "GetPurchaseUpdatesResponseEvent called" };
        Assert.All(handled, line => Assert.Contains(line, log.ToString()));
        // NotifyFulfillment must have recorded a fulfillment with the receipt id receiptID.
        Assert.Equal("receiptID", AmazonIapV2Impl.Instance.Fulfillments.Last().ReceiptId);
    }
}
