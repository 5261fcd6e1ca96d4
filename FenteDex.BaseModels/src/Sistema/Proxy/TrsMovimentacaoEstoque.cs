/*
 * Describes stock movements: TrsMovimentacaoEstoqueInfo is a header with id, time, company and
 * history that holds a sequence of TrsMovimentacaoEstoque items. Each item names a product and
 * quantity, optional stock and volume ids, and the flags GeraEstoque, GeraCusto and
 * GeraFinanceiro. The header constructor starts the sequence as an empty list, and the item
 * constructors fill only some fields, leaving the rest at their defaults.
 */
namespace FenteDex.BaseModels.Sistema.Proxy
{
    using System;
    using System.Collections.Generic;
    using FenteDex.Library.BaseObjects;

    public partial class TrsMovimentacaoEstoqueInfo : EntityProxyBase
    {
        /// <summary>
        /// With an empty List here, enumerating Movimentacoes right after construction yields
        /// nothing instead of throwing; the property is typed IEnumerable, so adding needs a new
        /// list or a cast.
        /// </summary>
        public TrsMovimentacaoEstoqueInfo()
        {
            Movimentacoes = new List<TrsMovimentacaoEstoque>();
        }

        private string _id;
        public string Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        private DateTime _dataHoraMovimento;
        public DateTime DataHoraMovimento
        {
            get { return this._dataHoraMovimento; }
            set { this._dataHoraMovimento = value; }
        }

        private Guid _empresaId;
        public Guid EmpresaId
        {
            get { return this._empresaId; }
            set { this._empresaId = value; }
        }

        private string _historico;
        public string Historico
        {
            get { return this._historico; }
            set { this._historico = value; }
        }

        public IEnumerable<TrsMovimentacaoEstoque> Movimentacoes { get; set; }
    }

    public partial class TrsMovimentacaoEstoque : EntityProxyBase
    {
        /// <summary>
        /// Leaves every field at its default: false for all three flags, 0 for product and
        /// quantity, and null for both optional ids.
        /// </summary>
        public TrsMovimentacaoEstoque()
        {
        }

        /// <summary>
        /// Sets product, quantity and GeraEstoque only; GeraCusto and GeraFinanceiro stay false,
        /// and EstoqueId and VolumeId stay null.
        /// </summary>
        public TrsMovimentacaoEstoque(int produtoid, decimal quantidade, bool geraestoque)
        {
            GeraEstoque = geraestoque;
            ProdutoId = produtoid;
            Quantidade = quantidade;
        }

        /// <summary>
        /// Same as the three-argument form plus the stock and volume ids, which may be null; the
        /// cost and financial flags still start false.
        /// </summary>
        public TrsMovimentacaoEstoque(int produtoid, decimal quantidade, bool geraestoque, Guid? estoqueid, Guid? volumeid)
        {
            ProdutoId = produtoid;
            GeraEstoque = geraestoque;
            Quantidade = quantidade;
            EstoqueId = estoqueid;
            VolumeId = volumeid;
        }

        private Guid? _estoqueId;
        public Guid? EstoqueId
        {
            get { return this._estoqueId; }
            set { this._estoqueId = value; }
        }

        private bool _geraCusto;
        public bool GeraCusto
        {
            get { return this._geraCusto; }
            set { this._geraCusto = value; }
        }

        private bool _geraEstoque;
        public bool GeraEstoque
        {
            get { return this._geraEstoque; }
            set { this._geraEstoque = value; }
        }

        private bool _geraFinanceiro;
        public bool GeraFinanceiro
        {
            get { return this._geraFinanceiro; }
            set { this._geraFinanceiro = value; }
        }

        private int _produtoId;
        public int ProdutoId
        {
            get { return this._produtoId; }
            set { this._produtoId = value; }
        }

        /// <summary>
        /// Decimal quantity with no sign or zero check, so zero and negative amounts are stored as
        /// given.
        /// </summary>
        private decimal _quantidade;
        public decimal Quantidade
        {
            get { return this._quantidade; }
            set { this._quantidade = value; }
        }

        private Guid? _volumeId;
        public Guid? VolumeId
        {
            get { return this._volumeId; }
            set { this._volumeId = value; }
        }
    }
}
