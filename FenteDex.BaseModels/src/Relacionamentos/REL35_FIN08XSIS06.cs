/*
 * Links a card by int key to a transaction by string key. GetSqlQuery returns SQL that selects
 * both keys from dbo.rel35_fin08xsis06, aliased to the property names.
 */
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL35_FIN08XSIS06 : EntityBase
    {
        public int CartaoId { get; set; }
        public string TransacaoId { get; set; }

        public virtual Cartao Cartao { get; set; }
        public virtual Transacao Transacao { get; set; }

        public static string GetSqlQuery()
        {
            return $@"SELECT rf.fin08_id CartaoId, rf.sis06_id TransacaoId FROM dbo.rel35_fin08xsis06 rf ";
        }
    }
}
