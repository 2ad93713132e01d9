/*
 * A spin result with a type, a symbol and a long value, extending the common model contract with
 * applyCommon.
 */
namespace DorveRo.Network
{
    public interface IMegaLuckyMachineSpinResult : IModelWithCommon
    {
        string Type { get; }

        string Symbol { get; }

        long Value { get; }
        
        void applyCommon();
    }
}
