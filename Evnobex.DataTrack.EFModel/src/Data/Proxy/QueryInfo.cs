/*
 * Holds delete, select and two where scripts, plus a parameter, all as plain strings.
 */
namespace Evnobex.DataTrack.EFModel.Data.Proxy;

public class QueryInfo
{
    public string Delete { get; set; }
    public string Select { get; set; }
    public string Parametro { get; set; }
    public string WhereInitial { get; set; }
    public string WhereTrigger { get; set; }
}
