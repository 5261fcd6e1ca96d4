/*
 * Holds one fuel nozzle reading within a caixa: opening and closing meter values, calibration and
 * adjustment amounts, volume sold, cost and the linked product, tank and monitor details. Every
 * value GetSqlQuery fills comes from the single view View_List_CaixaLeiturasCmb, whose columns
 * already carry the property names, so no joins or renaming happen on this side. Navigation
 * properties link the reading to its CaixaVenda, BicoCombustivel and Produto.
 */
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Produtos;
using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro
{
    public class CaixaVendaLeituradeCombustivel : EntityBase
    {
        ///// Declaraçao dos objetos de transientes
        public bool Alterado { get; set; }

        public string Alias { get; set; }

        public string Combustivel { get; set; }

        public int EscalaQuantidade { get; set; }

        public int EscalaValorUnitario { get; set; }

        public bool InsercaoAbastecimento { get; set; }

        public string MonitorEndereco { get; set; }


        public Guid? MonitorId { get; set; }


        public string ProdutoCodigo { get; set; }

        public string ProdutoDescricao { get; set; }

        public string ProdutoUnidadeId { get; set; }

        public decimal ValorTotal { get; set; }

        /// <summary>
        /// Nullable, unlike VolumeVendido, and not among the columns GetSqlQuery selects.
        /// </summary>
        public decimal? VolumeBaixado { get; set; }

        ///// Declaração das propriedades persistentes
        public long CaixaId { get; set; }

        public int BicoId { get; set; }

        public decimal Abertura { get; set; }

        public decimal Afericao { get; set; }

        public decimal Ajuste { get; set; }

        public string BicoNumero { get; set; }

        public string Bomba { get; set; }

        public string CodigoMonitor { get; set; }

        public decimal CustoMedio { get; set; }

        public string DestinoRegistro { get; set; }

        public decimal Fechamento { get; set; }

        public string OrigemRegistro { get; set; }

        public int ProdutoId { get; set; }

        public string Tanque { get; set; }

        public Guid VolumeId { get; set; }

        public decimal VolumeVendido { get; set; }

        public decimal VPL { get; set; }

        ///// Declaração das propriedades EF
        public virtual CaixaVenda Caixa { get; set; }
        public virtual BicoCombustivel Bico { get; set; }

        public virtual Produto Produto { get; set; }
        public static String GetSqlQuery(Boolean runondtk)
        {
            // Columns are read by name from the view with no filter, so callers append a WHERE on
            // alias vlclc; with runondtk true CaixaId comes back as 0, e.g. a reading from caixa
            // 512 is returned with CaixaId 0 while every other column is unchanged.
            return $"SELECT vlclc.Abertura, vlclc.Alias, vlclc.Afericao, vlclc.Ajuste, vlclc.BicoId, " +
                $"vlclc.BicoNumero, vlclc.Bomba, {(!runondtk ? "vlclc.CaixaId" : "0")} CaixaId, vlclc.CodigoMonitor, " +
                $"vlclc.Combustivel, vlclc.CustoMedio, vlclc.DestinoRegistro, vlclc.EscalaQuantidade, " +
                $"vlclc.EscalaValorUnitario, vlclc.Fechamento, vlclc.InsercaoAbastecimento, vlclc.MonitorEndereco, " +
                $"vlclc.MonitorId, vlclc.OrigemRegistro, vlclc.ProdutoCodigo, vlclc.ProdutoDescricao, vlclc.ProdutoId, " +
                $"vlclc.ProdutoUnidadeId, vlclc.Tanque, vlclc.VolumeId, vlclc.VolumeVendido, vlclc.VPL, " +
                $"vlclc.ValorTotal FROM dbo.View_List_CaixaLeiturasCmb vlclc "; 
        }

    }

}
