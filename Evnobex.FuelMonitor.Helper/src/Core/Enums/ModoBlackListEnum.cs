/*
 * Three modes, RemoveCartao, PoeCartao and ApagaTudo, with implicit values 0 to 2.
 */
namespace Evnobex.FuelMonitor.Helper.Core.Enums;
public enum ModoBlackListEnum
{
    RemoveCartao,
    PoeCartao,
    ApagaTudo
}
