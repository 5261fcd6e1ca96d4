using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.LivrosFiscais;
using FenteDex.Repository.LivrosFiscais;
using Xunit;

namespace FenteDex.Tests
{
    /// <summary>
    /// EFD ICMS/IPI, registro 1310 (SpedRepositoryIcms.ListaBloco1): movimentação por tanque de uma folha do LMC.
    /// </summary>
    public class SpedIcmsTests
    {
        [Fact]
        public void Registro1310TemCadaTanqueDaFolhaComSaidasDosSeusBicosEPerdaOuGanho()
        {
            // Tank 01 gets two receipts. Tank 02 has no movement. Tank 03 has only readings and a
            // closing.
            var lmc = new LMC
            {
                LMCEstoqueAbertura = new List<LMCEstoqueAbertura> { new LMCEstoqueAbertura { Tanque = "01", Estoque = 5000 }, new LMCEstoqueAbertura { Tanque = "02", Estoque = 3000 } },
                LMCVolumeRecebido = new List<LMCVolumeRecebido> { new LMCVolumeRecebido { Tanque = "01", VolumeRecebido = 2000 }, new LMCVolumeRecebido { Tanque = "01", VolumeRecebido = 1000 } },
                LMCLeituras = new List<LMCLeituras>
                {
                    new LMCLeituras { Tanque = "01", Bico = "1", VolumeVendido = 1500 },
                    new LMCLeituras { Tanque = "01", Bico = "2", VolumeVendido = 500 },
                    new LMCLeituras { Tanque = "03", Bico = "3", VolumeVendido = 100 },
                },
                LMCEstoqueFechamento = new List<LMCEstoqueFechamento>
                {
                    new LMCEstoqueFechamento { Tanque = "01", Estoque = 5980 },
                    new LMCEstoqueFechamento { Tanque = "02", Estoque = 3010 },
                    new LMCEstoqueFechamento { Tanque = "03", Estoque = 400 },
                },
            };

            var tanques = SpedRepositoryIcms.GetMovimentacaoTanques(lmc);

            // O tanque 03 não tem linha de abertura, mas tem leituras: também é informado.
            Assert.Equal(new[] { "01", "02", "03" }, tanques.Select(t => t.num_tanque));
            // For tank 01: 5000 + 2000 + 1000 = 8000 available. Its nozzles sell 1500 + 500 =
            // 2000, so 6000 remains in the books. The physical count is 5980, a loss of 20.
            Assert.Equal((5000m, 3000m, 8000m, 2000m, 6000m, 20m, 0m, 5980m),
                (tanques[0].estq_abert, tanques[0].vol_entr, tanques[0].vol_disp, tanques[0].vol_saidas, tanques[0].estq_escr, tanques[0].val_aj_perda, tanques[0].val_aj_ganho, tanques[0].fech_fisico));
            // Tank 02 has 3000 in the books against 3010 physical, a gain of 10.
            Assert.Equal((3000m, 0m, 0m, 10m), (tanques[1].estq_escr, tanques[1].vol_saidas, tanques[1].val_aj_perda, tanques[1].val_aj_ganho));
            // A missing opening counts as 0, so the book stock goes negative: 0 - 100 = -100. With
            // 400 physical, that is a gain of 500.
            Assert.Equal((0m, 100m, -100m, 500m), (tanques[2].estq_abert, tanques[2].vol_saidas, tanques[2].estq_escr, tanques[2].val_aj_ganho));
        }
    }
}
