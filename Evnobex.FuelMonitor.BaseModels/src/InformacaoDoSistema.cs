/*
 * System information row paired with a static SQL text that reads the matching table columns.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels
{
    public class InformacaoDoSistema : EntityBase
    {
        public Guid    Id { get; set; }
        public string  AtivacaoId { get; set; }
        public string  EmpresaId { get; set; }
        public string  MQUrl { get; set; }
        public string  VersaoDb { get; set; }
        public string  VersaoSistema { get; set; }

        /// <summary>
        /// Each column is aliased to the property of the same name, so a mapper that matches by
        /// name can fill this class. WITH(NOLOCK) reads without shared locks, so uncommitted data
        /// may be returned. There is no WHERE clause, so every row is returned.
        /// </summary>
        public static string GetSqlQuery()
        {
            return "SELECT si.sis00_id Id, si.sis00_ativacaoid AtivacaoId, si.sis00_empresaid EmpresaId, si.sis00_mqurl MQUrl, si.sis00_versaodb VersaoDb, si.sis00_versaosistema VersaoSistema FROM fmr.sis00_informacoesdosistema si  WITH(NOLOCK) ";
        }
    }
}
