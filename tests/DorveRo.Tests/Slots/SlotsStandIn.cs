using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DorveRo.Network;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Slots
{
    /// <summary>
    /// A clean engine, the stand-in backend, and the game's scene objects a slot game runs on (Managers with the
    /// slots config, the meta controllers, Bootstrap), logged in as a device user the way Bootstrap does it.
    /// </summary>
    public sealed class SlotsStandIn : IDisposable
    {
        public readonly GameServer.StandInServer Server;
        public readonly DotNetMobileServer MobileServer;
        public DorveRo.Network.Models.StartUpInfo StartUp { get; private set; }

        public SlotsStandIn()
        {
            PlayerLoop.Reset();
            PlayerLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "dorvero-slots-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(PlayerLoop.PersistentDataPath);
            Fresh.DropDestroyed();
            Server = new GameServer.StandInServer(0);
            Server.Start();

            new GameObject("Managers").AddComponent<SlotsConfigManager>();
            SlotsMetaControllers.GetInstance();
            // The scene's Bootstrap (the game's recovery restarts through it); its own start-up is not run here.
            new GameObject("Bootstrap").AddComponent<Bootstrap>().enabled = false;

            AuthenticationProviderFactory.RegisterProvider(new DeviceAuthenticatonProvider());
            var network = DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance;
            network.ClientVersion = "1.0";
            network.RootUrl = new Uri(Server.BaseUrl);
            MobileServer = DotNetMobileServer.GetInstance();
            network.Connect<DorveRo.Network.Models.StartUpInfo>(MobileServer.InitializeDynamicEndpointControllers, s => StartUp = s);
            PlayerLoop.RunUntil(() => StartUp != null, maxFrames: 600);
            Assert.True(StartUp != null, "startup against the stand-in");
        }

        public GameServer.Player Player
        {
            get { return Server.State.Players.Single(); }
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
