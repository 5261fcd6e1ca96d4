using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Repository.DocumentosFiscais;
using Xunit;

namespace FenteDex.Tests
{
    /// <summary>
    /// Tributos de um item pelas regras da classificação fiscal (DocumentosFiscaisRepository.GeraTributosDFe,
    /// como o recálculo de tributos e a NF de transferência o chamam).
    /// </summary>
    public class TributosDFeTests
    {
        const short SP = 35, RJ = 33;

        /// <summary>
        /// The company's PIS rate is applied when the CST carries a rate: 200 x 1.65% = 3.30.
        /// </summary>
        static EmpresaInfo Empresa(string crt = "3") => new EmpresaInfo { CRT = crt, AliquotaPis = 1.65m, AliquotaCofins = 7.6m, Endereco = new Endereco { EstadoId = SP } };

        static DFInformacao Documento(string ie = null, string destino = "1", int cidade = 3550308) => new DFInformacao
        {
            Id = 9, Modelo = "55", TipoOperacao = "S", TransacaoId = "DFE-SAI", DestinoOperacao = destino,
            EntidadeDF = new Nominal { Endereco = new NominalEndereco { CidadeId = cidade, InscricaoEstadual = ie } }
        };

        /// <summary>
        /// The item is 40 units totalling 200.00. Percentage taxes use the 200, and per-quantity
        /// rates use the 40.
        /// </summary>
        static DFProduto Item() => new DFProduto { Id = 2, Quantidade = 40, QuantidadeTributavel = 40, TotalBruto = 200m, TotalLiquido = 200m };

        static REL02_PRD04XAUX01 Regra(short estado, string cliente, string cst, decimal aliquota, string csosn = "102", string tributo = "ICMS") =>
            new REL02_PRD04XAUX01 { EstadoId = estado, TipoCliente = cliente, TributoId = tributo, CSTId = cst, CSOSN = csosn, Aliquota = aliquota, TipoOperacao = "S" };

        static Produto Cadastro(params REL02_PRD04XAUX01[] regras) => new Produto
        {
            ClassificacaoFiscal = new ClassificacaoFiscal { OrigemMercadoria = 0, CstPISVenda = "01", CstCofinsVenda = "06", Tributos = regras.ToList(), Transacoes = new List<REL39_PRD04XSIS06>() }
        };

        /// <summary>
        /// GeraTributosDFe adds its results to item.Tributos, so the result is read back from the
        /// item. "%" produced all three groups in the first test.
        /// </summary>
        static List<DFProdutoTributo> Gera(DFInformacao doc, Produto cadastro, EmpresaInfo empresa = null, string tributacao = "%", DFProduto item = null)
        {
            item = item ?? Item();
            using (var repo = new DocumentosFiscaisRepository())
                repo.GeraTributosDFe(doc, item, cadastro, empresa ?? Empresa(), tributacao);
            return item.Tributos.ToList();
        }

        [Fact]
        public void SaidaRegimeNormal_IcmsDoEstadoETipoDeCliente_PisCofinsDaClassificacaoComAliquotasDaEmpresa()
        {
            var reducao = Regra(SP, "2", "20", 18m);
            reducao.PercentualReducaoBase = 10m;
            // Only the SP rule for client type "2" should match a destination without IE. The RJ
            // and type "1" rules must be passed over.
            var cadastro = Cadastro(Regra(SP, "0", "00", 12m), reducao, Regra(RJ, "2", "00", 20m), Regra(SP, "1", "00", 7m));

            var tributos = Gera(Documento(), cadastro);

            var icms = tributos.Single(a => a.TributoId == "ICMS");
            Assert.Equal(("20", 180m, 32.40m), (icms.CSTId, icms.BCValor, icms.Valor));   // não contribuinte de SP: 200 - 10% = 180 x 18%
            var pis = tributos.Single(a => a.TributoId == "PIS");
            Assert.Equal(("01", 200m, 3.30m), (pis.CSTId, pis.BCValor, pis.Valor));
            var cofins = tributos.Single(a => a.TributoId == "COFINS");
            Assert.Equal(("06", 0m, 0m), (cofins.CSTId, cofins.BCValor, cofins.Valor));  // CST sem alíquota
            // Ids start at 1 when the item has no taxes yet.
            Assert.Equal(new[] { 1, 2, 3 }, tributos.Select(a => a.Id).OrderBy(a => a));
            // InformacaoId comes from the document Id (9) and ItemId from the item Id (2).
            Assert.All(tributos, a => Assert.Equal((9L, 2), (a.InformacaoId, a.ItemId)));

            // Contribuinte (com IE) sem regra própria cai na regra "ambos".
            Assert.Equal(12m, Gera(Documento(ie: "123"), Cadastro(Regra(SP, "0", "00", 12m), Regra(SP, "2", "00", 18m))).Single(a => a.TributoId == "ICMS").Aliquota);
        }

        [Fact]
        public void Interestadual_RegraDoEstadoDoDestinatario_ComST()
        {
            var st = Regra(RJ, "1", "10", 12m);
            st.AliquotaST = 20m;
            st.PercentualMVA = 50m;

            // destino "2" with an RJ city picks the RJ rule for a client with IE. The item's own
            // ICMS is 200 x 12% = 24.
            var icms = Gera(Documento(ie: "99", destino: "2", cidade: 3304557), Cadastro(Regra(SP, "0", "00", 18m), st)).Single(a => a.TributoId == "ICMS");

            Assert.Equal((24m, 300m, 36m), (icms.Valor, icms.BCValorST, icms.ValorST));   // ST: 200 x 1,5 x 20% = 60 - 24 próprio
        }

        [Fact]
        public void SimplesNacional_IcmsComoSNComCsosnECredito()
        {
            // CRT "1" turns ICMS into SN with the CSOSN as CST. The credit is 200 x 2.5% = 5.
            var sn = Gera(Documento(), Cadastro(Regra(SP, "0", "00", 2.5m, csosn: "101")), Empresa("1")).Single(a => a.TributoId == "SN" || a.TributoId == "ICMS");

            Assert.Equal(("SN", "101", 2.5m, 5m), (sn.TributoId, sn.CSTId, sn.CreditoAliquota, sn.CreditoValor));
        }

        [Fact]
        public void RegraDaTransacao_AdRemPorQuantidade_EPrevaleceSobreAClassificacao()
        {
            var cadastro = Cadastro(Regra(SP, "0", "00", 18m));
            // The transaction rule matches on TransacaoId and model, both taken from the document.
            // It wins over the classification's 18% rule.
            cadastro.ClassificacaoFiscal.Transacoes.Add(new REL39_PRD04XSIS06
            {
                TransacaoId = "DFE-SAI", ModeloDFe = "55",
                Tributos = new List<REL02_REL39XAUX01> { new REL02_REL39XAUX01 { EstadoId = SP, TipoCliente = "0", TributoId = "ICMS", CSTId = "61", CSOSN = "500", Aliquota = 1.4700m, TipoAliquota = 2 } }
            });

            var icms = Gera(Documento(), cadastro).Single(a => a.TributoId == "ICMS");

            Assert.Equal(("61", 40m, 58.80m), (icms.CSTId, icms.BCValor, icms.Valor));     // 40 L x R$ 1,47
        }

        [Fact]
        public void Tributacao_SoOGrupoPedido_NumeradoAposOsQueFicaram()
        {
            var item = Item();
            // The existing ICMS with Id 4 is kept. New taxes are numbered after the highest Id.
            item.Tributos = new List<DFProdutoTributo> { new DFProdutoTributo { Id = 4, TributoId = "ICMS" } };

            var tributos = Gera(Documento(), Cadastro(Regra(SP, "0", "00", 18m)), tributacao: "PISCOFINS", item: item);

            Assert.Equal(new[] { (4, "ICMS"), (5, "PIS"), (6, "COFINS") }, tributos.Select(a => (a.Id, a.TributoId)));
            // Asking for a group the classification has no rules for yields nothing.
            Assert.Empty(Gera(Documento(), Cadastro(Regra(SP, "0", "00", 18m)), tributacao: "IPI"));
        }
    }
}
