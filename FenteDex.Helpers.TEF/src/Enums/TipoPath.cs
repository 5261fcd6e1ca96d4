/*
 * Names the two file directions, Req (1) and Resp (2), which IntPos uses to choose folders and
 * writes and reads by Name.
 */
using System.Collections.Generic;
using System.Linq;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Helpers.TEF.Enums
{
    public class TipoPath : Enumeration
    {
        public TipoPath() : base() { }

        public static TipoPath Req = new TipoPath(1, "Req");
        public static TipoPath Resp = new TipoPath(2, "Resp");

        public TipoPath(int value, string name) : base(value, name) { }

        public static string ToSqlCaseWhen(string field)
        {
            return ToSqlCaseWhen<TipoPath>(field);
        }
        public static TipoPath Get(string value)
        {
            // Exact, case-sensitive match on Name. Returns null when nothing matches.
            return GetAll<TipoPath>().FirstOrDefault(x => x.Name == value);
        }
        public static string GetName(object value)
        {
            // Throws when value is not a TipoPath, and throws on null.
            return ((TipoPath)value).Name;
        }
        public static List<SimpleCombo<int>> GetAll()
        {
            return GetAll<TipoPath>().Select(x => new SimpleCombo<int>() { Id = x.Value, Descricao = x.Name }).ToList();
        }
    }
}
