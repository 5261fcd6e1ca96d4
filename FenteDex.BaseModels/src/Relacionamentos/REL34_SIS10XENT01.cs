/*
 * Stores a company's establishment code for a card import parameter set. GetSqlQuery returns SQL
 * that reads the company key, parameter key and code from dbo.rel34_sis10Xent01, aliased to the
 * property names, with no join or filter.
 */
using System;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL34_SIS10XENT01 : EntityBase
    {
        public Guid EmpresaId { get; set; }
        public int ParametroImportacaoCartaoId { get; set; }
        public string CodigoEstabelecimento { get; set; }

        public virtual Entidade Empresa { get; set; }
        public virtual ParametroImportacaoCartao ParametroImportacaoCartao { get; set; }

        public static string GetSqlQuery()
        {
            return $@"SELECT rsx.ent01_id EmpresaId, rsx.sis10_id ParametroImportacaoCartaoId, rsx.rel34_codigoestabelecimento CodigoEstabelecimento FROM dbo.rel34_sis10Xent01 rsx ";
        }
    }
}
