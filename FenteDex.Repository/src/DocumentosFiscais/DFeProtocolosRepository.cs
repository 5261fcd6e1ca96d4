/*
 * Reads and writes protocol records in dfe10_protocolos, each tied either to an access key or to
 * an origin/origin-id pair, with the XML stored compressed as Base64. SearchTyped picks its filter
 * from how many key values it gets. SaveProtocolo reuses that search to find an existing row for
 * the same origin pair before calling AddOrUpdate, so saving again updates that row instead of
 * adding one. GetXmlProtocolo rebuilds one nfeProc document from the protocol whose origin is
 * "DFe", attaches every other protocol of the same note as an event, and returns the result
 * recompressed.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.Leiautes.DFe;
using FenteDex.EFModel;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;

namespace FenteDex.Repository.DocumentosFiscais
{
    public class DFeProtocolosRepository : RepositoryBase<DFProtocolo>
    {
        public DFeProtocolosRepository(ModelDb modelcontext = null) : base(modelcontext)
        {

        }

        /// <summary>
        /// One key value filters by access key and two filter by origin then origin id; any other
        /// count returns null without querying, and empresaid is not used in either filter. Each
        /// key goes through ToString, so a null key becomes a null parameter.
        /// </summary>
        public override DFProtocolo SearchTyped(Guid? empresaid, params object[] keyValues)
        {
            string sql = "SELECT dp.dfe10_chaveacesso ChaveAcesso, dp.dfe10_numero Numero, dp.dfe10_dataretorno DataRetorno, dp.dfe10_contingenciaoffline ContingenciaOffLine, dp.dfe10_origem Origem, dp.dfe10_origemid OrigemId, dp.dfe10_xml Xml FROM dfe10_protocolos dp WHERE ";
            object parametros;

            if (keyValues.Length == 1)
            {
                sql += "dp.dfe10_chaveacesso = @ChaveAcesso ";
                parametros = new { ChaveAcesso = keyValues[0]?.ToString() };
            }
            else if (keyValues.Length == 2)
            {
                sql += "dp.dfe10_origem = @Origem " +
                       "AND dp.dfe10_origemid = @OrigemId ";
                parametros = new { Origem = keyValues[0]?.ToString(), OrigemId = keyValues[1]?.ToString() };
            }
            else
            {
                return null;
            }
            return QueryFirstOrDefault<DFProtocolo>(sql, parametros);
        }

        public IEnumerable<DFProtocolo> GetDFProtocolos(string origem, string id)
        {
            string sql = "SELECT dp.dfe10_chaveacesso ChaveAcesso, dp.dfe10_numero Numero, dp.dfe10_dataretorno DataRetorno, dp.dfe10_contingenciaoffline ContingenciaOffLine, dp.dfe10_origem Origem, dp.dfe10_origemid OrigemId, dp.dfe10_xml Xml " +
                         $"FROM dfe10_protocolos dp " +
                              "WHERE dp.dfe10_origem = @Origem " +
                              "AND dp.dfe10_origemid = @OrigemId";
            return Query<DFProtocolo>(sql, new { Origem = origem, OrigemId = id });
        }

        /// <summary>
        /// idnf must not be null, since its Length is read while building the query. A 44-character
        /// value is matched against the access key directly; any other value is matched against
        /// dfe01_id through the join.
        /// </summary>
        public string GetXmlProtocolo(string idnf)
        {
            nfeProc xmlresult = null;
            string sql = "SELECT dp.dfe10_chaveacesso ChaveAcesso, dp.dfe10_numero Numero, dp.dfe10_dataretorno DataRetorno, dp.dfe10_contingenciaoffline ContingenciaOffLine, dp.dfe10_origem Origem, dp.dfe10_origemid OrigemId, dp.dfe10_xml Xml " +
                $"FROM dfe10_protocolos dp " +
                $"LEFT JOIN dfe01_informacoes di ON dp.dfe10_chaveacesso = di.dfe01_chaveacesso " +
                     $"WHERE {(idnf.Length == 44 ? "dp.dfe10_chaveacesso = @IdNf" : "di.dfe01_id = @IdNf")}";
            var listprotocolos = Query<DFProtocolo>(sql, new { IdNf = idnf });
            // Only the first row with origin "DFe" becomes the base document; without such a row
            // the method returns null even if event rows exist.
            var nfeproc = listprotocolos.FirstOrDefault(x => x.Origem == "DFe");
            if (nfeproc != null)
            {
                xmlresult = XmlHelper.UnSerializer<nfeProc>(nfeproc.Xml.DecompressFromBase64());
                // Every remaining row, whatever its origin, is deserialized as procEventoNFe and
                // appended to Eventos.
                var eventos = listprotocolos.Where(x => x.Origem != "DFe");
                foreach (var evento in eventos)
                {
                    xmlresult.Eventos.Add(XmlHelper.UnSerializer<procEventoNFe>(evento.Xml.DecompressFromBase64()));
                }
            }
            if (xmlresult != null)
            {
                string xmlbase = XmlHelper.DoSerializer(xmlresult, "");   // Normaliza o xml
                // An empty serialization gives null instead of a compressed empty string.
                if (!string.IsNullOrEmpty(xmlbase))
                {
                    return xmlbase.CompressToBase64();
                }
            }
            return null;
        }

        public DFProtocolo SaveProtocolo(string chnfe, string dataautorizacao, string numero,
            string origem, string origemid, string xmlprocesso, bool contingencia = false)
        {
            // The lookup uses only origin and origin id (the two-key branch of SearchTyped), so a
            // row for the same pair is overwritten even if the access key differs.
            DFProtocolo proto = SearchTyped(null, origem, origemid) ?? new DFProtocolo();
            proto.ChaveAcesso = chnfe;
            proto.ContingenciaOffLine = contingencia;
            // The date text is converted with ToDateTime and its Value is read, so the text must
            // convert to a date.
            proto.DataRetorno = dataautorizacao.ToDateTime().Value;
            proto.Origem = origem;
            proto.OrigemId = origemid;
            proto.Numero = numero;
            // Stored compressed so the readers above can restore it with DecompressFromBase64.
            proto.Xml = xmlprocesso.CompressToBase64();
            return AddOrUpdate(proto) as DFProtocolo;
        }
    }
}
