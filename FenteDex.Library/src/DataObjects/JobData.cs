/*
 * Holds a job record that carries an InvocationData, whose Type, Method and Parameters are
 * serialized under the short JSON names t, m and p, beside string fields and an Enqueue flag.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FenteDex.Library.DataObjects
{
  public class InvocationData
  {
    /// <summary>
    /// Newtonsoft reads and writes this property only under "t", not "Type".
    /// </summary>
    [JsonProperty(PropertyName = "t")]
    public string Type { get; set; }
    [JsonProperty(PropertyName = "m")]
    public string Method { get; set; }

    [JsonProperty(PropertyName = "p")]
    public string[] Parameters { get; set; }
  }

  public class JobData
  {
    public string Args { get; set; }
    public string EmpresaId { get; set; }
    public bool Enqueue { get; set; }
    public string Hash { get; set; }
    public InvocationData InvocationData { get; set; }
    public string OrigemId { get; set; }
    public string Tipo { get; set; }
    public string Transacao { get; set; }
  }
}
