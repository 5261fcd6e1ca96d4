/*
 * Card picker item with account id, installment flag, PrazoReembolso and DFe payment type;
 * FornecedorId is nullable, so a card may have no supplier.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Combos
{
    public class ComboCartao
    {
        public int Id { get; set; }
        public int ContaCorrenteId { get; set; }
        public string Descricao { get; set; }
        public Guid? FornecedorId { get; set; }
        public string Nome { get; set; }
        public bool PermiteParcelamento { get; set; }
        public int PrazoReembolso { get; set; }
        public string Tipo { get; set; }
        public string TipoPagamentoDFe { get; set; }
    }

}
