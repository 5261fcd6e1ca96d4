/*
 * Four operating modes, 0 to 3; IProtocoloBomba.GetModo turns one into a string.
 */
namespace Evnobex.FuelMonitor.Helper.Core.Enums;
public enum ModoOperacaoEnum
{
    AutorizaBomba,
    BloquearBomba,
    LiberarBomba,
    PararAbastecimento
}
