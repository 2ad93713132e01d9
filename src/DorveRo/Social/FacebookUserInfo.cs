/*
 * Builds a Facebook user either from given values or from a loosely typed Graph API node. The
 * object overload casts to a dictionary and hands off to the dictionary constructor, which reads
 * each field on its own, so one bad field does not stop the others. Permissions, AppInstalled and
 * ProfilePicture stay settable after construction.
 */
using System;
using System.Collections.Generic;
using DorveRo.Helpshift;

namespace DorveRo.Social
{
    /// <summary>
    /// A Facebook user read from a Graph API user node ("id", "name", "email", "installed").
    /// A node that is not a dictionary, or lacks a field, leaves that field at its default.
    /// </summary>
    public class FacebookUserInfo : IFacebookUser
    {
        public FacebookUserInfo(long userId, string name, string email, bool appInstalled)
        {
            UserId = userId;
            Name = name;
            Email = email;
            AppInstalled = appInstalled;
        }

        public FacebookUserInfo(IDictionary<string, object> facebookData)
        {
            if (facebookData == null)
            {
                return;
            }

            object value;
            long id;
            // The id is accepted in any form whose ToString parses as a long, so both a number and
            // the string "12345" give 12345; a non-numeric id leaves UserId at 0.
            if (facebookData.TryGetValue("id", out value) && value != null && long.TryParse(value.ToString(), out id))
            {
                UserId = id;
            }
            if (facebookData.TryGetValue("name", out value))
            {
                // A name that is not a string becomes null through the as cast rather than
                // throwing.
                Name = value as string;
            }
            if (facebookData.TryGetValue("email", out value))
            {
                Email = value as string;
            }
            // Only a boxed bool is taken, so the string "true" is ignored and AppInstalled stays
            // false.
            if (facebookData.TryGetValue("installed", out value) && value is bool)
            {
                AppInstalled = (bool)value;
            }
        }

        /// <summary>
        /// The as cast turns any non-dictionary into null, which the null check in the dictionary
        /// constructor catches.
        /// </summary>
        public FacebookUserInfo(object facebookData) : this(facebookData as IDictionary<string, object>)
        {
        }

        [IsHelpshiftMetaData]
        public long UserId { get; private set; }

        [IsHelpshiftMetaData]
        public string Name { get; private set; }

        public string Email { get; private set; }

        public PermissionsComponent Permissions { get; set; }

        public bool AppInstalled { get; set; }

        public ProfilePictureComponent ProfilePicture { get; set; }
    }
}
