/*
 * Lists the supported concentrator types, with a DataAnnotations Display name as each one's label.
 * The values are explicit and leave gaps at 2 and 5, so each number stays fixed whatever the
 * member order. Most come in pairs, a plain member and an IdentFID one with the next number, e.g.
 * 0 and 1.
 */
using System.ComponentModel.DataAnnotations;

namespace Evnobex.FuelMonitor.Helper.Core.Enums;
public enum TipoConcentradoraEnum
{
    [Display(Name ="COMPANY - CBC")]
    CBC = 0,
    [Display(Name = "COMPANY - CBC (IDENTFID)")]
    CBC_IdentFID = 1,
    [Display(Name = "IONICS")]
    IONICS = 3,
    [Display(Name = "VWTECH")]
    VWTECH = 4,
    [Display(Name = "COMPANY - HORUSTECH")]
    HORUSTECH = 6,
    [Display(Name = "COMPANY - HORUSTECH (IDENTFID)")]
    HORUSTECH_IdentFID = 7,
    [Display(Name = "WAYNE - FUSION")]
    FUSION = 8,
    [Display(Name = "WAYNE - FUSION (IDENTFID)")]
    FUSION_IDENTFID = 9,
    [Display(Name = "LV - HIRO")]
    HIRO = 10,
    [Display(Name = "LV - HIRO (IDENTFID)")]
    HIRO_IdentFID = 11
}
