/*
 * Records a seal put on a pump: the company, the pump, when it was applied, and, once replaced,
 * when and by which seal number. The user who registered the seal is required, while the employee
 * is optional.
 */
using System;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis
{
    public class LacreBombaUtilizado : EntityBase
    {
        public Guid EmpresaId { get; set; }
        public int Id { get; set; }
        public int BombaId { get; set; }
        public DateTime DataAplicacaoDoLacre { get; set; }
        /// <summary>
        /// Null while the seal is still in place; NumeroDoLacreSubstituto pairs with this date when
        /// a replacement is recorded.
        /// </summary>
        public DateTime? DataSubstituicaoDoLacre { get; set; }
        public string NumeroDoLacreAplicado { get; set; }
        public string NumeroDoLacreSubstituto { get; set; }
        /// <summary>
        /// UsuarioId is a non-nullable Guid, while FuncionarioId may be null.
        /// </summary>
        public Guid UsuarioId { get; set; }
        public Guid? FuncionarioId { get; set; }

        #region Propriedades de Relacionamento
        public virtual BombaCombustivel Bomba { get; set; }
        public virtual Usuario Usuario { get; set; }
        public virtual Funcionario Funcionario { get; set; }
        #endregion
    }
}
