/*
 * Gathers platform services: trial mode checks and purchase, power save toggles, browser and
 * review opening, OS string, internet connectivity and a Play Store URI.
 */
namespace SyveRa
{
    public interface ISysIndependent
    {  
        /// <summary>
        /// AppId has only a setter, so callers can assign it but never read it through this type.
        /// </summary>
        int AppId { set; }
        
        void BuyFullGame();

        void DisablePowerSave();

        void EnablePowerSave();

        string GetOSString();

        bool IsTrialMode();

        void OpenBrowser(string homepageUri);

        void OpenReview();

        void RecheckTrialMode();

        bool IsInternetConnected();

        string AndroidPlayStoreUri { get; set; }

    }
}
