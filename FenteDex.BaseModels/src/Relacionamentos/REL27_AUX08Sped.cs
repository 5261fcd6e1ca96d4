/*
 * Maps a CST and an entry CST for a tax to a CFOP. All four keys are strings, and only the CST has
 * a navigation object.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL27_AUX08Sped : EntityBase
    {
        public string CSTId { get; set; }
        public string CSTEntradaId { get; set; }
        public string TributoId { get; set; }

        /// <summary>
        /// With AllowEmptyStrings, validation accepts an empty string but rejects null. The
        /// attribute declares an empty default value.
        /// </summary>
        [Required(AllowEmptyStrings = true), DefaultValue("")]
        public string CFOPId { get; set; }

        public virtual CST Cst { get; set; }
    }
}
