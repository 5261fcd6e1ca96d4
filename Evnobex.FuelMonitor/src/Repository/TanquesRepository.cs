/*
 * Reads the tank records of one monitor with raw SQL and maps the columns onto Tanque through
 * their aliases. GetTanque narrows GetTanques with a code filter and takes the first match or
 * null. FromConnected copies the identity fields into a fresh Tanque and leaves Desativado and
 * Estoque at their defaults.
 */
using System.Collections.Generic;
using System.Linq;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.Repository.Base;

namespace Evnobex.FuelMonitor.Repository;

public class TanquesRepository : RepositoryBase<Tanque>
{    
    private static Tanque FromConnected(Tanque value)
    {
        return new Tanque()
        {
            Id = value.Id,
            MonitorId = value.MonitorId,
            CodigoMonitor = value.CodigoMonitor,
            Descricao = value.Descricao,
            Numero = value.Numero
        };
    }
    public Tanque GetTanque(System.Guid monitorid, string tanquecodigo)
    {
        // Single quotes in the code are doubled so they stay inside the literal; for example, A'1
        // becomes fmr08_codigo = 'A''1'. A null code gives fmr08_codigo = ''.
        return GetTanques(monitorid, "fmr08_codigo = '" + tanquecodigo?.Replace("'", "''") + "'").FirstOrDefault();
    }
    public List<Tanque> GetTanques(System.Guid monitorid, string filter = "")
    {
        var tanksql = "SELECT fmr08_id Id, " +
                      "fmr02_id MonitorId, " +
                      "fmr08_codigo CodigoMonitor, " +
                      "fmr08_descricao Descricao, " +
                      "fmr08_desativado Desativado, " +
                      "fmr08_estoque Estoque, " +
                      "fmr08_numero Numero " +
                      "FROM fmr.fmr08_tanques WITH(NOLOCK) " +
                     $"WHERE fmr02_id = '{monitorid}' ";

        // filter is raw SQL appended after AND, so callers must pass a complete condition with its
        // values already escaped.
        if (!string.IsNullOrEmpty(filter))
            tanksql += "AND " + filter;

        return Query<Tanque>(tanksql).ToList();
    }

}
