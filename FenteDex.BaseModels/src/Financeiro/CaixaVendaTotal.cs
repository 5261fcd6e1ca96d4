/*
 * Represents one total line of a caixa, per entry type and operator, comparing the computed value
 * with the informed value and carrying the action settings of its entry type. GetSqlQuery builds
 * the base SELECT joining the totals table to the entry types and the operator entity, and embeds
 * the CaixaVendaTotalEvento query as a correlated subquery so each row carries its events as a
 * JSON array. Both queries receive the same runondtk flag.
 */
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Financeiro
{
    public class CaixaVendaTotal : EntityBase
    {
        ///// Declaraçao dos objetos de transientes
        public string Acao { get; set; }

        public string AcaoCTX { get; set; }

        public int AcaoCTXLevel { get; set; }

        public virtual ICollection<CaixaVendaTotalEvento> Eventos { get; set; }

        public string OperadorCodigo { get; set; }

        public string OperadorNome { get; set; }

        public bool PermiteLancamentoCego { get; set; }

        public decimal ValorDiferenca { get; set; }

        ///// Declaração das propriedades persistentes

        public long CaixaId { get; set; }

        public string Id { get; set; }

        public System.Guid? OperadorId { get; set; }

        public string TipoId { get; set; }

        public System.DateTime? DataAlteracao { get; set; }

        public string Descricao { get; set; }

        public bool CompoemTotal { get; set; }

        public string Observacao { get; set; }

        public int Ordem { get; set; }

        public int Quantidade { get; set; }

        public System.Guid? UsuarioAlteracaoId { get; set; }

        public decimal Valor { get; set; }

        public decimal ValorInformado { get; set; }

        public decimal? ValorOriginal { get; set; }

        ///// Declaração das propriedades EF
        public virtual CaixaVenda CaixaVenda { get; set; }

        public virtual Entidade Operador { get; set; }

        public virtual TPLancamentoCaixa TipoLancamento { get; set; }

        public static string GetSqlQuery(bool runondtk)
        {
            // Acao is chosen by fin05_tipocaixa: 'V' takes tip10_acao, any other value takes
            // tip10_acaotesouraria.
            return $"SELECT {(!runondtk ? "fct.fin05_id" : "0")} CaixaId, fct.fin06_id Id, " +
                $"fct.ent01_operadorid OperadorId, fct.tip10_id TipoId, " +
                $"IIF(fc.fin05_tipocaixa = 'V', tl.tip10_acao, tl.tip10_acaotesouraria) Acao, " +
                $"tl.tip10_acaoctx AcaoCTX, " +
                $"fct.fin06_descricao Descricao, tl.tip10_compoemtotal CompoemTotal, " +
                $"(" + CaixaVendaTotalEvento.GetSqlQuery(runondtk) + 
                $" WHERE fcte.fin05_id = fct.fin05_id AND fcte.fin06_id = fct.fin06_id " +
                $"AND fcte.ent01_operadorid = fct.ent01_operadorid FOR JSON PATH) Eventos, " +
                $"ee.ent01_codigo OperadorCodigo, " +
                $"ee.ent01_nome OperadorNome, " +
                $"fct.fin06_ordem Ordem, " +
                $"tl.tip10_permitelancamentocego PermiteLancamentoCego, " +
                $"fct.fin06_quantidade Quantidade, " +
                $"fct.fin06_valor Valor, " +
                $"fct.fin06_valorInformado ValorInformado , " +
                $"ROUND((fct.fin06_valorInformado - fct.fin06_valor),2) ValorDiferenca " +
                $"FROM dbo.[fin06_caixas-totais] fct  " +
                $"INNER JOIN tip10_lancamentoscaixa tl ON tl.tip10_id = fct.tip10_id " +
                $"INNER JOIN ent01_entidades ee ON ee.ent01_id = fct.ent01_operadorid ";
        }
    }
}
