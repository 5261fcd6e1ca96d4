/*
 * Entity for a fiscal document protocol with its access key, return date, number, contingency flag
 * and XML, plus a base SELECT that reads these columns.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais
{
    public class DFProtocolo : EntityBase
    {
        public string Origem { get; set; }
        public string OrigemId { get; set; }

        public string ChaveAcesso { get; set; }
        public DateTime DataRetorno { get; set; }
        public bool ContingenciaOffLine { get; set; }
        public string Numero { get; set; }
        public string Xml { get; set; }

        /// <summary>
        /// Returns a SELECT without WHERE; the aliases equal the property names, and the trailing
        /// space lets callers append filters.
        /// </summary>
        public static string GetSqlQuery()
        {
            return "SELECT dp.dfe10_chaveacesso ChaveAcesso , dp.dfe10_contingenciaoffline ContingenciaOffLine , dp.dfe10_dataretorno DataRetorno , dp.dfe10_numero Numero , dp.dfe10_origem Origem, dp.dfe10_origemid OrigemId, dp.dfe10_xml Xml " +
                   " FROM  dfe10_protocolos dp ";
        }
    }
}
