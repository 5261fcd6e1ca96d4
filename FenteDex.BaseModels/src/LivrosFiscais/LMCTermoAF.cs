/*
 * Records one term per company and product, covering the sheet numbers NumeroFolhaInicial to
 * NumeroFolhaFinal and the span DataPrimeiroLancamento to DataUltimoLancamento. The class does not
 * check that either start comes before its end.
 */
#region Using Directives

using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;
using System;

#endregion

namespace FenteDex.BaseModels.LivrosFiscais
{
    public class LMCTermoAF : EntityBase
    {
        public int Id { get; set; }
        public Guid EmpresaId { get; set; }
        public int ProdutoId { get; set; }
        public Guid UsuarioId { get; set; }
        public DateTime DataHoraSistema { get; set; }
        public DateTime DataPrimeiroLancamento { get; set; }
        public DateTime DataUltimoLancamento { get; set; }
        /// <summary>
        /// These four fields have the same names and types as those in LMCTermoAFProdInfo, so
        /// values copy across one to one.
        /// </summary>
        public string Distribuidoras { get; set; }
        public int GalonagemMaxima { get; set; }
        public int NumeroOrdem { get; set; }
        public string NumeroOrdemComplemento { get; set; }
        public int NumeroFolhaInicial { get; set; }
        public int NumeroFolhaFinal { get; set; }
        public string Observacao { get; set; }
        public virtual Entidade Empresa { get; set; }
        public virtual Produto Produto { get; set; }
        public virtual Usuario Usuario { get; set; }
    }
}
