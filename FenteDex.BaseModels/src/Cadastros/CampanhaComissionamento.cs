/*
 * Describes a commissioning campaign that belongs to one company through EmpresaId and the Empresa
 * navigation. The campaign runs from DataInicial to DataFinal and has flags that switch off the
 * campaign or its conditions, plus two Retroagir flags. Products, employees and conditions attach
 * through three relationship collections, and DVComissionamento holds the sales-document records
 * tied to the campaign.
 */
using System;
using System.Collections.Generic;
using FenteDex.Library.Extensions;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros
{
    public class CampanhaComissionamento : EntityBase
    {
        #region SerializaveisAlteraveis

        public int Id { get; set; }
        public DateTime DataFinal { get; set; }
        public DateTime DataInicial { get; set; }
        public String Descricao { get; set; }
        public Boolean Desativado { get; set; }
        public Boolean DesativarCondicoes { get; set; }
        public Guid EmpresaId { get; set; }
        public String Nome { get; set; }
        public Boolean RetroagirMaiorTaxaComissao { get; set; }
        public Boolean RetroagirVendasAnteriorPrimeiraMeta { get; set; }
        #endregion Serializaveis

        #region Objetos Tipados

        public virtual ICollection<DocumentosVendas.DVComissionamento> DVComissionamento { get; set; }

        public virtual Entidade Empresa { get; set; }

        /// <summary>
        /// Each of these three collections holds link records, not the products, employees or
        /// conditions themselves.
        /// </summary>
        public virtual ICollection<Relacionamentos.REL19_CAD10xPRD01> CampanhasProdutos { get; set; }
        public virtual ICollection<Relacionamentos.REL20_CAD10xENT01> CampanhasFuncionarios { get; set; }
        public virtual ICollection<Relacionamentos.REL21_CAD10xCondicoes> CampanhasCondicoes { get; set; }

        #endregion
    }
}
