/*
 * Maps a note attached to a caixa record, with its time, text and author, and supplies the base
 * SELECT that loads it joined to the user table so the author's login comes back upper-cased as
 * UsuarioNome.
 */
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class CaixaObservacao : EntityBase
    {
        ///// Declaraçao dos objetos de transientes
        public string UsuarioNome { get; set; }

        ///// Declaração das propriedades persistentes

        public long CaixaId { get; set; }

        public long Id { get; set; }

        public System.DateTime DataHora { get; set; }

        public string Observacao { get; set; }

        public System.Guid UsuarioId { get; set; }

        ///// Declaração das propriedades EF
        public virtual Usuario Usuario { get; set; }

        public static string GetSqlQuery(bool runondtk)
        {
            // The query has no WHERE, so callers append filters on alias cxo; when runondtk is
            // true the CaixaId column is the literal 0 instead of fin05_id.
            return $"SELECT {(!runondtk ? "cxo.fin05_id" : "0")} CaixaId, " +
                $"cxo.fin28_id Id, cxo.fin28_datahora DataHora, cxo.fin28_observacao Observacao, " + 
                $"cxo.seg02_id UsuarioId , UPPER(us.seg02_login) UsuarioNome " +
                $"FROM dbo.[fin28_caixas-observacoes] cxo " +
                $"INNER JOIN dbo.seg02_usuarios us ON us.seg02_id = cxo.seg02_id ";
        }
    }

}
