using FenteDex.Library.BaseObjects;

namespace Evnobex.DataTrack.EFModel.Data;

public class Subscriber : EntityBase
{
    public string Id { get; set; }
    public string ChaveAutorizacao { get; set; }
    public bool IsNew { get; set; }
    public string QueryFilters { get; set; }
    public string TenantId { get; set; }
    public string TipoIntegracao { get; set; }

    /// <summary>
    /// Aplica ao script os filtros do assinante ("{placeholder}:valor;..."): cada placeholder é trocado pelo
    /// valor; entradas que não têm esse formato (ex.: vazias) são ignoradas.
    /// </summary>
    public string AplicaQueryFilters(string script)
    {
        foreach (var filter in QueryFilters.Split(';'))
        {
            var valueFilter = filter.Split(':');
            if (valueFilter.Length == 2)
                script = script.Replace(valueFilter[0], valueFilter[1]);
        }
        return script;
    }

    /// <summary>
    /// Aliases match the property names so a raw query binds by name. There is no filter, so every
    /// subscriber is returned. Callers append clauses after the trailing space.
    /// </summary>
    public static string GetSqlQuery()
    {
        return $"SELECT sa.sis03_id Id , sa.sis03_chaveautorizacao ChaveAutorizacao, sa.sis03_isnew IsNew , sa.sis03_queryfilters QueryFilters , sa.sis03_tenantid TenantId , sa.sis03_tipointegracao TipoIntegracao FROM dtk.sis03_assinantes sa ";
    }
}
