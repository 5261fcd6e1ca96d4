using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Logs
{
    /// <summary>
    /// Entidade da base do repositório de envio de logs (LockerBase), que só executa consultas.
    /// </summary>
    public class EmpresaModel : EntityBase
    {
    }
}
