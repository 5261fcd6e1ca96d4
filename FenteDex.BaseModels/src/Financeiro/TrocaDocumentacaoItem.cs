/*
 * Describes one document added to a TrocaDocumentacao. It holds cheque data (Banco, Agencia,
 * ContaCorrente, Cheque, Titular, CnpjCpf, BomPara) and the entity with its code, name and type.
 * It also holds vehicle data (Placa, Carro, KM, Motorista), a Historico text, the Valor and the
 * entity's SaldoDisponivel.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class TrocaDocumentacaoItem : EntityBase
    {
        public string Agencia { get; set; }
        public string Banco { get; set; }
        public DateTime BomPara { get; set; }
        public string CaixaId { get; set; }
        public string Carro { get; set; }
        public string Cheque { get; set; }
        public string CnpjCpf { get; set; }
        public string ContaCorrente { get; set; }
        public Guid EntidadeId { get; set; }
        public string EntidadeCodigo { get; set; }
        public string EntidadeNome { get; set; }
        public Guid EmpresaId { get; set; }
        public string Historico { get; set; }
        public int KM { get; set; }
        public string Placa { get; set; }
        public string Motorista { get; set; }
        public decimal SaldoDisponivel { get; set; }
        public string TipoEntidade { get; set; }
        public string Titular { get; set; }
        public decimal Valor { get; set; }
    }
}
