/*
 * Dapper type handler that writes Guid parameters as their string form and parses string column
 * values back into Guid.
 */
using Dapper;
using System;
using System.Data;

namespace FenteDex.Repository.Helpers
{
    public class MySqlGuidTypeHandler : SqlMapper.TypeHandler<Guid>
    {
        public override void SetValue(IDbDataParameter parameter, Guid guid) { parameter.Value = guid.ToString(); }
        public override Guid Parse(object value) { return new Guid((string)value); }
    }
}
