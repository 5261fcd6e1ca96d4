/*
 * Names the loyalty programmes a sale can be tied to, with display text in a Display Name; Nenhum,
 * at zero, is the default and means none.
 */
namespace FenteDex.BaseModels.DocumentosVendas.PosCard
{
    using System.ComponentModel.DataAnnotations;

    public enum enum_ProgramaFidelidade
    {
        [Display(Name = "Nenhum")]
        Nenhum = 00,
        [Display(Name = "PostoAki")]
        PostoAki = 01,
        [Display(Name = "Abastece99")]
        Abastece99 = 02,
        [Display(Name = "ClubGas")]
        ClubGas = 03,
        [Display(Name = "ClubPetro")]
        ClubPetro = 04,
    }
}
