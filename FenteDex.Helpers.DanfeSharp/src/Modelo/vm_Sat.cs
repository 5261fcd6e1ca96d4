/*
 * Holds the data printed on a SAT fiscal coupon receipt and estimates the receipt height on an
 * 80mm roll for two layouts. The constructor creates the sub-models and lists that
 * CalculaSpace80mmSat reads. CalculaSpace80mmSat combines fixed section heights with amounts for
 * each product, payment, discount, change, recipient address and complementary info.
 * CalculaSpace80mmSat_Cancel uses only constants, so its result does not depend on the instance
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo
{
    public class vm_Sat
    {
        public long NfNumero { get; set; }

        public long NfSerie { get; set; }

        public string IDVenda { get; set; }

        public string InformacoesComplementares { get; set; }

        public DateTime? DataHoraEmissao { get; set; }

        public EmpresaViewModel Emitente { get; set; }

        public EmpresaViewModel Destinatario { get; set; }

        public CalculoImpostoViewModel CalculoImposto { get; set; }

        public List<ProdutoViewModel> Produtos { get; set; }

        public CalculoIssqnViewModel CalculoIssqn { get; set; }

        public List<PagamentoViewModel> Pagamentos { get; set; }

        public double valorTroco { get; set; }

        public string ChaveAcesso { get; set; }

        public string ChaveAcessoCancelamento { get; set; }

        public string UrlConsultaQrCode { get; set; }
        public string UrlConsultaQrCodeCancelado { get; set; }

        /// <summary>
        /// Only the sub-models and lists are created here. The string fields, such as
        /// InformacoesComplementares and the access keys, stay null until they are assigned.
        /// </summary>
        public vm_Sat()
        {
            CalculoImposto = new CalculoImpostoViewModel();
            Emitente = new EmpresaViewModel();
            Destinatario = new EmpresaViewModel();
            Produtos = new List<ProdutoViewModel>();
            Pagamentos = new List<PagamentoViewModel>();
            CalculoIssqn = new CalculoIssqnViewModel();
        }

        public float CalculaSpace80mmSat()
        {
            //logo
            float total = 6;

            // Cabeçalho
            total += 21; // tamanho fixo do top 
            total += 6; // tamanho fixo do bottom 
            total += 3; // tamanho fixo peixe
            total += 1.5f;

            foreach (var item in Produtos)
            {
                // Rebuilds an approximation of the printed item line only to measure its length.
                // The item code is zero-padded to three digits, for example 7 becomes "007".
                var text = $"{item.CodigoItem:000} {item.Codigo} {item.DescricaoCompleta} {item.Quantidade} {item.Unidade}X{Formatador.Formatar(item.ValorUnitario, "#,0.00##")} ({Formatador.Formatar(item.ValorAproximadoTributos, "#,0.00##")})";
                
                // One 2.2224998 row is counted for each started 50 characters. A 120-character
                // line gives 120 / 50 = 2, plus 1, for 3 rows: about 6.667, then 0.25 more.
                float alturaItem = 2.2224998f * ((text.Length / 50) + 1) + 0.25f;
                // Items with a discount or a surcharge each get one extra 2.4724998 row. An item
                // with both gets two.
                alturaItem += (item.ValorDesconto > 0 ? 1 : 0) * (2.4724998f);
                alturaItem += (item.ValorAcrescimo > 0 ? 1 : 0) * (2.4724998f);
                alturaItem += 1.3f;

                total += alturaItem;
            }

            // footer 1
            total += 9.9f;
            // A single summary row is added when the combined item discounts and surcharges are
            // positive, no matter how many items have them.
            if (Produtos.Sum(a => a.ValorAcrescimo + a.ValorDesconto) > 0) // exibir desconto produto
            {
                total += 3;
            }
            if (this.CalculoImposto.Desconto > 0)
            {
                total += 3;
            }

            if (this.CalculoImposto.OutrasDespesas > 0)
            {
                total += 3;
            }

            total += 3;

            foreach (var item in Pagamentos)
            {
                total += 3;
            }

            // The change row appears only for a positive change amount.
            if (this.valorTroco > 0)
            {
                total += 3;
            }

            total += 9 + 4.5f;

            // The address block counts 3 per started 60 characters plus 2.5 of padding. A
            // 61-character address gives (61 / 60 + 1) × 3 = 6, for a block total of 8.5.
            if (!string.IsNullOrEmpty(Destinatario.EnderecoLinhaCompleto))
            {
                total += 2;
                total += (3 * ((Destinatario.EnderecoLinhaCompleto.Length / 60) + 1));
                total += 0.5f;
            }

            // The complementary info uses the same 60-character rule as the recipient address.
            if (!string.IsNullOrEmpty(this.InformacoesComplementares))
            {
                total += 2;
                total += (3 * ((this.InformacoesComplementares.Length / 60) + 1));
                total += 0.5f;
            }

            // Rodape qr
            total += 9; // tamanho fixo QR 
            total += 4.5f;
            total += 13; // tamanho fixo versão 
            total += 3; // tamanho fixo \/ 
            total += 34.5f; // tamanho fixo consulte etc 
            total += 3.8999999f;
            // Rodape
            total += 1.5f;
            total += 7;

            return total;
        }

        /// <summary>
        /// Returns the same constant for every instance, which is about 173.9. The QR, version,
        /// arrow and consult blocks are counted twice in this layout.
        /// </summary>
        public float CalculaSpace80mmSat_Cancel()
        {
            //logo
            float total = 6;

            // Cabeçalho
            total += 21; // tamanho fixo do top 

            total += 9; // tamanho fixo QR 
            total += 6;
            total += 4.5f;
            total += 13; // tamanho fixo versão 
            total += 3; // tamanho fixo \/ 
            total += 34.5f; // tamanho fixo consulte etc 
            total += 6; // tamanho fixo \n 

            total += 2; // tamanho fixo [Emitido em Contingência]
            total += 6; // tamanho fixo ********
            total += 13; // tamanho fixo versão 
            total += 3; // tamanho fixo \/
            total += 34.5f; // tamanho fixo consulte etc 
            total += 3.8999999f;
            // Rodape
            total += 1.5f;
            total += 7;

            return total;
        }
    }
}
