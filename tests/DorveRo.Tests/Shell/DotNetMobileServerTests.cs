/*
 * Runs DotNetMobileServer calls against a StandInServer after a device login done as Bootstrap
 * does it. Every test instance resets the PlayerLoop, gets a fresh data folder, clears the network
 * singleton and waits for Connect to reach startup. The Mega Lucky Machine 3 test reads the state
 * to learn the spin cost, spins once, and checks the premium balance in the answer's common block.
 * It then passes that block to TriggerCommonDtoEvents, so the player's meters pick up the same
 * balances.
 */
using System;
using System.IO;
using System.Reflection;
using DorveRo.Network;
using DorveRo.Network.Models;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Shell
{
    /// <summary>DotNetMobileServer's calls against the backend stand-in, after a device login as Bootstrap makes it.</summary>
    public class DotNetMobileServerTests : IDisposable
    {
        private readonly StandInServer server = new StandInServer(0);

        public DotNetMobileServerTests()
        {
            PlayerLoop.Reset();
            // A random folder per test instance, so saved login data does not carry over.
            PlayerLoop.PersistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dorvero-tests", Path.GetRandomFileName())).FullName;
            // The network singleton keeps its (now destroyed) component across scenes; the player has one scene a run.
            typeof(DorveRo.Network.Singleton<INetworkManager, NetworkManager>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            new GameObject("Managers");
            server.Start();

            INetworkManager network = DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance;
            network.RootUrl = new Uri(server.BaseUrl);
            AuthenticationProviderFactory.RegisterProvider(new DeviceAuthenticatonProvider());
            bool connected = false;
            network.Connect<StartUpInfo>(DotNetMobileServer.GetInstance().InitializeDynamicEndpointControllers, startup => connected = true, ConnectionType.Connect);
            // The constructor fails unless startup arrives within the limit of 2000.
            Assert.True(PlayerLoop.RunUntil(() => connected, 2000));
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void Mega_Lucky_Machine_3_spins_for_its_ticket_cost_and_the_common_block_updates_the_balances()
        {
            IMegaLuckyMachineState state = null;
            // The state comes first, because the spin below is paid with its PremiumCostPerSpin.
            DotNetMobileServer.GetInstance().MegaLuckyMachine3_GetState(s => state = s, () => { });
            Assert.True(PlayerLoop.RunUntil(() => state != null, 1000));
            long premiumBefore = server.State.Players[0].Premium;

            IMegaLuckyMachineSpinResult result = null;
            DotNetMobileServer.GetInstance().MegaLuckyMachine3_Spin(state.PremiumCostPerSpin, r => result = r, () => { });
            Assert.True(PlayerLoop.RunUntil(() => result != null, 1000));
            Assert.Contains(result.Type, new[] { "Credits", "XP", "Premium" });
            // Only a Premium prize adds premium back. Example: 100 premium before, cost 5, a
            // Credits result gives 95, and a Premium result worth 20 gives 115.
            long won = result.Type == "Premium" ? result.Value : 0;
            Assert.Equal(premiumBefore - state.PremiumCostPerSpin + won, (long)result.Common.Balances.Premium);

            // As the spin controller hands it on (TriggerEvents): the player's meters take the server's balances.
            TriggerCommonDtoEvents.BalancesUpdate(result.Common);
            // The premium balance feeds tokenBalance, and credits feed creditsBalance.
            Assert.Equal(result.Common.Balances.Premium, PlayerProgressManager.GetInstance().tokenBalance);
            Assert.Equal(result.Common.Balances.Credits, PlayerProgressManager.GetInstance().creditsBalance);
        }
    }
}
