/*
 * Holds one stored LMC sheet per company, product and date under an int Id. Four child collections
 * hang off it, and each child row points back through an int LMCId. The decimal stock and volume
 * figures are plain settable values, and nothing here computes or checks them against each other,
 * so whatever fills them must keep them consistent.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

#endregion

namespace FenteDex.BaseModels.LivrosFiscais
{
    public class LMC: EntityBase
    {
        public int Id { get; set; }
        public bool CaixaAberto { get; set; }
        public bool LMCBloqueado { get; set; }
        public Guid EmpresaId { get; set; }
        /// <summary>
        /// ProdutoId is an int, matching the int Id on Produto, while EmpresaId and UsuarioId are
        /// Guids.
        /// </summary>
        public int ProdutoId { get; set; }
        public Guid UsuarioId { get; set; }
        /// <summary>
        /// Data and DataHoraSistema are separate non-nullable values, so one left unset reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Data { get; set; }
        public DateTime DataHoraSistema { get; set; }
        public decimal EstoqueAbertura { get; set; }
        public decimal EstoqueEscriturado { get; set; }
        public decimal EstoqueFechamento { get; set; }
        public bool IsPerdasSobrasDentroTolerado { get; set; }
        public int NumeroFolha { get; set; }
        public string Observacao { get; set; }
        public decimal PerdasSobras { get; set; }
        public decimal TotalRecebido { get; set; }
        public decimal ValorAcumuladoMes { get; set; }
        public decimal ValorVendas { get; set; }
        public decimal VolumeDisponivel { get; set; }
        public decimal VolumeVendido { get; set; }
        public virtual Entidade Empresa { get; set; }
        public virtual Produto Produto { get; set; }
        public virtual Usuario Usuario { get; set; }
        public virtual ICollection<LMCEstoqueAbertura> LMCEstoqueAbertura { get; set; }
        public virtual ICollection<LMCEstoqueFechamento> LMCEstoqueFechamento { get; set; }
        public virtual ICollection<LMCLeituras> LMCLeituras { get; set; }
        public virtual ICollection<LMCVolumeRecebido> LMCVolumeRecebido { get; set; }
    }
}
