/*
 * Lists the support SDK's operations and callback handlers: FAQ setup, remote notification
 * handling, an initialization check, and string-argument handlers for session, rating,
 * notification count, metadata and conversation events.
 */
namespace DorveRo.Helpshift
{
	public interface IHelpshift
	{
		void InitializeFAQ();
		void HandleRemoteNotification(string issueId);
		void helpshiftSessionBegan(string message);
		void alertToRateAppAction(string result);
		void didReceiveNotificationCount(string count);
		void didReceiveInAppNotificationCount(string count);
		void updateMetaData(string someString);
		void newConversationStarted(string message);
		void userRepliedToConversation(string newMessage);
		bool IsHelpshiftSDKInitialized();
	}
}
