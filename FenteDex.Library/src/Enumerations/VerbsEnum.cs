using System.ComponentModel;

namespace FenteDex.Library.Enumerations
{
    /// <summary>
    /// Métodos HTTP; a descrição é o nome do método enviado na requisição (também nos nomes repetidos).
    /// </summary>
    public enum VerbsEnum
    {
        None = 0,
        [Description("GET")] GET = 1,
        [Description("POST")] POST = 2,
        [Description("PUT")] PUT = 3,
        [Description("DELETE")] DELETE = 4,
        [Description("GET")] Get = GET,
        [Description("POST")] Post = POST,
        [Description("PUT")] Put = PUT
    }
}
