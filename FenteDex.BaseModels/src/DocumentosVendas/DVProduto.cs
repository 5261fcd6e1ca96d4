/*
 * Models one item line of a sale and builds the SQL that reads it for DVInformacao's nested JSON.
 * Each item row is joined to its product and product group, which supply the scale and type
 * columns. It nests Abastecimento, DVProdutoCustomizacao and DVNegociacaoAD rows as JSON arrays
 * matched on both dvs01_id and dvs02_id, so that rows belonging to other sales are not picked up.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas
{
    public class DVProduto : EntityBase
    {
        /// <summary>
        /// Not a stored column. GetSqlQuery derives it as 1 when the product group's tip04_id
        /// equals 1 and as 0 otherwise, and it also returns that same tip04_id as TipoId.
        /// </summary>
        public bool Combustivel { get; set; }
        /// <summary>
        /// Abastecimentos and Customizacoes have no initializer, so they stay null on instances
        /// built in code, whereas NegociacoesAD starts as an empty set.
        /// </summary>
        public virtual ICollection<Abastecimento> Abastecimentos { get; set; }
        public virtual ICollection<DVProdutoCustomizacao> Customizacoes { get; set; }
        public virtual FichaTecnica FichaTecnica { get; set; }
        public virtual DVInformacao Informacao { get; set; }
        public virtual Produto Produto { get; set; }
        public virtual UnidadeDeMedida UnidadeMedida { get; set; }
        public virtual ICollection<DVNegociacaoAD> NegociacoesAD { get; set; } = new HashSet<DVNegociacaoAD>();
        public virtual Usuario UsuarioConferencia { get; set; }

        /// <summary>
        /// Both scales come from the prd01 product row, not from the sale item, so they reflect the
        /// product's settings at the time of reading.
        /// </summary>
        public int EscalaQuantidade { get; set; }
        public int EscalaValorUnitario { get; set; }
        public int TipoId { get; set; }

        public int Id { get; set; }
        public long InformacaoId { get; set; }
        public DateTime? CheckData { get; set; }
        public Guid? CheckUsuario { get; set; }
        public string CodigoGTIN { get; set; }
        public int? FichaTecnicaId { get; set; }
        public string ProdutoCodigo { get; set; }
        public string ProdutoDescricao { get; set; }
        public int ProdutoId { get; set; }
        public decimal Quantidade { get; set; }
        public decimal QuantidadeEmbalagem { get; set; }
        public decimal QuantidadeImpresso { get; set; }
        public decimal TotalBruto { get; set; }
        public decimal TotalLiquido { get; set; }
        public string UnidadeId { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorFrete { get; set; }
        public decimal ValorUnitario { get; set; }
        public decimal ValorUnitarioOriginal { get; set; }

        /// <summary>
        /// Returns SELECT, FROM and joins with no WHERE, and DVInformacao appends the dvs01_id
        /// filter. With runondtk true, InformacaoId reads as 0.
        /// </summary>
        public static string GetSqlQuery(bool runondtk)
        {
            // The INNER JOINs drop any item whose product or product group row is missing. Each
            // nested FOR JSON subquery matches on the pair dvs01_id and dvs02_id and yields NULL
            // when it finds no rows.
            return "SELECT " +
                   (!runondtk ? "dp.dvs01_id" : "0") + " InformacaoId, " +
                   "dp.dvs02_id Id, " +
                   "dp.dvs02_conferenciadata CheckData, " +
                   "dp.seg02_conferenciausuario CheckUsuario, " +
                   "dp.dvs02_codigogtin CodigoGTIN," +
                   "CASE WHEN pg.tip04_id = 1 THEN 1 ELSE 0 " +
                   "  END Combustivel , " +
                   "pp.prd01_escalaquantidade EscalaQuantidade, " +
                   "pp.prd01_escalavalorunitario EscalaValorUnitario, " +
                   "dp.prd07_id FichaTecnicaId, " +
                   "dp.dvs02_produtocodigo ProdutoCodigo, " +
                   "dp.dvs02_produtodescricao ProdutoDescricao, " +
                   "dp.prd01_id ProdutoId, " +
                   "dp.dvs02_quantidade Quantidade, " +
                   "dp.dvs02_quantidadeEmbalagem QuantidadeEmbalagem, " +
                   "dp.dvs02_quantidadeimpresso QuantidadeImpresso, " +
                   "pg.tip04_id TipoId, " +
                   "dp.dvs02_totalbruto TotalBruto, " +
                   "dp.dvs02_totalliquido TotalLiquido, " +
                   "dp.cad01_id UnidadeId, " +
                   "dp.dvs02_valoracrescimo ValorAcrescimo, " +
                   "dp.dvs02_valordesconto ValorDesconto, " +
                   "dp.dvs02_valorfrete ValorFrete, " +
                   "dp.dvs02_valorunitario ValorUnitario, " +
                   "dp.dvs02_valorunitariooriginal ValorUnitarioOriginal, " +
                   "(" + Abastecimento.GetSqlQuery(runondtk) + " WHERE ca.dvs01_id = dp.dvs01_id AND ca.dvs02_id = dp.dvs02_id FOR JSON PATH) Abastecimentos, " +
                   "(" + DVProdutoCustomizacao.GetSqlQuery(runondtk) + " WHERE dpc.dvs01_id = dp.dvs01_id AND dpc.dvs02_id = dp.dvs02_id FOR JSON PATH) Customizacoes , " +
                   "(" + DVNegociacaoAD.GetSqlQuery(runondtk) + " WHERE dn.dvs01_id = dp.dvs01_id AND dn.dvs02_id = dp.dvs02_id FOR JSON PATH) NegociacoesAD " +
                   "FROM dvs02_produtos dp " +
                   "INNER JOIN prd01_produtos pp ON pp.prd01_id = dp.prd01_id " +
                   "INNER JOIN prd03_grupos pg ON pg.prd03_id = pp.prd03_id ";
        }

    }
}
