/*
 * Card record keyed by a string Id rather than a number. It is linked to an employee by
 * FuncionarioId, with FuncionarioNome stored alongside.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels
{
    public class CartaoIdentFid : EntityBase
    {
        public Guid   FuncionarioId { get; set; }
        public string Id { get; set; }
        public bool   Desativado { get; set; }
        public string FuncionarioNome { get; set; }
        public string Nivel { get; set; }
        public string Permissao { get; set; }
        public string PosicaoMemoria { get; set; }
        public int    QtdeAbastecimentoAberto { get; set; }
    }
}
