using DorveRo.Social;
using DorveRo.MyVegas.Mobile.Meta.Events;

namespace DorveRo.MyVegas.Mobile.Meta.Social.Controllers
{
    /// <summary>
    /// Plain state holder for the inbox; nothing in this class sets the flags, so they all start
    /// false.
    /// </summary>
    public class InboxController
    {
        /* Properties - Info about the inbox: whether it's open, if we have new messages, */
        public bool InboxIsOpen { get; set; }
        public bool HasNewMessages { get; set; }
        public bool JustClosedInbox { get; set; }

        public InboxController()
        {
            
        }
    }
}
