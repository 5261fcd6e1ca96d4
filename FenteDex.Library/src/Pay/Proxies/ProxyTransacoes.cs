using System;
using System.Runtime.Serialization;
using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Enumerators;

namespace FenteDex.Library.Pay.Proxies
{
    /// <summary>
    /// Campos de retorno padronizado pelo TechPago Plus
    /// </summary>
    [DataContract]
    public class ProxyTransacoes
    {
        /// <summary>
        /// id da conta do banco
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int ContaId { get; set; }

        /// <summary>
        /// Codigo da venda que originou a transação
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string CodigoVenda { get; set; }

        /// <summary>
        /// Proxy do Banco caso seja uma transação PIX
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Banco => this.eBanco.GetPixEnumDescription();

        /// <summary>
        /// Chave usada para verificar pagamentos PIX
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Chave { get; set; }

        /// <summary>
        /// Data e Hora do processamento da transação
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime DataHora { get; set; }

        /// <summary>
        /// Data e hora que registra a data de cancelamento da transação.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime? DataHoraCancelamento { get; set; }

        /// <summary>
        /// Always returns the current time when it is read, and the setter discards what it is
        /// given. A deserialized value is lost, and the instant is taken at serialization time, not
        /// when the transaction happened.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime DataHoraMov { get => DateTime.Now; set { } }

        /// <summary>
        /// Documento do cliente utilizado na venda
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Documento { get; set; }

        /// <summary>
        /// Enumerador que representa bancos nacionais
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public BancosEnum eBanco { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Email { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public IntegradoraEnum eIntegradora { get; set; }

        /// <summary>
        /// Enumerador que representa operadoras
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public OperadorasEnum eOperadora { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public StatusEnum eStatus { get; set; }

        /// <summary>
        /// Id do pagamento como o Pix por exemplo um endtoend
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string IdPagamento { get; set; }

        [DataMember(EmitDefaultValue = false)]
        [Obsolete("Remover futuramente quando ajustar o POS")]
        public string IDTransacao { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string IdVenda { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string InformacaoAdicional { get; set; }

        /// <summary>
        /// Like Banco and Operadora, this is read-only with no setter. DataContractSerializer can
        /// write it but cannot read it back into an object.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Integradora => eIntegradora.GetPixEnumDescription();

        /// <summary>
        /// Derived from eStatus. The empty setter exists only so the member can take part in
        /// serialization; values written to it are ignored.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsCancelado { get => eStatus == StatusEnum.Cancelada; set { } }

        [DataMember(EmitDefaultValue = false)]
        public bool IsPrintClient { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Location { get; set; }

        /// <summary>
        /// Este campo vai trazer o nome do arquivo que faz referencia as possibilidades 
        /// e respostas para esta requisição
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string NameFile { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string NSU { get; set; }

        [DataMember(EmitDefaultValue = false)]
        [Obsolete("Remover futuramente quando ajustar o POS")]
        public string NSU_Cancelamento { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string NSUCancelamento { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Operadora => eOperadora.GetPixEnumDescription();

        /// <summary>
        /// Filled only for pix transactions, for example "BANCO.......:  [ &lt;bank text&gt; ]". It
        /// is an empty string otherwise, and that empty string is still emitted because it is not
        /// the default null.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string OperadoraCompleta
        {
            get => eOperadora == OperadorasEnum.pix ?

                          $"BANCO.......:  [ {Banco} ]" : "";
            set { }
        }

        [DataMember(EmitDefaultValue = false)]
        public string QrCode { get; set; }

        /// <summary>
        /// Texto que descreve o status 
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Status => eStatus.GetPixEnumDescription();

        /// <summary>
        /// Tamanho que a linha dever ficar, de acordo com essa linha, ou uma escrita diminuida ou uma 
        /// escrita com mais espaçamento.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int TamanhoLinha { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Telefone { get; set; }

        /// <summary>
        /// Não era acordado ou merchantId TId
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string TransacaoId { get; set; }

        /// <summary>
        /// Texto que contem o nome do cliente que esta fazendo o pagamento,
        /// usado pelo servidor como pagador no momento da transação.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Pagador { get; set; }

        /// <summary>
        /// Valor Administrativo que sera utilizado para o cliente
        /// com taxas e coisas do gênero
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal ValorAdm { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public decimal ValorBruto { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public decimal ValorLiquido { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string ViaCliente { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string ViaEstabelecimento { get; set; }
    }
}
