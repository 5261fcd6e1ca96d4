/*
 * Links an Entidade to a TPEntidade through EntidadeId and the string TipoId, alongside a parent
 * Guid and several flags. Blocking, deactivation and deletion each have a flag or date paired with
 * a nullable user Guid, so a row can have none of them set. Virtual properties expose the related
 * account, entity, type and user objects.
 */
using System;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL01_ENT01XTIP01 : EntityBase
    {
        public Guid EntidadeId { get; set; }
        public string TipoId { get; set; }
        public Guid EntidadeParentId { get; set; }
        public bool AtivarExcecao { get; set; }
        public bool Bloqueado { get; set; }
        /// <summary>
        /// Nullable, so a row can exist with no ContaCorrente linked.
        /// </summary>
        public int? ContaCorrenteId { get; set; }
        public DateTime? DataBloqueio { get; set; }
        public DateTime? DataDesativacao { get; set; }
        public DateTime? DataExclusao { get; set; }
        public bool Desativado { get; set; }
        public bool FornecedorServicos { get; set; }
        public bool RecolheIrrf { get; set; }
        public Guid? UsuarioBloqueioId { get; set; }
        public Guid? UsuarioDesativacaoId { get; set; }
        public Guid? UsuarioExclusaoId { get; set; }

        public virtual ContaCorrente ContaCorrente { get; set; }
        public virtual Entidade Entidade { get; set; }
        public virtual TPEntidade TipoEntidade { get; set; }
        public virtual Usuario UsuarioBloqueio { get; set; }
        public virtual Usuario UsuarioDesativacao { get; set; }
        public virtual Usuario UsuarioExclusao { get; set; }
    }
}
