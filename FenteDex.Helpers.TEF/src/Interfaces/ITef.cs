/*
 * Declares the TEF operations an implementation supplies; each returns a bool, and the ones taking
 * TefData by ref can write results back into the caller's data.
 */
using FenteDex.Helpers.TEF.DataObjects;

namespace FenteDex.Helpers.Tef.Interfaces
{
    public interface ITef
    {
        bool Administrativo(ref TefData data);
        bool AtualizaPrecos();
        bool AtualizaTabela();
        bool Cancelar_ConfirmadaTef(ref TefData data);
        bool Cancelar_NaoConfirmadaTef(ref TefData data);
        bool Confirmar(ref TefData data);
        bool ConsultaCheque(ref TefData data);
        bool SolicitaDadosAdicionais(ref TefData data);
        bool Venda(ref TefData data);
    }
}
