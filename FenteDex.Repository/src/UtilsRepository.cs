/*
 * Moves a date to the next business day through ToNextBusinessDay, skipping the holidays that
 * FeriadosRepository lists for the given company.
 */
using System;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Cadastros;

namespace FenteDex.Repository
{
    public class UtilsRepository : RepositoryCommom
    {
        public DateTime GetNextBusinessDay(DateTime dataHora, string empresaId = "")
        {
            string[] feriados;
            // Holidays are loaded on every call, and the repository is disposed before the date is
            // computed.
            using (var fr = new FeriadosRepository())
            {
                feriados = fr.GetFeriadosList(empresaId);
            }
            return dataHora.ToNextBusinessDay(feriados);
        }
    }
}
