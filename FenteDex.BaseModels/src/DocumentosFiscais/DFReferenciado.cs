using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais
{
    /// <summary>
    /// Document referenced by a fiscal document.
    /// </summary>
    public class DFReferenciado : EntityBase
    {
        public long InformacaoId { get; set; }

        public string ChaveAcesso { get; set; }
        public string CodigoVenda { get; set; }
        public DateTime DataEmissao { get; set; }
        public string InfoRefIdDtkId { get; set; }
        public long VendaId { get; set; }
        public long? InfoRefId { get; set; }
        public string Modelo { get; set; }
        public string Numero { get; set; }
        public string Serie { get; set; }
        public decimal Valor { get; set; }

        public virtual DFInformacao Informacao { get; set; }

        /// <summary>
        /// With runondtk the local ids become 0 and InfoRefIdDtkId becomes the referenced document
        /// id and company id joined by a colon; otherwise that column is NULL. The left join on
        /// dfOr keeps rows whose referenced document is missing.
        /// </summary>
        public static string GetSqlQuery(bool runondtk)
            => "SELECT " + (!runondtk ? "dr.dfe01_id" : "0") + " InformacaoId, " +
               "dr.dfe02_chaveacesso ChaveAcesso, " +
               "dvOr.dvs01_codigo CodigoVenda, dfOr.dfe01_datahoraemissao DataEmissao, " +
               (!runondtk ? "dr.dfe01_inforefid" : "0") + " InfoRefId, " +
               (!runondtk ? "NULL" : "CASE WHEN dfOr.dfe01_id IS NULL THEN NULL ELSE CONCAT(dfOr.dfe01_id, ':', dfOr.ent01_empresaid) END") + " InfoRefIdDtkId," +
               "dr.dfe02_modelo Modelo," +
               "dr.dfe02_numero Numero," +
               "dr.dfe02_serie Serie," +
               "dr.dfe02_valor Valor, " +
               (!runondtk ? "dvOr.dvs01_id" : "0") + 
               " VendaId  FROM dfe02_referenciados dr " +
               "LEFT JOIN dbo.dvs01_informacoes dvOr ON dvOr.dfe01_id = dr.dfe01_inforefid " +
               "LEFT JOIN dbo.dfe01_informacoes dfOr ON dfOr.dfe01_id = dr.dfe01_inforefid ";
    }
}
