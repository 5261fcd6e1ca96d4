/*
 * Flat row type for listings. Deriving from ListBase lets it fill ODataSource<T>.Items or
 * TreeGridDataSource<T>.result. It carries nozzle, product, document, customer, seller and value
 * fields as plain auto-properties, with no validation and no values computed from one another.
 * Quantities and amounts are doubles, while the two Escala fields are ints beside them.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Library.DataObjects.MQProxys.Monitor
{
    public class AbastecimentoList : ListBase
    {
        /// <summary>
        /// Numeric key kept apart from the string Id below. Nothing in this class links the two.
        /// </summary>
        public long AbsId { get; set; }
        public string Id { get; set; }
        public string BicoCodigo { get; set; }
        public string BicoDescricao { get; set; }
        public string BicoEncerranteAnterior { get; set; }
        public string BicoId { get; set; }
        public string BicoNumero { get; set; }
        public string CodigoVenda { get; set; }
        public DateTime DataMovimento { get; set; }
        public string Descricao { get; set; }
        public long DocumentoVendaId { get; set; }
        public double Diferenca { get; set; }
        /// <summary>
        /// Typed as Guid, unlike the string BicoId and VendedorId, so a deserializer must supply a
        /// well-formed Guid for this field.
        /// </summary>
        public Guid EmpresaId { get; set; }
        public bool EncerranteDiferente { get; set; }
        public double EncerranteInicial { get; set; }
        public double EncerranteFinal { get; set; }
        public string EntidadeCpf { get; set; }
        public string EntidadeNome { get; set; }
        public int EscalaQuantidade { get; set; }
        public int EscalaValorUnitario { get; set; }
        public string Frentista { get; set; }
        public string IdentFid1 { get; set; }
        public string IdentFid2 { get; set; }
        public string Matricula { get; set; }
        public Guid MonitorId { get; set; }
        public bool PrecoPersonalizado { get; set; }
        public string ProdutoCodigo { get; set; }
        public int ProdutoId { get; set; }
        public string ProdutoNome { get; set; }
        public double Quantidade { get; set; }
        public double QuantidadeBaixada { get; set; }
        /// <summary>
        /// QuantidadeDiferenca, and likewise ValorDiferenca and Diferenca, are stored values, not
        /// calculated here. Whoever fills the row must set them.
        /// </summary>
        public double QuantidadeDiferenca { get; set; }
        public string Status { get; set; }
        public string StrFull { get; set; }
        public string Tanque { get; set; }
        public string TipoUso { get; set; }
        public double TotalDocumento { get; set; }
        public double ValorBaixado { get; set; }
        public double ValorDiferenca { get; set; }
        public double ValorInformado { get; set; }
        public double ValorNegociacao { get; set; }
        public double ValorTotal { get; set; }
        public double ValorUnitario { get; set; }
        public double ValorUnitarioOriginal { get; set; }
        public string VendedorId { get; set; }
        public string VendedorNome { get; set; }
        public string VinculoInfo { get; set; }
    }
}
