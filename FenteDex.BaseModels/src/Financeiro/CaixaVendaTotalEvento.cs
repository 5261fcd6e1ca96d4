/*
 * Records one event logged against a caixa total, with its history text, time and user, and
 * supplies the SELECT that CaixaVendaTotal nests to load those events.
 */
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro
{
    public class CaixaVendaTotalEvento : EntityBase
    {
        ///// Declaraçao dos objetos de transientes
        public string UsuarioNome { get; set; }

        ///// Declaração das propriedades persistentes
        public long CaixaId { get; set; }

        public long Id { get; set; }

        public Guid? OperadorId { get; set; }

        public string TipoId { get; set; }

        public string TotalId { get; set; }

        public System.DateTime DataHora { get; set; }

        public string Historico { get; set; }

        public string OrigemId { get; set; }

        public Guid UsuarioId { get; set; }
        public virtual Usuario Usuario { get; set; }

        public static String GetSqlQuery(Boolean runondtk)
        {
            // The query ends without a WHERE and with a trailing space so CaixaVendaTotal can
            // append its filter on alias fcte; with runondtk true CaixaId is 0, and UsuarioNome is
            // the upper-cased login of the joined user.
            return $"SELECT {(!runondtk ? "fcte.fin05_id" : "0")} CaixaId, fcte.fin13_id Id, fcte.fin06_id TotalId, " +
                $"fcte.ent01_operadorid OperadorId, fcte.tip10_id TipoId, fcte.fin13_datahora DataHora, " +
                $"fcte.fin13_historico Historico, " +
                $"fcte.seg02_id UsuarioId , UPPER(us.seg02_login) UsuarioNome " + 
                $"FROM dbo.[fin13_caixas-totais-eventos] fcte " +
                $"INNER JOIN dbo.seg02_usuarios us ON us.seg02_id = fcte.seg02_id ";
        }
    }
}
