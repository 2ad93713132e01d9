/*
 * Machine state that exposes only the premium cost of one spin.
 */
namespace DorveRo.Network {
    public interface IMegaLuckyMachineState {
        int PremiumCostPerSpin { get; }
    }
}
