/*
 * List row for one item of a fiscal document: its Id, owning DocumentoId, ProdutoId, code,
 * description, quantity, unit Valor and ValorTotal. Nothing here computes ValorTotal from
 * Quantidade and Valor.
 */
namespace FenteDex.BaseModels.DocumentosFiscais.Lists
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    using FenteDex.Library.BaseObjects;

    public class DocumentoFiscalItemList : ListBase
    {
        public long Id { get; set; }

        public long DocumentoId { get; set; }

        public int ProdutoId { get; set; }

        public string Codigo { get; set; }

        public string Descricao { get; set; }

        public decimal Quantidade { get; set; }

        public decimal Valor { get; set; }

        public decimal ValorTotal { get; set; }
    }

}
