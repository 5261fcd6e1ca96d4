/*
 * Pairs an identifier with a key value, both held as strings.
 */
namespace Evnobex.DataTrack.EFModel.Data.Proxy;

public class QueryData
{
    public string Id { get; set; }
    public string IdPk { get; set; }
}
