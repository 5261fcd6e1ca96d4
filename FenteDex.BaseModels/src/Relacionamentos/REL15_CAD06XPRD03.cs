/*
 * Links a product group to a PDV parameter set by int keys. GetSqlQuery returns SQL that reads
 * both keys from dbo.rel15_cad06xprd03, aliased to the property names, with no filter.
 */
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Produtos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL15_CAD06XPRD03 : EntityBase
    {
        public int GrupoId { get; set; }
        public int PDVParametroId { get; set; }

        public virtual GrupoProduto Grupo { get; set; }
        public virtual PDVParametro PDVParametro { get; set; }
        public static string GetSqlQuery()
        {
            return $@"SELECT rc.prd03_id GrupoId, rc.cad06_id PDVParametroId FROM dbo.rel15_cad06xprd03 rc ";
        }
    }
}
