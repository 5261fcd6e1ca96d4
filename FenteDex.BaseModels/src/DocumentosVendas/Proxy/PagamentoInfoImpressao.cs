/*
 * Payment print data for a sale, filled from one SQL Server query that returns JSON. Flat columns
 * map to the scalar properties, while EmpresaInfo, Nominal and Produtos come from nested FOR JSON
 * subqueries.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas.Proxy
{
    public class PagamentoInfoImpressao : EntityProxyBase
    {
        /// <summary>
        /// Ids are strings here though the query reads them from id columns.
        /// </summary>
        public string InformacaoId { get; set; }
        public string PagamentoId { get; set; }

        public string ClienteCodigo { get; set; }
        public string ClienteNome { get; set; }
        public string CCCodigo { get; set; }
        public string CCDescricao { get; set; }
        public int? CCId { get; set; }
        public decimal CCSaldoAtual { get; set; }
        public DateTime DataVencimento { get; set; }
        public string DocFinId { get; set; }
        public string EmpresaId { get; set; }
        public bool ImprimeRecibo { get; set; }
        public long? NominalId { get; set; }
        public decimal Valor { get; set; }

        public string VendedorCodigo { get; set; }
        public Guid VendedorId { get; set; }
        public string VendedorNome { get; set; }

        public EmpresaInfo EmpresaInfo { get; set; }

        public Nominal Nominal { get; set; }

        /// <summary>
        /// Starts as an empty set for new instances.
        /// </summary>
        public virtual ICollection<DVProduto> Produtos { get; set; } = new HashSet<DVProduto>();

        /// <summary>
        /// Builds the query for sale id, one row per payment, or only payment pagamentoid when it
        /// is above 0. Example: id 10 with pagamentoid 0 ends with "di.dvs01_id = 10 FOR JSON
        /// PATH;", while pagamentoid 3 adds "AND dp.dvs03_id = 3".
        /// </summary>
        public static string GetSqlQuery(long id, int pagamentoid)
        {
            // ISNULL takes the client entity's code and name, joined only for accounts of type
            // CLI, else the account's own. JSON_QUERY embeds the subqueries as JSON rather than
            // escaped text; WITHOUT_ARRAY_WRAPPER makes Nominal an object and is passed to the
            // company template as a format argument. Inner joins drop payments lacking a seller or
            // financial document.
            return
@"SELECT dp.dvs01_id InformacaoId,
dp.dvs03_id PagamentoId,
ISNULL (eeCli.ent01_codigo, fc.fin07_codigo) ClienteCodigo,
ISNULL (eeCli.ent01_nome, fc.fin07_descricao) ClienteNome,
fc.fin07_codigo CCCodigo,
fc.fin07_descricao CCDescricao,
fc.fin07_id CCId,
fd.fin10_saldoatual CCSaldoAtual,
fd.fin10_datavencimento DataVencimento,
dp.aux10_id DocFinId,
di.ent01_empresaid EmpresaId," + 
$"JSON_QUERY(({string.Format(Entidade.GetEmpresaInfoSqlQuery(true, false), "", "AND ee.ent01_id = di.ent01_empresaid ", ", WITHOUT_ARRAY_WRAPPER")})) EmpresaInfo," +
@"dp.dvs03_imprimerecibo ImprimeRecibo, " +
$"({ DVProduto.GetSqlQuery(true)}" +
@" WHERE dp.dvs01_id = di.dvs01_id FOR JSON PATH) Produtos, " +
@"di.ent10_id Nominalid, " +
$"JSON_QUERY(({Nominal.GetSqlQuery(false)}WHERE en.ent10_id = di.ent10_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Nominal, " +
@"dp.dvs03_valor Valor, 
eeFunc.ent01_codigo VendedorCodigo,
di.ent01_vendedorid VendedorId,
eeFunc.ent01_nome VendedorNome
FROM 
dbo.dvs01_informacoes di
INNER JOIN dbo.ent01_entidades eeFunc ON eeFunc.ent01_id = di.ent01_vendedorid
INNER JOIN  dbo.dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id
INNER JOIN dbo.fin10_documentofinanceiroinfo fd ON fd.fin10_id = dp.fin10_id
LEFT JOIN dbo.fin07_contascorrentes fc ON fc.fin07_id = fd.fin07_id
LEFT JOIN dbo.rel01_ent01xtip01 re ON re.fin07_controleid = fc.fin07_id
LEFT JOIN dbo.ent01_entidades eeCli ON eeCli.ent01_id = re.ent01_id AND fc.fin07_tipo = 'CLI'
WHERE " 
+ string.Format("di.dvs01_id = {0} ", id) + (pagamentoid > 0 ? string.Format("AND dp.dvs03_id = {0} ", pagamentoid) : "")
+ "FOR JSON PATH;";
        }

    }
}
