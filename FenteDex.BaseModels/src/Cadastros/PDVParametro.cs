/*
 * Holds settings for one PDV, keyed by PDVId, with an optional PDVPrincipalId that points at
 * another PDV. Opening and closing times are kept as strings, next to flags for whether they are
 * respected. GetSqlQuery reads the matching columns from cad06_pdvparametros and fills Bicos and
 * GruposProdutos with nested JSON built from the two relationship classes' own queries.
 */
using System;
using System.Collections.Generic;
using FenteDex.Library.Extensions;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;


namespace FenteDex.BaseModels.Cadastros
{
    public class PDVParametro : EntityBase
    {
        #region SerializaveisAlteraveis
        public Int32 Id { get; set; }
        public Boolean Desativado { get; set; }
        public string HorarioFim { get; set; }
        public string HorarioInicio { get; set; }
        public Boolean Individualizado { get; set; }
        public Int32 PDVId { get; set; }
        public Int32? PDVPrincipalId { get; set; }
        public Boolean Principal { get; set; }
        public Boolean PossuiCaixeiro { get; set; }
        public Boolean RespeitarHorarioAbertura { get; set; }
        public Boolean RespeitarHorarioFechamento { get; set; }
        public Boolean SolicitarAuthClienteSemLimite { get; set; }
        #endregion

        public static String GetSqlQuery()
        {
            // Each nested subquery is correlated on cad06_id and uses FOR JSON PATH with the array
            // wrapper, so both columns hold JSON arrays. No WHERE follows the FROM, so as written
            // the query returns every parameter row.
            return $@"SELECT cps.cad06_id Id, ({REL23_CAD06XCMB02.GetSqlQuery()} WHERE rcb.cad06_id = cps.cad06_id FOR JSON PATH) Bicos, cps.cad06_desativado Desativado, ({REL15_CAD06XPRD03.GetSqlQuery()} WHERE rc.cad06_id = cps.cad06_id FOR JSON PATH) GruposProdutos, cps.cad06_horariofim HorarioFim, cps.cad06_horarioinicio HorarioInicio, cps.cad06_individualizado Individualizado, cps.cad05_id PDVId, cps.cad05_principalid PDVPrincipalId, cps.cad06_principal Principal, cps.cad06_possuicaixeiro PossuiCaixeiro, cps.cad06_respeitarhorarioabertura RespeitarHorarioAbertura, cps.cad06_respeitarhorariofechamento RespeitarHorarioFechamento, cps.cad06_solicitarauthclientesemlimite SolicitarAuthClienteSemLimite FROM dbo.cad06_pdvparametros cps ";
        }

        #region Objetos Tipados

        public virtual ICollection<Relacionamentos.REL23_CAD06XCMB02> Bicos { get; set; }
        public virtual ICollection<Relacionamentos.REL15_CAD06XPRD03> GruposProdutos { get; set; }

        public virtual PDV PDV { get; set; }
        public virtual PDV PDVPrincipal { get; set; }

        #endregion
    }
}
