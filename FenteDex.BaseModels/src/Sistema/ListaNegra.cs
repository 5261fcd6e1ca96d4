/*
 * ListaNegra holds one entry with inclusion and optional removal data, the user who did each, and
 * an optional linked Entidade.
 */
using System;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
    public class ListaNegra : EntityBase
    {
        public bool Cliente { get; set; }
        public string UsuarioInclusaoNome { get; set; }
        public string UsuarioRemocaoNome { get; set; }
        public long Id { get; set; }
        public string Codigo { get; set; }
        public DateTime DataInclusao { get; set; }
        /// <summary>
        /// DataRemocao and UsuarioRemocaoId are nullable, so an entry with both null has not been
        /// removed.
        /// </summary>
        public DateTime? DataRemocao { get; set; }
        /// <summary>
        /// Nullable, so an entry can name someone by Codigo and Nome alone.
        /// </summary>
        public Guid? EntidadeId { get; set; }
        public string Motivo { get; set; }
        public string Nome { get; set; }
        public string TipoEntrada { get; set; }
        public string TipoSaida { get; set; }
        public Guid UsuarioInclusaoId { get; set; }
        public Guid? UsuarioRemocaoId { get; set; }

        public virtual Entidade Entidade { get; set; }
        public virtual Usuario UsuarioInclusao { get; set; }
        public virtual Usuario UsuarioRemocao { get; set; }
    }
}
