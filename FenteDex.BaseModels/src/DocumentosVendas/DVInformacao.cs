/*
 * Models a sale document and builds the SQL Server query that reads it with its children in one
 * pass. GetSqlQuery selects the header columns from dvs01_informacoes. It also embeds the SELECTs
 * of Nominal, the company info, DVEvento, DVPagamento, DVProduto, DVTroco and DVTotal as
 * correlated subqueries rendered with FOR JSON. Each result row therefore carries the whole graph
 * as nested JSON under aliases named after these properties. The runondtk flag is handed down to
 * every nested query, so ids are masked the same way at every level.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas
{
    public class DVInformacao : EntityBase
    {
        public virtual CaixaVenda CaixaVenda { get; set; }
        public DFVendaData DFData { get; set; }
        public virtual Nominal Destinatario { get; set; }
        public virtual DFInformacao DocumentoFiscal { get; set; }
        public virtual Entidade Empresa { get; set; }
        public EmpresaInfo EmpresaInfo { get; set; }
        /// <summary>
        /// The initializers give instances built in code empty sets rather than null, unlike
        /// DVProduto's Abastecimentos and Customizacoes.
        /// </summary>
        public virtual ICollection<DVEvento> Eventos { get; set; } = new HashSet<DVEvento>();
        public virtual Entidade OperadorCaixa { get; set; }
        public virtual ICollection<DVPagamento> Pagamentos { get; set; } = new HashSet<DVPagamento>();
        public virtual ICollection<DVProduto> Produtos { get; set; } = new HashSet<DVProduto>();
        public virtual Transacao Transacao { get; set; }
        public virtual DVTotal Total { get; set; }
        public virtual ICollection<DVTroco> Trocos { get; set; } = new HashSet<DVTroco>();
        public virtual Usuario UsuarioCancelamento { get; set; }
        /// <summary>
        /// Filled with the canceling user's login in upper case. It stays null when the sale has no
        /// canceling user, because that join is a LEFT JOIN.
        /// </summary>
        public string UsuarioCancelamentoNome { get; set; }
        public virtual Entidade Vendedor { get; set; }
        public string VendedorCodigo { get; set; }
        public string VendedorMatricula { get; set; }
        public string VendedorNome { get; set; }

        public long Id { get; set; }
        public bool AlteradoManutencaoCaixa { get; set; }
        public long? CaixaId { get; set; }
        public string Codigo { get; set; }
        public string DashStamp { get; set; }
        public DateTime? DataHoraCancelamento { get; set; }
        public DateTime? DataEntrega { get; set; }
        public DateTime DataHoraMovimento { get; set; }
        public long? DestinatarioId { get; set; }
        public long? DocumentoFiscalId { get; set; }
        public string DtkId { get; set; }
        public string DtkStamp { get; set; }
        public Guid EmpresaId { get; set; }
        public bool Entrega { get; set; }
        public string Observacoes { get; set; }
        public string OrigemRegistro { get; set; }
        public Guid? OperadorId { get; set; }
        public int PDVId { get; set; }
        public string ProgramaFidelidade { get; set; }
        public short Situacao { get; set; }
        public string Tipo { get; set; }
        public string TransacaoId { get; set; }
        public Guid? UsuarioId { get; set; }
        public Guid? UsuarioCancelamentoId { get; set; }
        public Guid VendedorId { get; set; }
        public bool Viagem { get; set; }

        /// <summary>
        /// Returns the query without a WHERE, so the caller chooses which sales to read. With
        /// runondtk true, Id becomes 0 and DocumentoFiscalId becomes NULL. DtkId is then built as
        /// sale id, colon, company id, so sale 15 gives '15:' followed by that company's
        /// ent01_empresaid.
        /// </summary>
        public static string GetSqlQuery(bool runondtk = false)
        {
            // Destinatario, EmpresaInfo and Total are wrapped in JSON_QUERY so that they nest as
            // JSON rather than as escaped strings. WITHOUT_ARRAY_WRAPPER makes each of them an
            // object, not a one-element array. The collection parts are plain FOR JSON subqueries
            // correlated on dvs01_id, and they yield NULL when there are no rows. WHERE is
            // appended to Nominal's and DVTotal's queries with no leading space, so those queries
            // must end in whitespace. The company-info format string receives an empty string, a
            // condition on di.ent01_empresaid and the wrapper option. The INNER JOIN drops any
            // sale whose ent01_vendedorid has no entity row.
            return "SELECT " +
                   (!runondtk ? "di.dvs01_id" : "0") + " Id, " +
                   (!runondtk ? "di.dvs01_dtkid" : "CONCAT(di.dvs01_id, ':', di.ent01_empresaid)") + " DtkId, " +
                   "di.fin05_id CaixaId, " +
                   "di.dvs01_codigo Codigo, " +
                   "di.dvs01_datacancelamento DataHoraCancelamento, " +
                   "di.dvs01_dataentrega DataEntrega, " +
                   "di.dvs01_datahoramovimento DataHoraMovimento, " +
                   "JSON_QUERY((" + Nominal.GetSqlQuery(runondtk) + "WHERE en.ent10_id = di.ent10_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Destinatario, " +
                   "di.ent10_id DestinatarioId, " +
                   (!runondtk ? "di.dfe01_id" : "NULL") + " DocumentoFiscalId, " +
                   "di.ent01_empresaid EmpresaId, " +
                   "JSON_QUERY((" + string.Format(Entidade.GetEmpresaInfoSqlQuery(true, false), "", @"AND ee.ent01_id = di.ent01_empresaid ", @", WITHOUT_ARRAY_WRAPPER") + ")) EmpresaInfo, " +
                   "di.dvs01_entrega Entrega, " +
                   "(" + DVEvento.GetSqlQuery(runondtk) + " WHERE de.dvs01_id = di.dvs01_id FOR JSON PATH) Eventos, " +
                   "di.dvs01_observacoes Observacoes, " +
                   "di.dvs01_origemregistro OrigemRegistro, " +
                   "di.ent01_operadorid OperadorId, " +
                   "(" + DVPagamento.GetSqlQuery(runondtk) + " WHERE dp.dvs01_id = di.dvs01_id FOR JSON PATH) Pagamentos, " +
                   "di.cad05_id PDVId, " +
                   "(" + DVProduto.GetSqlQuery(runondtk) + " WHERE dp.dvs01_id = di.dvs01_id FOR JSON PATH) Produtos, " +
                   "di.dvs01_situacao Situacao, " +
                   "di.dvs01_tipo Tipo, " +
                   "di.sis06_id TransacaoId, " +
                   "(" + DVTroco.GetSqlQuery(runondtk) + " WHERE dt.dvs01_id = di.dvs01_id FOR JSON PATH) Trocos, " +
                   "JSON_QUERY((" + DVTotal.GetSqlQuery(runondtk) + "WHERE dt.dvs01_id = di.dvs01_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Total, " +
                   "di.seg02_usuarioid UsuarioId, " +
                   "di.seg02_usuariocancelamentoid UsuarioCancelamentoId, " +
                   "UPPER(us.seg02_login) UsuarioCancelamentoNome, " +
                   "di.ent01_vendedorid VendedorId, " +
                   "ee.ent01_codigo VendedorCodigo, " +
                   "ee.ent01_matricula VendedorMatricula, " +
                   "ee.ent01_nome VendedorNome, " +
                   "di.dvs01_viagem Viagem " +
                   "FROM dvs01_informacoes di " +
                   "INNER JOIN ent01_entidades ee ON ee.ent01_id = di.ent01_vendedorid " +
                   "LEFT JOIN seg02_usuarios us ON us.seg02_id = di.seg02_usuariocancelamentoid ";
        }
    }
}
