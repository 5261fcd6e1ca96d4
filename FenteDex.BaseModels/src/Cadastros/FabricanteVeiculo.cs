/*
 * A vehicle manufacturer record with TipoId beside the TipoVeiculo navigation, a plain Sistema
 * flag, and ModelosVeiculo listing the ModeloVeiculo records whose FabricanteVeiculoId points back
 * here.
 */
using System;
using System.Collections.Generic;
using FenteDex.Library.Extensions;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros
{
    public class FabricanteVeiculo : EntityBase
    {
        #region SerializaveisAlteraveis
        public Int32 Id { get; set; }
        public String Nome { get; set; }
        public Boolean Sistema { get; set; }
        public Int32 TipoId { get; set; }
        #endregion Serializaveis

        #region Objetos Tipados

        public virtual ICollection<ModeloVeiculo> ModelosVeiculo { get; set; }
        public virtual TPVeiculo TipoVeiculo { get; set; }

        #endregion
    }
}
