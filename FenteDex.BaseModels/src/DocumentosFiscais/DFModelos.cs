/*
 * Two related entities: a model with creation and alteration audit fields, and its parameters.
 * Each parameter belongs to a model through ModeloId and may point to a parent parameter through
 * ParametroId, so parameters can nest.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais
{
    public class DFModelo : EntityBase
    {
        public int Id { get; set; }
        public DateTime? DataAlteracao { get; set; }
        public DateTime DataCriacao { get; set; }
        public string Descricao { get; set; }
        public string Observacoes { get; set; }
        /// <summary>
        /// Alteration audit fields are nullable, while the creation fields are required values.
        /// </summary>
        public Guid? UsuarioAlteracaoId { get; set; }
        public Guid UsuarioCriacaoId { get; set; }

        public virtual ICollection<DFModeloParametro> Parametros { get; set; }
        public virtual Usuario UsuarioAlteracao { get; set; }
        public virtual Usuario UsuarioCriacao { get; set; }
    }

    public class DFModeloParametro : EntityBase
    {
        public int ModeloId { get; set; }
        public int Id { get; set; }
        public string Campo { get; set; }
        public string Tabela { get; set; }
        public string Formula { get; set; }
        /// <summary>
        /// A null ParametroId leaves the parameter without a parent; Parametro and Parametros form
        /// the self-reference.
        /// </summary>
        public int? ParametroId { get; set; }
        public string Tipo { get; set; }
        public string Valor { get; set; }
        public string ValorTipo { get; set; }

        public virtual DFModelo Modelo { get; set; }
        public virtual DFModeloParametro Parametro { get; set; }
        public virtual ICollection<DFModeloParametro> Parametros { get; set; }
    }
}
