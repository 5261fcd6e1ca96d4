/*
 * Links a fuel nozzle to a PDV parameter set by int keys. GetSqlQuery returns unfiltered SQL
 * reading both keys from dbo.rel23_cad06xcmb02, aliased to the property names.
 */
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL23_CAD06XCMB02 : EntityBase
    {
        public int BicoId { get; set; }
        public int PDVParametroId { get; set; }

        public virtual BicoCombustivel Bico { get; set; }
        public virtual PDVParametro PDVParametro { get; set; }

        public static string GetSqlQuery()
        {
            return $@"SELECT rcb.cmb02_id BicoId, rcb.cad06_id PDVParametroId FROM dbo.rel23_cad06xcmb02 rcb ";
        }
    }
}
