/*
 * Maps one posting to the chart of accounts for a company: account and account type, value, date
 * and time, history, origin and related document, with the flags Anterior and Partida. Navigation
 * properties tie it to the company entity, its PlanoDeConta, the TPPlanoConta type and a
 * Transacao.
 */
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro
{
    public class MovimentacaoPC : EntityBase
    {
        public string DocumentoFinanceiroId { get; set; }
        public string RegistroId { get; set; }
        public long Id { get; set; }

        public bool Anterior { get; set; }

        public string DashStamp { get; set; }

        public DateTime DataHoraMovimento { get; set; }

        public Guid EmpresaId { get; set; }

        public string Historico { get; set; }

        public string Origem { get; set; }

        public string OrigemId { get; set; }
        public string Observacao { get; set; }

        public bool Partida { get; set; }

        public string PlanoDeContasId { get; set; }

        public string Tipo { get; set; }

        public int TipoPlanoContaId { get; set; }

        public decimal Valor { get; set; }

        public virtual Entidade Empresa { get; set; }

        public virtual PlanoDeConta PlanoDeConta { get; set; }

        public virtual TPPlanoConta TipoPlanoConta { get; set; }

        public virtual Transacao Transacao { get; set; }
    }
}
