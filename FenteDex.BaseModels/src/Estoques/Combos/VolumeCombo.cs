/*
 * Flat shapes for selection lists. An EstoqueCombo carries identifying fields and, in Volumes, a
 * list of VolumeCombo entries, each repeating product price and scale figures beside its own
 * volume limit.
 */
using System;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Estoques.Combos
{
    public class VolumeCombo
    {
        public Guid Id { get; set; }
        public string Descricao { get; set; }
        public string DescricaoProduto { get; set; }
        public decimal ProdutoEscalaQuantidade { get; set; }
        public decimal ProdutoEscalaValorUnitario { get; set; }
        public int ProdutoId { get; set; }
        public decimal ProdutoPrecoVenda { get; set; }
        public decimal VolumeMaximo { get; set; }
    }
    public class EstoqueCombo
    {
        public Guid Id { get; set; }
        public string Descricao { get; set; }
        public string DescricaoResumida { get; set; }
        public string Empresa { get; set; }
        public Guid EmpresaId { get; set; }
        public bool PadraoEntrada { get; set; }
        public bool PadraoSaida { get; set; }
        public int? ProdutoId { get; set; }
        public string ProdutoCodigo { get; set; }
        public Guid? VolumeId { get; set; }
        /// <summary>
        /// Volumes is not initialised, so it stays null until assigned.
        /// </summary>
        public List<VolumeCombo> Volumes { get; set; }
    }   
}
