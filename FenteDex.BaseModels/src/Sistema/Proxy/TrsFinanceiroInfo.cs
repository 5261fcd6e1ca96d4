/*
 * Describes one financial transaction: the header TrsFinanceiroInfo carries ids, dates, amounts,
 * flags and history, and holds sequences of Lancamentos, MovimentosCC, Pagamentos, Trocos and
 * Faturas. TrsFinanceiroFatura, TrsFinanceiroLancamento, TrsFinanceiroInfoPagamento and
 * TrsFinanceiroInfoTroco are the item shapes for those sequences, each pointing at current
 * accounts or financial documents by id. Only Faturas starts as an empty list; the other sequences
 * start null until assigned.
 */
namespace FenteDex.BaseModels.Sistema.Proxy
{
    using System;
    using System.Collections.Generic;
    using FenteDex.BaseModels.Financeiro;
    using FenteDex.Library.BaseObjects;

    public partial class TrsFinanceiroInfo : EntityProxyBase
    {
        private string _id;
        public string Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        private string _clienteCodigo;
        public string ClienteCodigo
        {
            get { return this._clienteCodigo; }
            set { this._clienteCodigo = value; }
        }

        /// <summary>
        /// ContaCorrenteCodigo and ContaCorrenteDescricao are strings held next to ContaCorrenteId;
        /// nothing here keeps the three in step.
        /// </summary>
        private string _contaCorrenteCodigo;
        public string ContaCorrenteCodigo
        {
            get { return this._contaCorrenteCodigo; }
            set { this._contaCorrenteCodigo = value; }
        }

        private string _contaCorrenteDescricao;
        public string ContaCorrenteDescricao
        {
            get { return this._contaCorrenteDescricao; }
            set { this._contaCorrenteDescricao = value; }
        }

        /// <summary>
        /// Nullable, so a transaction with no current account reads as null; TrsFinanceiroFatura
        /// below holds its ContaCorrenteId as a plain int instead.
        /// </summary>
        private int? _contaCorrenteId;
        public int? ContaCorrenteId
        {
            get { return this._contaCorrenteId; }
            set { this._contaCorrenteId = value; }
        }

        /// <summary>
        /// Both dates are non-nullable, so an unset one reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        private DateTime _dataHoraMovimento;
        public DateTime DataHoraMovimento
        {
            get { return this._dataHoraMovimento; }
            set { this._dataHoraMovimento = value; }
        }

        private DateTime _dataVencimento;
        public DateTime DataVencimento
        {
            get { return this._dataVencimento; }
            set { this._dataVencimento = value; }
        }

        private Guid _empresaId;
        public Guid EmpresaId
        {
            get { return this._empresaId; }
            set { this._empresaId = value; }
        }

        private Guid _entidadeId;
        public Guid EntidadeId
        {
            get { return this._entidadeId; }
            set { this._entidadeId = value; }
        }

        /// <summary>
        /// GeraFinanceiro and GerarNF are plain flags; this class acts on neither and leaves that
        /// to whoever reads the object.
        /// </summary>
        private bool _geraFinanceiro;
        public bool GeraFinanceiro
        {
            get { return this._geraFinanceiro; }
            set { this._geraFinanceiro = value; }
        }

        private bool _gerarNF;
        public bool GerarNF
        {
            get { return this._gerarNF; }
            set { this._gerarNF = value; }
        }

        private string _historico;
        public string Historico
        {
            get { return this._historico; }
            set { this._historico = value; }
        }

        private string _origem;
        public string Origem
        {
            get { return this._origem; }
            set { this._origem = value; }
        }

        private bool _selecionado;
        public bool Selecionado
        {
            get { return this._selecionado; }
            set { this._selecionado = value; }
        }

        private string _transacaoId;
        public string TransacaoId
        {
            get { return this._transacaoId; }
            set { this._transacaoId = value; }
        }

        private Guid _usuarioId;
        public Guid UsuarioId
        {
            get { return this._usuarioId; }
            set { this._usuarioId = value; }
        }

        /// <summary>
        /// Valor and ValorTotal are independent decimals; ValorTotal is not computed from Valor,
        /// the payments or the invoices here, so a caller must set both.
        /// </summary>
        private decimal _valor;
        public decimal Valor
        {
            get { return this._valor; }
            set { this._valor = value; }
        }

        private decimal _valorTotal;
        public decimal ValorTotal
        {
            get { return this._valorTotal; }
            set { this._valorTotal = value; }
        }

        private string _vendaId;
        public string VendaId
        {
            get { return this._vendaId; }
            set { this._vendaId = value; }
        }
        /// <summary>
        /// Enumerating Lancamentos, MovimentosCC, Pagamentos or Trocos on a new instance throws a
        /// NullReferenceException, since none of them has an initialiser.
        /// </summary>
        public IEnumerable<TrsFinanceiroLancamento> Lancamentos { get; set; }

        public IEnumerable<MovimentacaoCC> MovimentosCC { get; set; }

        public IEnumerable<TrsFinanceiroInfoPagamento> Pagamentos { get; set; }

        public IEnumerable<TrsFinanceiroInfoTroco> Trocos { get; set; }

        /// <summary>
        /// Typed as IEnumerable but initialised with a List, so a caller that needs Add must assign
        /// its own list or cast.
        /// </summary>
        public IEnumerable<TrsFinanceiroFatura> Faturas { get; set; } = new List<TrsFinanceiroFatura>();
    }

    public partial class TrsFinanceiroFatura : EntityProxyBase
    {
        /// <summary>
        /// Links an invoice amount to a current account by int id and to a financial document info
        /// record by long id.
        /// </summary>
        private int _contaCorrenteId;
        public int ContaCorrenteId
        {
            get { return this._contaCorrenteId; }
            set { this._contaCorrenteId = value; }
        }

        private long _documentoFinanceiroInfoId;
        public long DocumentoFinanceiroInfoId
        {
            get { return this._documentoFinanceiroInfoId; }
            set { this._documentoFinanceiroInfoId = value; }
        }

        private decimal _valor;
        public decimal Valor
        {
            get { return this._valor; }
            set { this._valor = value; }
        }
    }

    public partial class TrsFinanceiroLancamento : EntityProxyBase
    {
        /// <summary>
        /// Each entry keeps its own EmpresaId and TransacaoId, held apart from the header; nothing
        /// here checks that they match the header's values.
        /// </summary>
        private long _id;
        public long Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// Three non-nullable dates, so any left unset read as DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _dataLancamento;
        public DateTime DataLancamento
        {
            get { return this._dataLancamento; }
            set { this._dataLancamento = value; }
        }

        private DateTime _dataMovimento;
        public DateTime DataMovimento
        {
            get { return this._dataMovimento; }
            set { this._dataMovimento = value; }
        }

        private DateTime _dataPagamento;
        public DateTime DataPagamento
        {
            get { return this._dataPagamento; }
            set { this._dataPagamento = value; }
        }

        private Guid _empresaId;
        public Guid EmpresaId
        {
            get { return this._empresaId; }
            set { this._empresaId = value; }
        }

        /// <summary>
        /// Estornado is a flag only; Valor and Taxa are not altered when it is set.
        /// </summary>
        private bool _estornado;
        public bool Estornado
        {
            get { return this._estornado; }
            set { this._estornado = value; }
        }

        private decimal _taxa;
        public decimal Taxa
        {
            get { return this._taxa; }
            set { this._taxa = value; }
        }

        private string _tipoLancamentoId;
        public string TipoLancamentoId
        {
            get { return this._tipoLancamentoId; }
            set { this._tipoLancamentoId = value; }
        }

        private string _transacaoId;
        public string TransacaoId
        {
            get { return this._transacaoId; }
            set { this._transacaoId = value; }
        }

        private decimal _valor;
        public decimal Valor
        {
            get { return this._valor; }
            set { this._valor = value; }
        }

        /// <summary>
        /// Neither collection has an initialiser, so both are null on a new entry.
        /// </summary>
        public ICollection<TituloFinanceiroLancamentoNegociacao> Negociacao { get; set; }

        public ICollection<TituloFinanceiro> Titulos { get; set; }
    }

    public partial class TrsFinanceiroInfoPagamento
    {
        /// <summary>
        /// Int id with an optional long link to a financial document info record;
        /// DocumentoFinanceiroInfoId is nullable while DocumentoFinanceiroId is a string.
        /// </summary>
        public int Id { get; set; }

        public string DocumentoFinanceiroId { get; set; }

        public long? DocumentoFinanceiroInfoId { get; set; }

        public string Numero { get; set; }

        public string OrigemId { get; set; }

        public string Tipo { get; set; }

        public decimal Valor { get; set; }

        /// <summary>
        /// Navigation object beside the id fields; setting one does not set the others.
        /// </summary>
        public FinanceiroDocumentoInfo DocumentoFinanceiroInfo { get; set; }
    }

    public partial class TrsFinanceiroInfoTroco
    {
        /// <summary>
        /// Tied to an information record by a non-nullable long InformacaoId and to a current
        /// account by int ContaCorrenteId; the document links are optional.
        /// </summary>
        public int Id { get; set; }

        public long InformacaoId { get; set; }

        public int ContaCorrenteId { get; set; }

        public string DocumentoFinanceiroId { get; set; }

        public long? DocumentoFinanceiroInfoId { get; set; }

        public string OrigemId { get; set; }

        /// <summary>
        /// Plain decimal with no sign check, so negative values are stored as given.
        /// </summary>
        public decimal Valor { get; set; }

        public FinanceiroDocumentoInfo DocumentoFinanceiroInfo { get; set; }
    }
}
