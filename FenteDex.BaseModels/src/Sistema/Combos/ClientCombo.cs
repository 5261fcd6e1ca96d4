/*
 * Plain holder of an id, a display text and a url for a selection list.
 */
using System;

namespace FenteDex.BaseModels.Sistema.Combos
{
   public class ClientCombo
    {
        public string Id { get; set; }
        public String Descricao { get; set; }
        public string Url { get; set; }
    }
}
