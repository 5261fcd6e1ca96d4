/*
 * Records one CalculoValeFrete run for a company (EmpresaId/Empresa) and a user
 * (UsuarioId/Usuario), with its operation and validation times and a message for the operator. Its
 * lines sit in CalculosValesFretesMovimentos, and each line points back through
 * CalculoValeFreteId.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class CalculoValeFrete : EntityBase
    {
        public int Id { get; set; }
        public Guid EmpresaId { get; set; }
        public DateTime DataHoraOperacao { get; set; }
        public DateTime DataHoraValidacao { get; set; }
        public string MensagemParaOperador { get; set; }
        public Guid UsuarioId { get; set; }
        public virtual Entidade Empresa { get; set; }
        public virtual Usuario Usuario { get; set; }
        public virtual ICollection<CalculoValeFreteMovimento> CalculosValesFretesMovimentos { get; set; }
    }
}
