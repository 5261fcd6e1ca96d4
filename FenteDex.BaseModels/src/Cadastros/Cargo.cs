/*
 * A job position record: a name, five boolean role flags (Caixeiro, Cobrador, Entregador, Gerente,
 * Vendedor) that nothing here stops from being true together, and the Funcionario records holding
 * the position.
 */
using System;
using System.Collections.Generic;
using FenteDex.Library.Extensions;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros
{
    public class Cargo : EntityBase
    {
        #region SerializaveisAlteraveis

        public Int32 Id { get; set; }
        public Boolean Caixeiro { get; set; }
        public Boolean Cobrador { get; set; }
        public Boolean Entregador { get; set; }
        public Boolean Gerente { get; set; }
        public String Nome { get; set; }
        public Boolean Vendedor { get; set; }
        #endregion Serializaveis

        #region Objetos Tipados

        public ICollection<Funcionario> Funcionarios { get; set; }

        #endregion
    }
}
