/*
 * Plain holder of an integer id and a display text for a selection list.
 */
using System;

namespace FenteDex.BaseModels.Sistema.Combos
{
   public class ComboEtiqueta
    {
        public int Id { get; set; }
        public String Descricao { get; set; }
    }
}
