/*
 * Proxy for an entity referenced by a fiscal document, with Guid id, code, IE, name and an
 * Endereco from Cadastros.
 */
using System;
using FenteDex.BaseModels.Cadastros;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais.Proxy
{
    /// <summary>
    /// Proxy do Entidade
    /// </summary>
    public class EntidadeDF : EntityProxyBase
    {
        #region Propriedades

        public Guid Id { get; set; }

        public string Codigo { get; set; }

        public string IE { get; set; }

        public string Nome { get; set; }

        public Endereco Endereco { get; set; }

        #endregion Propriedades
    }
}
