using FenteDex.Library.Pay.Attributes;

namespace FenteDex.Library.Pay.Enumerators
{
    /// <summary>
    /// Bancos nacionais; o valor é o código do banco (COMPE), listado como "001 - Banco do Brasil".
    /// Os demais nomes são os mesmos bancos sob os nomes que os chamadores usam, com a mesma descrição,
    /// pois ToString() de um valor repetido pode dar qualquer um dos nomes.
    /// </summary>
    public enum BancosEnum
    {
        [Enums(display = "Nenhum")] none = 0,
        [Enums(display = "Nenhum")] None = none,

        [Enums(display = "Banco do Brasil")] BancoBrasil = 1,
        [Enums(display = "Banco do Brasil")] Banco_do_Brasil_001 = BancoBrasil,
        [Enums(display = "Banco do Brasil")] Bra = BancoBrasil,

        [Enums(display = "Santander")] Santander = 33,
        [Enums(display = "Santander")] Banco_Santander_033 = Santander,

        [Enums(display = "Caixa Econômica Federal")] Caixa = 104,
        [Enums(display = "Caixa Econômica Federal")] Banco_Caixa_104 = Caixa,
        [Enums(display = "Caixa Econômica Federal")] Cai = Caixa,

        [Enums(display = "Bradesco")] Bradesco = 237,
        [Enums(display = "Bradesco")] BankBradesco = Bradesco,
        [Enums(display = "Bradesco")] BRADESCO = Bradesco,

        [Enums(display = "Itaú")] Itau = 341,
        [Enums(display = "Itaú")] Banco_Itau_341 = Itau,
        [Enums(display = "Itaú")] ITAU = Itau,
        [Enums(display = "Itaú")] Ita = Itau,

        [Enums(display = "Sicredi")] Sicredi = 748,
        [Enums(display = "Sicredi")] SICRED = Sicredi,
        [Enums(display = "Sicredi")] Sic = Sicredi,

        [Enums(display = "Sicoob")] Sicoob = 756,
        [Enums(display = "Sicoob")] SICOOB = Sicoob,
        /// <summary>Cooperativa (o texto de solicitação de credenciais fala em "Cooperativa").</summary>
        [Enums(display = "Sicoob")] Cef = Sicoob
    }
}
