/*
 * Defines the data shapes for a cash register's detailed entries. TituloNegociacao and
 * CaixaLeituraCombustivelPendencia are standalone proxy rows: one holds a title's payment details,
 * the other a fuel product's volume mismatch. The abstract LancamentoCaixaBase carries the fields
 * every entry kind shares: id, date and time as text, operator, type, transaction, check state,
 * and current and original values. Each Lancamento subclass adds only the fields of its own kind,
 * and no class here holds logic.
 */
using System;
using System.Linq;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Payment details of one negotiated title: card brand and description, authorization, NSU,
    /// payment type, Percentual and the total.
    /// </summary>
    public class TituloNegociacao : EntityProxyBase
    {
        #region Propriedades
        public long Id { get; set; }

        public string Autorizacao { get; set; }

        public DateTime DataPagamento { get; set; }

        public long? DocumentoInfoId { get; set; }

        public string CartaoBandeiraDFe { get; set; }

        public string CartaoDescricao { get; set; }

        public string NSU { get; set; }

        public decimal Percentual { get; set; }

        public string TipoPagamentoDFe { get; set; }

        public decimal ValorTotal { get; set; }
        #endregion
    }

    /// <summary>
    /// Per-product row setting VolumeAbastecido beside VolumeVendido, with DiferenciaVolume,
    /// TotalDiferenca and VPL stored as given.
    /// </summary>
    public class CaixaLeituraCombustivelPendencia : EntityProxyBase
    {
        #region Properties & Lookup

        public int ProdutoId { get; set; }

        public decimal DiferenciaVolume { get; set; }

        public string ProdutoDescricao { get; set; }

        public decimal TotalDiferenca { get; set; }

        public decimal VPL { get; set; }

        public decimal VolumeAbastecido { get; set; }

        public decimal VolumeVendido { get; set; }

        #endregion
    }

    /// <summary>
    /// Abstract, so only subclasses are created, and any property added here appears on every entry
    /// kind.
    /// </summary>
    public abstract class LancamentoCaixaBase : EntityBase
    {
        #region Propriedades Comuns a todos os lancamentos
        public long Id { get; set; }
        public int Abastecimento { get; set; }
        public int AcaoCTXLevel { get; set; }
        public int AlteradoManutencaoCaixa { get; set; }
        /// <summary>
        /// Checked and AlteradoManutencaoCaixa are int rather than bool.
        /// </summary>
        public int Checked { get; set; }
        public DateTime? ConferenciaData { get; set; }
        public string ConferenciaUsuario { get; set; }
        /// <summary>
        /// Data and Hora are strings, not DateTime, so comparing or sorting by them follows text
        /// order, while ConferenciaData is a nullable DateTime.
        /// </summary>
        public string Data { get; set; }
        public string Funcionario { get; set; }
        public string Hora { get; set; }
        public long ItemId { get; set; }
        public string Observacao { get; set; }
        public string TipoId { get; set; }
        public string TransacaoId { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorOriginal { get; set; }
        #endregion
    }

    /// <summary>
    /// Fuel entry with nozzle number and description, Encerrante, Quantidade, ValorCusto and VPL.
    /// </summary>
    public class LancamentoAbastecimento : LancamentoCaixaBase
    {
        #region Propriedades
        public string BicoDescricao { get; set; }
        public string BicoNumero { get; set; }
        public decimal Encerrante { get; set; }
        public decimal Quantidade { get; set; }
        public string Tipo { get; set; }
        public string Transacao { get; set; }
        public decimal ValorCusto { get; set; }
        public decimal VPL { get; set; }
        #endregion  
        
    }

    /// <summary>
    /// Entry with a Controle number, description, Tipo and a ValorItem next to the inherited Valor.
    /// </summary>
    public class LancamentoAscDes : LancamentoCaixaBase
    {
        #region Propriedades
        public long Controle { get; set; }
        public string Descricao { get; set; }
        public string Tipo { get; set; }
        public decimal ValorItem { get; set; }
        #endregion
    }

    /// <summary>
    /// Cheque entry in which DocFId is a string and DocFinId a long, with an optional Vencimento.
    /// </summary>
    public class LancamentoCheque : LancamentoCaixaBase
    {
        #region Propriedades
        public string DocFId { get; set; }
        public long DocFinId { get; set; }
        public string DadosBancarios { get; set; }
        public string NumeroCheque { get; set; }
        public string Emitente { get; set; }
        public DateTime? Vencimento { get; set; }
        #endregion
    }

    /// <summary>
    /// Card entry with authorization, NSU, card, type and origin; Conciliacao is an int, not a
    /// flag.
    /// </summary>
    public class LancamentoCartao : LancamentoCaixaBase
    {
        #region Propriedades
        public string Autorizacao { get; set; }
        public string Cartao { get; set; }
        public int Conciliacao { get; set; }
        public string DocFId { get; set; }
        public string NSU { get; set; }
        public string Tipo { get; set; }
        public string TipoDescricao { get; set; }
        public string Origem { get; set; }
        #endregion 
    }

    public class LancamentoContaBancaria : LancamentoCaixaBase
    {
        #region Propriedades
        public string Conta { get; set; }
        public string Codigo { get; set; }
        public string DocFId { get; set; }
        #endregion       
        
    }

    /// <summary>
    /// Cash entry with code, operation type, history text and a Venda number.
    /// </summary>
    public class LancamentoDinheiro : LancamentoCaixaBase
    {
        #region Propriedades
        public string DocFId { get; set; }
        public string Codigo { get; set; }
        public string TipoOperacao { get; set; }
        public string Historico { get; set; }
        public int Venda { get; set; }
        #endregion
    }

    /// <summary>
    /// Pending-payment entry that keeps a CaixaLancamentoId beside the inherited Id. The Paga and
    /// Recebida classes below repeat this shape, each with its own info text.
    /// </summary>
    public class LancamentoPendenciaPagamento : LancamentoCaixaBase
    {
        #region Propriedades
        public long CaixaLancamentoId { get; set; }
        public string Codigo { get; set; }
        public string DocFId { get; set; }
        public string TipoOperacao { get; set; }
        public int Venda { get; set; }
        #endregion
    }
    public class LancamentoPix : LancamentoCaixaBase
    {
        #region Propriedades
        public string Autorizacao { get; set; }
        public string Conta { get; set; }
        public string DocFId { get; set; }
        public string Nome { get; set; }
        #endregion
    }

    /// <summary>
    /// Adds CaixaPagtoInfo text to the pending-payment fields.
    /// </summary>
    public class LancamentoPendenciaPagamentoPaga : LancamentoCaixaBase
    {
        #region Propriedades
        public long CaixaLancamentoId { get; set; }
        public string CaixaPagtoInfo { get; set; }
        public string Codigo { get; set; }
        public string DocFId { get; set; }
        public string TipoOperacao { get; set; }
        public int Venda { get; set; }

        #endregion        
    }

    /// <summary>
    /// Adds CaixaOrigemInfo and OrigemId to the pending-payment fields but has no Venda.
    /// </summary>
    public class LancamentoPendenciaPagamentoRecebida : LancamentoCaixaBase
    {
        #region Propriedades
        public long CaixaLancamentoId { get; set; }
        public string CaixaOrigemInfo { get; set; }
        public string Codigo { get; set; }
        public string DocFId { get; set; }
        public string OrigemId { get; set; }
        public string TipoOperacao { get; set; }
        #endregion      
    }

    /// <summary>
    /// Prepaid entry holding Limite, SaldoAtual and SaldoDisponivel as plain values, plus DocFinId
    /// and MovFId.
    /// </summary>
    public class LancamentoPrePagoVale : LancamentoCaixaBase
    {
        #region Propriedades
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public string DocFId { get; set; }
        public long DocFinId { get; set; }
        public decimal Limite { get; set; }
        public long MovFId { get; set; }
        public decimal SaldoAtual { get; set; }
        public decimal SaldoDisponivel { get; set; }
        public int Venda { get; set; }
        #endregion        
    }

    /// <summary>
    /// ValorUnitario, ValorAD and ValorTotal are stored separately, and nothing here derives
    /// ValorTotal from Quantidade.
    /// </summary>
    public class LancamentoProduto : LancamentoCaixaBase
    {
        #region Propriedades
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValorUnitario { get; set; }
        public decimal ValorAD { get; set; }
        public decimal ValorTotal { get; set; }
        #endregion
    }

    public class LancamentoRequisicao : LancamentoCaixaBase
    {
        #region Propriedades
        public string DocFId { get; set; }
        public string Conta { get; set; }
        public string Nome { get; set; }
        public string Fatura { get; set; }
        public string AssinaturaDigital { get; set; }
        #endregion                
    }

    /// <summary>
    /// Unlike LancamentoCheque, DocFId is a long here, so code treating both kinds alike cannot
    /// read it as the same type.
    /// </summary>
    public class LancamentoTrocaCheque : LancamentoCaixaBase
    {
        #region Propriedades
        public long DocFId { get; set; }
        public long DocFinId { get; set; }
        public string DadosBancarios { get; set; }
        public string Emitente { get; set; }
        public string NumeroCheque { get; set; }
        public DateTime? Vencimento { get; set; }
        #endregion
    }

    public class LancamentoTrocoCreditoPrePago : LancamentoCaixaBase
    {
        #region Propriedades
        public long CaixaId { get; set; }
        public string Cliente { get; set; }
        public string Ticket { get; set; }
        #endregion

    }

    /// <summary>
    /// Same fields as LancamentoPrePagoVale, plus Historico and TipoLancamento.
    /// </summary>
    public class LancamentoTituloTesouraria : LancamentoCaixaBase
    {
        #region Propriedades
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public string DocFId { get; set; }
        public long DocFinId { get; set; }
        public string Historico { get; set; }
        public decimal Limite { get; set; }
        public long MovFId { get; set; }
        public decimal SaldoAtual { get; set; }
        public decimal SaldoDisponivel { get; set; }
        public string TipoLancamento { get; set; }
        public int Venda { get; set; }
        #endregion
    }
}
