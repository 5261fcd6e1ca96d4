using System.Collections.Generic;
using FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;

namespace FenteDex.Library.DataObjects.MQProxys.poscard
{
    /// <summary>
    /// Dados do terminal POS trocados com o monitor de combustíveis. Os campos que o monitor não
    /// lê ficam em <see cref="Outros"/> e voltam ao terminal como vieram.
    /// </summary>
    public class PosCardData
    {
        public List<ProxyVendas> Armaz_Vendas { get; set; } = new List<ProxyVendas>();

        [Newtonsoft.Json.JsonExtensionData]
        [System.Text.Json.Serialization.JsonExtensionData]
        public Dictionary<string, object> Outros { get; set; }
    }

    /// <summary>
    /// Relatórios pedidos pelo terminal POS.
    /// </summary>
    public enum enum_Pos_Reports
    {
        pos_RelCartoes_Vendas,
        pos_RelCartoes_Rechargas,
        pos_RelCartoes_Consultas_Saldo,
        pos_RelCartoes_Reimpressoes,
        pos_RelCartoes_ImpCancelCarga,
        pos_RelCartoes,
        pos_RelAbastecimentos_Emaberto,
        pos_Rel_ImprimirTexto,
        pos_RelCartoes_Consulta_Abastecimento
    }
}
