using System.Text;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo
{
    /// <summary>
    /// Dados da NF-e: os mesmos da NFC-e, mais a retenção de IRRF e o texto do canhoto.
    /// </summary>
    public class vm_NFe : vm_NFCe
    {
        public string InformacoesIRRF { get; set; }

        /// <summary>As informações adicionais da NFC-e seguidas da retenção de IRRF, quando há.</summary>
        public new string TextoAdicional(Orientacao orientacao, string sistema)
        {
            var texto = base.TextoAdicional(orientacao, sistema);
            if (string.IsNullOrEmpty(InformacoesIRRF)) return texto;
            return string.IsNullOrEmpty(texto) ? InformacoesIRRF : texto + "\r\n" + InformacoesIRRF;
        }

        /// <summary>Texto do canhoto: emitente, emissão, destinatário e valor total.</summary>
        public string TextoRecebimento(Orientacao orientacao)
        {
            var sb = new StringBuilder();
            sb.Append($"Recebemos de {Emitente.RazaoSocial} os produtos e/ou serviços constantes na Nota Fiscal Eletrônica indicada ao lado.");
            sb.Append($" Emissão: {Formatador.Formatar(DataHoraEmissao)} Dest/Rem: {Destinatario.RazaoSocial} Valor Total: {Formatador.FormatarMoeda(CalculoImposto.ValorTotalNota)}");
            return sb.ToString();
        }
    }
}
