/*
 * Groups data for ProdutoId: Valor beside ValorAnterior, MargemLucro, DataCusto, Justificativa,
 * Tipo and EscalaValor, plus a sequence of ProdutoValorPersonalizado entries. Empresas and Bicos
 * are plain strings kept apart from the single EmpresaId, and Combustivel is a flag.
 */
using FenteDex.Library.BaseObjects;
using System;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Produtos.Proxy
{
    public class ProdutoAjusteCustoPreco
        : EntityProxyBase
    {
        public string Bicos { get; set; }
        public bool Combustivel { get; set; }
        public DateTime DataCusto { get; set; }
        public string EmpresaId { get; set; }
        public string Empresas { get; set; }
        public int EscalaValor { get; set; }
        public string Justificativa { get; set; }
        public decimal MargemLucro { get; set; }
        public IEnumerable<ProdutoValorPersonalizado> PrecosPersonalizados { get; set; }
        public int ProdutoId { get; set; }
        public string Tipo { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorAnterior { get; set; }
    }
}
