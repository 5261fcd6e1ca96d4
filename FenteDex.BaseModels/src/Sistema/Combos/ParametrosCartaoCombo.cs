/*
 * Same shape as ComboEtiqueta: an integer id plus a display text for a selection list.
 */
using System;

namespace FenteDex.BaseModels.Sistema.Combos
{
    public class ParametrosCartaoCombo
    {
        public int Id { get; set; }
        public String Descricao { get; set; }
    }
}
