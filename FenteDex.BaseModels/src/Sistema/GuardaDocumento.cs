/*
 * GuardaDocumento holds a stored file with its extension, hash, compression flag and type, and the
 * Entidade records it belongs to.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
    public class GuardaDocumento : EntityBase
    {
        /// <summary>
        /// TipoGuardaDocumentoAccept and TipoGuardaDocumentoNome are plain text fields kept beside
        /// TipoGuardaDocumentoId, apart from the TipoGuardaDocumento reference.
        /// </summary>
        public string TipoGuardaDocumentoAccept { get; set; }
        public string TipoGuardaDocumentoNome { get; set; }
        public int Id { get; set; }
        public string Arquivo { get; set; }
        public string ArquivoExtensao { get; set; }
        public bool Compactado { get; set; }
        public DateTime DataInclusao { get; set; }
        public string Hash { get; set; }
        public string Nome { get; set; }
        public string Observacao { get; set; }
        public int TipoGuardaDocumentoId { get; set; }

        public virtual ICollection<Entidade> Entidades { get; set; }
        public virtual TPGuardaDocumento TipoGuardaDocumento { get; set; }
    }
}
