/*
 * Reads the event records stored for fiscal documents in dfe08_eventosdfe. GetEventosDFe lists the
 * event codes recorded for one access key, and GetSequencialEvento computes the next sequence
 * number for one event code.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.EFModel;

namespace FenteDex.Repository.DocumentosFiscais
{
    public class EventosDFeRepository : RepositoryBase<DFEventoDFe>
    {
        public IEnumerable<string> GetEventosDFe(string chnfe)
        {
            string sql = "SELECT dedf.dfe08_eventocodigo " +
                         "FROM dfe08_eventosdfe dedf " +
                              "WHERE dedf.dfe08_id = @ChaveAcesso";
            return Query<string>(sql, new { ChaveAcesso = chnfe });
        }

        public short GetSequencialEvento(string empresaid, string chnfe, string eventocodigo)
        {
            // The next number is the highest sequence for this company, key and code plus one;
            // with no prior event ISNULL yields 0, so the first event gets 1.
            string sql = $"SELECT ISNULL (MAX (de.dfe08_eventosequencial), 0) + 1 " +
                         $"FROM dfe08_eventosdfe de " +
                              "WHERE de.ent01_empresaid = @EmpresaId " +
                              "AND de.dfe08_id = @ChaveAcesso " +
                              "AND de.dfe08_eventocodigo = @EventoCodigo;";
            return QueryFirstOrDefault<short>(sql, new { EmpresaId = empresaid, ChaveAcesso = chnfe, EventoCodigo = eventocodigo });
        }
    }
}
