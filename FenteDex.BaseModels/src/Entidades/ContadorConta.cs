/*
 * Describes one account in a chart of accounts: its code, nature code, description, level, account
 * type and a reference plan code. ContadorId ties it to an Entidade, and the string
 * TipoOperacaoContabilId ties it to an accounting operation type.
 */
using System;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades
{
    /// <summary>
    /// Entidade referente as contas do Plano de Contas Contabilista
    /// </summary>
    public class ContadorConta : EntityBase
    {
        public int Id { get; set; }
        public string Codigo { get; set; }
        public string CodigoNatureza { get; set; }
        public Guid ContadorId { get; set; }
        public string Descricao { get; set; }
        public int Nivel { get; set; }
        public string PlanoContasRFB { get; set; }
        public string TipoConta { get; set; }
        public string TipoOperacaoContabilId { get; set; }

        public virtual Entidade EntidadeContador { get; set; }
        public virtual TPOperacaoContabil TipoOperacaoContabil { get; set; }
    }
}
