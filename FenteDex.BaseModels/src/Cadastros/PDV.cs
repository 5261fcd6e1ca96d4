/*
 * Point-of-sale terminal entity that holds sale, printing and fiscal-series settings, links to its
 * company, stock, client, parameters and TEF networks, and the SQL that loads it. GetSqlQuery
 * reads scalar columns directly. It builds Client, Parametros and RedesTEF from correlated
 * subqueries returned as JSON, by formatting the SQL of those three types into one template.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros
{
    public class PDV : EntityBase
    {
        public int Id { get; set; }
        public bool AtivaCheckout { get; set; }
        public bool AtivaConsumacao { get; set; }
        public bool AtivaGaveta { get; set; }
        public bool AtivaSolicitacaoCPF { get; set; }
        public bool AtivarVendaMista { get; set; }
        public bool BloquearVendaSemEstoque { get; set; }
        public string BuildPos { get; set; }
        /// <summary>
        /// Maps sis03_id, the same column the Client subquery is correlated on.
        /// </summary>
        public string ClientId { get; set; }
        public string Codigo { get; set; }
        public bool Desativado { get; set; }
        public string Descricao { get; set; }
        public string DtkId { get; set; }
        public string DtkStamp { get; set; }
        /// <summary>
        /// Loaded from ent01_empresaid and paired with the Empresa navigation.
        /// </summary>
        public Guid EmpresaId { get; set; }
        /// <summary>
        /// Nullable, so a terminal can be saved with no stock linked.
        /// </summary>
        public Guid? EstoqueId { get; set; }
        public bool FechamentoVendaRapida { get; set; }
        public string ImpressaoDFe { get; set; }
        public string ImpressaoFechamentoCaixa { get; set; }
        public string ImpressaoPromissoria { get; set; }
        public string ImpressaoTicketCozinha { get; set; }
        public string ImpressaoTicketTEF { get; set; }
        public string ImpressaoTicketVenda { get; set; }
        public string ImpressaoVendaComplementar { get; set; }
        public string JsonConfigPos { get; set; }
        public int NumeroViasImpressaoRequisicao { get; set; }
        public bool PermitirViasImpressaoRequisicao { get; set; }
        public bool PermitirMultiplosCaixas { get; set; }
        public bool PermitirPlanoDeContasDespesa { get; set; }
        public string SerieNFCe { get; set; }
        public string SerieNFe { get; set; }
        public string TransacaoId { get; set; }
        public string TransmissaoTipo { get; set; }
        public string TipoImpressaoVendaComplementar { get; set; }
        public Boolean UtilizarTEF { get; set; }
        /// <summary>
        /// Terminal settings the POS reads (PosCardRepository); no column holds them.
        /// </summary>
        [NotMapped] public DateTime DataInclAlter { get; set; }
        [NotMapped] public bool LiberaVendaSemPagamento { get; set; }
        [NotMapped] public bool BloqueiaTecladoEPerifericos { get; set; }
        public virtual Client Client { get; set; }
        public virtual Entidade Empresa { get; set; }
        public virtual Estoque Estoque { get; set; }
        /// <summary>
        /// GetSqlQuery fills this from a subquery without WITHOUT_ARRAY_WRAPPER, so it arrives as a
        /// JSON array.
        /// </summary>
        public virtual ICollection<PDVParametro> Parametros { get; set; }
        /// <summary>
        /// Loaded through the rc subquery, where FOR JSON PATH gives one array element per link row
        /// for this terminal.
        /// </summary>
        public virtual ICollection<REL06_CAD05xAUX13> RedesTEF { get; set; }
        /// <summary>
        /// Returns the unfiltered SELECT over dbo.cad05_pdvs. It ends at alias cp with no trailing
        /// space, so an appended WHERE must start with whitespace. DtkId, DtkStamp and the
        /// NotMapped properties have no column in it.
        /// </summary>
        public static string GetSqlQuery()
        {
            // Placeholders {0}, {1} and {2} take the Client, PDVParametro and REL06_CAD05xAUX13
            // queries, which must alias their tables as sc, cps and rc for the WHERE clauses here.
            // Client is wrapped in JSON_QUERY with WITHOUT_ARRAY_WRAPPER to nest one object, while
            // Parametros and RedesTEF come back as JSON array text.
            string sql = @"SELECT cp.cad05_id Id
                                , cp.cad05_ativacheckout AtivaCheckout
                                , cp.cad05_ativaconsumacao AtivaConsumacao
                                , cp.cad05_ativagaveta AtivaGaveta
                                , cp.cad05_ativasolicitacaocpf AtivaSolicitacaoCPF
                                , cp.cad05_ativarvendamista AtivarVendaMista
                                , cp.cad05_bloquearvendasemestoque BloquearVendaSemEstoque
                                , cp.cad05_buildpos BuildPos
                                , JSON_QUERY(({0} WHERE sc.sis03_id = cp.sis03_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Client
                                , cp.sis03_id ClientId
                                , cp.cad05_codigo Codigo
                                , cp.cad05_desativado Desativado
                                , cp.cad05_descricao Descricao
                                , cp.ent01_empresaid EmpresaId
                                , cp.est01_id EstoqueId
                                , cp.cad05_fechamentovendarapida FechamentoVendaRapida
                                , cp.cad05_impressaodfe ImpressaoDFe
                                , cp.cad05_impressaofechamentocaixa ImpressaoFechamentoCaixa
                                , cp.cad05_impressaopromissoria ImpressaoPromissoria
                                , cp.cad05_impressaoticketcozinha ImpressaoTicketCozinha
                                , cp.cad05_impressaotickettef ImpressaoTicketTEF
                                , cp.cad05_impressaoticketvenda ImpressaoTicketVenda
                                , cp.cad05_impressaovendacomplementar ImpressaoVendaComplementar
                                , cp.cad05_jsonconfigpos JsonConfigPos
                                , cp.cad05_numeroviasimpressaorequisicao NumeroViasImpressaoRequisicao
                                , ({1} WHERE cps.cad05_id = cp.cad05_id FOR JSON PATH) Parametros
                                , cp.cad05_permitirviasimpressaorequisicao PermitirViasImpressaoRequisicao
                                , cp.cad05_permitirmultiploscaixas PermitirMultiplosCaixas
                                , cp.cad05_permitirplanodecontasdespesa PermitirPlanoDeContasDespesa
                                , ({2} WHERE rc.cad05_id = cp.cad05_id FOR JSON PATH) RedesTEF
                                , cp.cad05_nfceserie SerieNFCe
                                , cp.cad05_nfeserie SerieNFe
                                , cp.sis06_id TransacaoId
                                , cp.cad05_transmissaotipo TransmissaoTipo
                                , cp.cad05_tipoimpressaovendacomplementar TipoImpressaoVendaComplementar
                                , cp.cad05_utilizartef UtilizarTEF
                                FROM dbo.cad05_pdvs cp";

            // string.Format fills the three placeholders in order, so any literal brace added to
            // the SQL above must be doubled or Format throws a FormatException.
            return string.Format(sql, Client.GetSqlQuery(), PDVParametro.GetSqlQuery(), REL06_CAD05xAUX13.GetSqlQuery());
        }
    }
}
