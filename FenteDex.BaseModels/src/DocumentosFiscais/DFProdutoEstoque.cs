using System;
using FenteDex.BaseModels.Estoques;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais
{
    /// <summary>
    /// Stock movement of a fiscal document item, optionally tied to a tank volume.
    /// </summary>
    public class DFProdutoEstoque : EntityBase
    {
        public string Descricao { get; set; }
        public bool PadraoEntrada { get; set; }
        public bool PadraoSaida { get; set; }

        public int Id { get; set; }
        public int ItemId { get; set; }
        public long InformacaoId { get; set; }
        public Guid EstoqueId { get; set; }
        public decimal Quantidade { get; set; }
        public Guid? VolumeId { get; set; }

        public virtual Estoque Estoque { get; set; }
        public virtual DFProduto Produto { get; set; }
        public virtual EstoqueVolume Volume { get; set; }

        /// <summary>
        /// Base SELECT without WHERE; callers append filters. With runondtk, InformacaoId is 0. The
        /// description becomes the volume text plus the tank number when a volume exists, else the
        /// stock name. The left join on volumes takes only the volume of the movement.
        /// </summary>
        public static string GetSqlQuery(bool runondtk)
        {
            return
                $"SELECT {(!runondtk ? "dpe.dfe01_id" : "0")} InformacaoId, dpe.dfe03_id ItemId, dpe.dfe13_id Id, IIF(ev.est09_id IS NOT NULL, CONCAT (ev.est09_descricao, ' - TNQ: ', ev.est09_tanquenumero), ee.est01_descricao) Descricao, dpe.est01_id EstoqueId, ee.est01_entrada PadraoEntrada, ee.est01_saida PadraoSaida, dpe.dfe13_quantidade Quantidade, dpe.est09_id VolumeId " +
                "FROM dfe13_produtosestoques dpe " +
                "INNER JOIN est01_estoques ee ON ee.est01_id = dpe.est01_id " +
                "LEFT JOIN est09_volumes ev ON ev.est09_id = dpe.est09_id ";
        }
    }
}
