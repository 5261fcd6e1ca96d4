using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;
using System.Linq.Expressions;
using FenteDex.BaseModels.Produtos.Proxy;

namespace FenteDex.BaseModels.Financeiro
{
    public class CaixaVenda : EntityBase
    {
        /// <summary>
        /// Verifica se o caixa foi alterado caso tenha sido efetuado alguma venda, ou movimentação manual
        /// </summary>
        public bool Alterado { get; set; }

        /// <summary>
        /// Inforam se o caixa foi bloqueado por algum erro de integridade
        /// </summary>
        public bool Bloqueado { get; set; }

        /// <summary>
        /// Seleciona a data de fechamento do ultimo caixa
        /// </summary>
        public DateTime? DataFechamentoCaixaAnterior { get; set; }

        /// <summary>
        /// Informa se o caixa está em modo Edição
        /// </summary>
        public bool EmEdicao { get; set; } = false;

        /// <summary>
        /// Armazena a Id do caixa anterior
        /// </summary>
        public long IdCaixaAnterior { get; set; }

        /// <summary>
        /// Armazena a Id do proximo caixa
        /// </summary>
        public long IdProximoCaixa { get; set; }

        /// <summary>
        /// Observações na abertura e fechamento do caixa
        /// </summary>
        public ICollection<CaixaObservacao> Observacoes { get; set; }

        /// <summary>
        /// Código do operador
        /// </summary>
        public string OperadorCodigo { get; set; }

        /// <summary>
        /// Nome do operador
        /// </summary>
        public string OperadorNome { get; set; }

        /// <summary>
        /// Código do PDV
        /// </summary>
        public string PDVCodigo { get; set; }

        /// <summary>
        /// Informações sobre as entradas e saidas de produtos do caixa
        /// </summary>
        public ICollection<ProdutoData> ProdutosData { get; set; }

        #region EntityBase
        public long Id { get; set; } = 0;
        public DateTime DataAbertura { get; set; }
        public DateTime? DataConciliacao { get; set; }
        public DateTime? DataFechamento { get; set; }
        public string DestinoRegistro { get; set; }
        public string DtkId { get; set; }
        public string DtkStamp { get; set; }
        public Guid EmpresaId { get; set; }
        public bool FechamentoCaixaCego { get; set; }
        public Guid OperadorId { get; set; }
        public string OrigemRegistro { get; set; }
        public int? PDVId { get; set; }
        public decimal SaldoAbertura { get; set; }
        public decimal SaldoCaixa { get; set; }
        public decimal TotalEntradas { get; set; }
        public decimal TotalSaidas { get; set; }
        public string TipoAlteracaoCaixa { get; set; }
        public string TipoCaixa { get; set; }
        public int Turno { get; set; }
        public Guid? UsuarioIdConciliacao { get; set; }
        #endregion

        /// <summary>
        /// Informações de emissão de Documentos de venda
        /// </summary>
        public virtual ICollection<DVInformacao> DVInformacoes { get; set; }

        /// <summary>
        /// Informações da empresa
        /// </summary>
        public virtual Entidade Empresa { get; set; }

        /// <summary>
        /// Informações de lançamentos no caixa
        /// </summary>
        public virtual ICollection<CaixaVendaLancamento> Lancamentos { get; set; }

        /// <summary>
        /// Informações sobre totalizações
        /// </summary>
        public virtual ICollection<CaixaVendaTotal> Totais { get; set; }

        /// <summary>
        /// Informações sobre o operador
        /// </summary>
        public virtual Entidade Operador { get; set; }

        /// <summary>
        /// Informações sobre o PDV
        /// </summary>
        public virtual PDV PDV { get; set; }

        /// <summary>
        /// Leituras de combustíveis
        /// </summary>
        public virtual ICollection<CaixaVendaLeituradeCombustivel> LeiturasCombustiveis { get; set; }

        /// <summary>
        /// Informações consold usuario de conciliação
        /// </summary>
        public virtual Usuario UsuarioConciliacao { get; set; }

        public static string GetSqlQuery(bool runondtk = false, string produtosdata = "")
        {
            // In DTK mode the Id is 0 and DtkId is "fin05_id:empresaid", matching the composite
            // form used by the other finance models.
            string fonte = @"SELECT " +
                (!runondtk ? "fc.fin05_id" : "0") + " Id, " +
                (!runondtk ? "fc.fin05_dtkid" : "CONCAT(fc.fin05_id, ':', fc.ent01_empresaid)") + " DtkId, " +
                "fc.fin05_datahoraabertura DataAbertura, " +
                "fc.fin05_datahoraconciliacao DataConciliacao, " +
                "fc.fin05_datahorafechamento DataFechamento, " +
                "(SELECT TOP(1) fcAnt.fin05_datahorafechamento FROM dbo.fin05_caixas fcAnt WHERE fcAnt.ent01_empresaid = fc.ent01_empresaid " +
                "AND fcAnt.fin05_datahoraabertura < fc.fin05_datahoraabertura AND fcAnt.fin05_tipocaixa = fc.fin05_tipocaixa " +
                "ORDER BY fcAnt.fin05_datahoraabertura DESC) DataFechamentoCaixaAnterior, " +
                "fc.fin05_destinoregistro DestinoRegistro, 1 EmEdicao, " +
                "fc.ent01_empresaid EmpresaId, " +
                "fc.fin05_fechamentocaixacego FechamentoCaixaCego, " +
                "(SELECT TOP(1) fcAnt.fin05_id FROM dbo.fin05_caixas fcAnt WHERE fcAnt.ent01_empresaid = fc.ent01_empresaid AND fcAnt.fin05_datahoraabertura < fc.fin05_datahoraabertura AND fcAnt.fin05_tipocaixa = fc.fin05_tipocaixa " +
                "ORDER BY fcAnt.fin05_datahoraabertura DESC) IdCaixaAnterior, " +
                "(SELECT TOP(1) fcPrx.fin05_id FROM dbo.fin05_caixas fcPrx WHERE fcPrx.ent01_empresaid = fc.ent01_empresaid AND fcPrx.fin05_datahoraabertura > fc.fin05_datahoraabertura AND fcPrx.fin05_tipocaixa = fc.fin05_tipocaixa " +
                "ORDER BY fcPrx.fin05_datahoraabertura ASC) IdProximoCaixa, " +
                $"({CaixaVendaLancamento.GetSqlQuery(runondtk)} WHERE fcl.fin05_id = fc.fin05_id FOR JSON PATH) Lancamentos, " +
                $"({CaixaVendaLeituradeCombustivel.GetSqlQuery(runondtk)} WHERE vlclc.CaixaId = fc.fin05_id ORDER BY vlclc.BicoNumero FOR JSON PATH) LeiturasCombustiveis, " +
                $"({CaixaObservacao.GetSqlQuery(runondtk)} WHERE cxo.fin05_id = fc.fin05_id FOR JSON PATH) Observacoes, " +
                "ee.ent01_codigo OperadorCodigo, " +
                "fc.ent01_operadorid OperadorId, " +
                "ee.ent01_nome OperadorNome, " +
                "fc.fin05_origemregistro OrigemRegistro, " +
                "fc.cad05_id PDVId" +
                $"{produtosdata}" +
                ", fc.fin05_saldoabertura SaldoAbertura, " +
                "fc.fin05_saldocaixa SaldoCaixa, " +
                $"({CaixaVendaTotal.GetSqlQuery(runondtk)} WHERE fct.fin05_id = fc.fin05_id FOR JSON PATH) Totais, " +
                "fc.fin05_totalentradas TotalEntradas, " +
                "fc.fin05_totalsaidas TotalSaidas, " +
                "fc.fin05_tipoalteracaocaixa TipoAlteracaoCaixa, " +
                "fc.fin05_tipocaixa TipoCaixa, " +
                "0 TotalEntradasInformado, " +
                "fc.fin05_turno Turno, " +
                "fc.seg02_id_conciliacao UsuarioIdConciliacao " +
                "FROM dbo.fin05_caixas fc " +
                "INNER JOIN dbo.ent01_entidades ee ON ee.ent01_id = fc.ent01_operadorid ";

            // There is no WHERE clause; callers filter on the alias fc.
            return fonte;
        }
    }
}
