/*
 * Declares a data contract whose ten members are serialized by DataContractSerializer under the
 * namespace set on the class.
 */
using System.Runtime.Serialization;

namespace FenteDex.ProgramaFidelidade.ClubGas.Proxy
{
    /// <summary>
    /// Changing this namespace changes the XML names the members are written under, so both ends
    /// must use the same value.
    /// </summary>
    [DataContract(Namespace = "www.fentedexnet.com.br")]
    public class PrecoData
    {
        [DataMember]
        public string Cnpj { get; set; }

        [DataMember]
        public string IdProduto { get; set; }

        [DataMember]
        public string IdAnp { get; set; }

        [DataMember]
        public string Combustivel { get; set; }

        [DataMember]
        public string Aplicativo { get; set; }

        [DataMember]
        public double Qtde { get; set; }

        [DataMember]
        public decimal Valor { get; set; }

        [DataMember]
        public double Desconto { get; set; }

        [DataMember]
        public double Acrescimo { get; set; }

        [DataMember]
        public bool IsDesativado { get; set; }
    }
}
