/*
 * CentralMensagem holds one message with origin and destination company and user, a creation time
 * and optional read, last-message and deletion times. Only the origin company is required; the
 * destination company and both users are nullable.
 */
using System;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.BaseModels.Sistema
{
    public class CentralMensagem : EntityBase
    {
        public long Id { get; set; }
        public string Anexo { get; set; }
        public DateTime DataHoraCriacao { get; set; }
        public DateTime? DataHoraExclusao { get; set; }
        public DateTime? DataHoraUltimaLeitura { get; set; }
        public DateTime? DataHoraUltimaMensagem { get; set; }
        public string Descricao { get; set; }
        public Guid EmpresaOrigemId { get; set; }
        /// <summary>
        /// With EmpresaDestinoId and UsuarioDestinoId both null, the message names no recipient in
        /// these fields.
        /// </summary>
        public Guid? EmpresaDestinoId { get; set; }
        public string Mensagem { get; set; }
        public string Numero { get; set; }
        public string Sistema { get; set; }
        public string TipoMensagemId { get; set; }
        public Guid? UsuarioDestinoId { get; set; }
        public Guid? UsuarioOrigemId { get; set; }

        public virtual Entidade EmpresaDestino { get; set; }
        public virtual Entidade EmpresaOrigem { get; set; }
        public virtual TPMensagem TipoMensagem { get; set; }
        public virtual Usuario UsuarioDestino { get; set; }
        public virtual Usuario UsuarioOrigem { get; set; }
    }
}
