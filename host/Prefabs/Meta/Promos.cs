// The promos' prefabs of the main bundle (see Prefab.cs): the bottom banner's and the event blocker's image planes
// (the served art is drawn on their renderer's material), the event blocker dialog, and the message dialogs that the
// running double (triple) XP meter opens.
using UnityEngine;
using static DorveRo.Host.Prefabs.ShellPrefabs;

namespace DorveRo.Host.Prefabs
{
    public static partial class MetaPrefabs
    {
        static void RegisterPromos()
        {
            foreach (string plane in new[] { "BannerImagePlane", "PromoImagePlane" })
                Prefab.Main("prefabs/widgets/" + plane).AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);

            // Initialize finds the titles, the content area the art is put in and the call-to-action button below Body.
            GameObject blocker = Prefab.Main("prefabs/Dialogs/EventBlockerDialog");
            Prefab.Child(blocker, "Body/InnerTextBackground");
            Dialog<EventBlockerDialog>(blocker, new[] { "DialogTitle", "DialogSubtitle" }, new[] { "NP-closeButton", "CallToActionButton" });

            foreach (string message in new[] { "DoubleXPMessageDialog", "TripleXPMessageDialog" })
                Dialog<Dialog>(Prefab.Main("prefabs/Dialogs/" + message), new[] { "NP-messageText" }, new[] { "NP-okButton" });
        }
    }
}
