/*
 * Extension hook that builds a settings editor and adjusts a configured debug method for an MCU.
 */
namespace BSPEngine
{
    public interface IDebugMethodExtension
    {
        ICustomBSPConfigurator CreateConfigurator(LoadedBSP.ConfiguredMCU mcu, DebugMethod method);
        void AdjustDebugMethod(LoadedBSP.ConfiguredMCU mcu, ConfiguredDebugMethod method);
    }
}
