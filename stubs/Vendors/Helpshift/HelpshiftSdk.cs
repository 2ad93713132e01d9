// Stand-in for the Helpshift support SDK (Helpshift.HelpshiftSdk): takes the calls and logs them; there is
// no support desk to show, so showFAQs only logs what would have been opened.
using System.Collections.Generic;
using VendorStandIns;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        private static HelpshiftSdk instance;

        private HelpshiftSdk() { }

        public static HelpshiftSdk getInstance()
        {
            if (instance == null)
                instance = new HelpshiftSdk();
            return instance;
        }

        public bool IsInstalled { get; private set; }
        public string UserName { get; private set; }
        public string UserEmail { get; private set; }
        public string UserIdentifier { get; private set; }

        public void install()
        {
            IsInstalled = true;
            VendorLog.Write("Helpshift", "install");
        }

        public void setNameAndEmail(string userName, string email)
        {
            UserName = userName;
            UserEmail = email;
            VendorLog.Write("Helpshift", "user " + userName);
        }

        public void setUserIdentifier(string identifier)
        {
            UserIdentifier = identifier;
            VendorLog.Write("Helpshift", "user id " + identifier);
        }

        public void showFAQs(Dictionary<string, object> configMap)
        {
            VendorLog.Write("Helpshift", "showFAQs " + MiniJSON.Json.Serialize(configMap) + " (no support desk in the stand-in)");
        }

        public void handlePushNotification(string issueId)
        {
            VendorLog.Write("Helpshift", "push notification for issue " + issueId);
        }
    }
}
