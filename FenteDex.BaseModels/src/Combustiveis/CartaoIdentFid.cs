/*
 * Describes an identification card, keyed by a string id, with an optional employee, its level,
 * its permission, and links to dependents, monitors and custom product values. The monitor links
 * go through the REL24 join entity, which MonitorCombustivel also exposes as CartoesIdentFid.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis
{
    public class CartaoIdentFid : EntityBase
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public bool Desativado { get; set; }
        public Guid? FuncionarioId { get; set; }
        /// <summary>
        /// Nivel and Permissao are stored as strings, the same form that Nivel.ToCaseWhen and
        /// Permissao.ToCaseWhen take to look up a description.
        /// </summary>
        public string Nivel { get; set; }
        public string Permissao { get; set; }
        public int QtdeAbastecimentoAberto { get; set; }
        /// <summary>
        /// Flag stored beside the Monitores collection; nothing in this class ties the two
        /// together.
        /// </summary>
        public bool SincronizarComTodosMonitores { get; set; }

        #region Propriedades de Relacionamento
        public virtual Funcionario Funcionario { get; set; }
        public virtual ICollection<Dependente> Dependentes { get; set; }
        public virtual ICollection<REL24_CMB03xCMB09> Monitores { get; set; }
        public virtual ICollection<REL25_CMB03xPRD13> ProdutosValoresPersonalizados { get; set; }
        #endregion
    }
}
