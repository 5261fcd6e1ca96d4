using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
#if NETFRAMEWORK
using System.Web.Http.OData.Query;
#else
using Microsoft.AspNetCore.OData.Query;
#endif

namespace FenteDex.Library.Extensions
{
    /// <summary>
    /// Tradução das opções OData ($filter, $orderby) para T-SQL sobre a consulta da lista.
    /// </summary>
    public static class ODataExtensions
    {
        /// <summary>
        /// Envolve a consulta (SELECT * FROM (sql) AS odata) e aplica o $filter como WHERE e o $orderby
        /// como ORDER BY, pelos nomes das colunas da consulta. Um ORDER BY no fim da consulta fica dentro
        /// dela (com OFFSET 0 ROWS). Sem $filter e $orderby a consulta volta como veio.
        /// </summary>
        public static string ODataParseToSql<T>(this string sql, ODataQueryOptions<T> options)
        {
            var filter = options?.RawValues?.Filter;
            var orderby = options?.RawValues?.OrderBy;
            if (string.IsNullOrWhiteSpace(filter) && string.IsNullOrWhiteSpace(orderby))
                return sql;

            var consulta = sql.TrimEnd().TrimEnd(';');
            if (TrailingOrderBy(consulta))
                consulta += " OFFSET 0 ROWS";

            var result = new StringBuilder($"SELECT * FROM ({consulta}) AS odata");
            if (!string.IsNullOrWhiteSpace(filter))
                result.Append(" WHERE ").Append(new ODataFilter(filter).Parse());
            if (!string.IsNullOrWhiteSpace(orderby))
                result.Append(" ORDER BY ").Append(OrderBy(orderby));
            return result.ToString();
        }

        private static string OrderBy(string orderby)
        {
            return string.Join(", ", orderby.Split(',').Select(item =>
            {
                var partes = item.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (partes.Length == 0 || partes.Length > 2 || (partes.Length == 2 && !Regex.IsMatch(partes[1], "^(asc|desc)$", RegexOptions.IgnoreCase)))
                    throw new ArgumentException($"$orderby inválido: {orderby}");
                return ODataFilter.Campo(partes[0]) + (partes.Length == 2 ? " " + partes[1].ToUpperInvariant() : "");
            }));
        }

        /// <summary>
        /// Indica se a consulta termina em ORDER BY fora de parênteses e de literais.
        /// </summary>
        private static bool TrailingOrderBy(string sql)
        {
            int nivel = 0, ultimo = -1;
            var literal = false;
            for (var i = 0; i < sql.Length; i++)
            {
                var c = sql[i];
                if (c == '\'') literal = !literal;
                if (literal) continue;
                if (c == '(') nivel++;
                else if (c == ')') nivel--;
                else if (nivel == 0 && string.Compare(sql, i, "ORDER", 0, 5, StringComparison.OrdinalIgnoreCase) == 0 &&
                         (i == 0 || !char.IsLetterOrDigit(sql[i - 1])) && Regex.IsMatch(sql.Substring(i), @"^ORDER\s+BY\b", RegexOptions.IgnoreCase))
                    ultimo = i;
            }
            return ultimo >= 0;
        }

        /// <summary>
        /// Analisador do $filter (OData v3, com contains/startswith/endswith da v4).
        /// </summary>
        private class ODataFilter
        {
            private static readonly Regex Token = new Regex(
                @"\s*(?:(?<str>'(?:[^']|'')*')|(?<typed>(?:datetime|datetimeoffset|guid)'[^']*')|(?<date>\d{4}-\d{2}-\d{2}(?:T[0-9:.]+(?:Z|[+-]\d{2}:\d{2})?)?)|(?<num>-?\d+(?:\.\d+)?(?:[eE][+-]?\d+)?[mMdDfFlL]?)|(?<id>[A-Za-z_][A-Za-z0-9_]*)|(?<sym>[(),]))",
                RegexOptions.Compiled);

            private static readonly Dictionary<string, string> Comparacoes = new Dictionary<string, string>
            {
                ["eq"] = "=", ["ne"] = "<>", ["gt"] = ">", ["ge"] = ">=", ["lt"] = "<", ["le"] = "<="
            };

            private readonly string _filter;
            private readonly List<KeyValuePair<string, string>> _tokens = new List<KeyValuePair<string, string>>();
            private int _pos;

            public ODataFilter(string filter)
            {
                _filter = filter;
                var i = 0;
                while (i < filter.Length)
                {
                    if (char.IsWhiteSpace(filter[i])) { i++; continue; }
                    var m = Token.Match(filter, i);
                    if (!m.Success || m.Index != i)
                        throw Invalido();
                    var grupo = new[] { "str", "typed", "date", "num", "id", "sym" }.First(g => m.Groups[g].Success);
                    _tokens.Add(new KeyValuePair<string, string>(grupo, m.Groups[grupo].Value));
                    i = m.Index + m.Length;
                }
            }

            public string Parse()
            {
                var sql = Or().Predicado();
                if (_pos != _tokens.Count)
                    throw Invalido();
                return sql;
            }

            public static string Campo(string nome)
            {
                if (!Regex.IsMatch(nome, "^[A-Za-z_][A-Za-z0-9_]*$"))
                    throw new ArgumentException($"Campo OData inválido: {nome}");
                return "[" + nome + "]";
            }

            private Exception Invalido() => new ArgumentException($"$filter inválido: {_filter}");

            private KeyValuePair<string, string>? Atual => _pos < _tokens.Count ? _tokens[_pos] : (KeyValuePair<string, string>?)null;

            private bool Palavra(string palavra)
            {
                if (Atual?.Key == "id" && string.Equals(Atual.Value.Value, palavra, StringComparison.OrdinalIgnoreCase))
                {
                    _pos++;
                    return true;
                }
                return false;
            }

            private void Simbolo(string simbolo)
            {
                if (Atual?.Key != "sym" || Atual.Value.Value != simbolo)
                    throw Invalido();
                _pos++;
            }

            private Node Or()
            {
                var left = And();
                while (Palavra("or"))
                    left = Node.Condicao($"({left.Predicado()} OR {And().Predicado()})");
                return left;
            }

            private Node And()
            {
                var left = Not();
                while (Palavra("and"))
                    left = Node.Condicao($"{left.Predicado()} AND {Not().Predicado()}");
                return left;
            }

            private Node Not()
            {
                if (Palavra("not"))
                    return Node.Condicao($"NOT ({Not().Predicado()})");
                return Comparacao();
            }

            private Node Comparacao()
            {
                var left = Operando();
                if (Atual?.Key != "id" || !Comparacoes.TryGetValue(Atual.Value.Value.ToLowerInvariant(), out var op))
                    return left;
                _pos++;
                var right = Operando();

                if (right.Nulo || left.Nulo)
                {
                    var valor = right.Nulo ? left : right;
                    if (op == "=") return Node.Condicao($"{valor.Sql} IS NULL");
                    if (op == "<>") return Node.Condicao($"{valor.Sql} IS NOT NULL");
                    throw Invalido();
                }
                if (left.EhCondicao && right.Logico != null && (op == "=" || op == "<>"))
                    return Node.Condicao(right.Logico == (op == "=") ? left.Sql : $"NOT ({left.Sql})");
                return Node.Condicao($"{left.Sql} {op} {right.Sql}");
            }

            private Node Operando()
            {
                var token = Atual ?? throw Invalido();
                _pos++;
                switch (token.Key)
                {
                    case "str":
                        var texto = token.Value.Substring(1, token.Value.Length - 2).Replace("''", "'");
                        return Node.Texto(texto);
                    case "typed":
                        var aspas = token.Value.IndexOf('\'');
                        var bruto = token.Value.Substring(aspas + 1, token.Value.Length - aspas - 2);
                        return token.Value.StartsWith("guid", StringComparison.OrdinalIgnoreCase) ? Guid(bruto) : Data(bruto);
                    case "date":
                        return Data(token.Value);
                    case "num":
                        return Node.Valor(token.Value.TrimEnd('m', 'M', 'd', 'D', 'f', 'F', 'l', 'L'));
                    case "sym":
                        if (token.Value != "(") throw Invalido();
                        var interno = Or();
                        Simbolo(")");
                        return interno.EhCondicao ? Node.Condicao($"({interno.Sql})") : interno;
                }

                var nome = token.Value;
                switch (nome.ToLowerInvariant())
                {
                    case "null": return new Node { Sql = "NULL", Nulo = true };
                    case "true": return new Node { Sql = "1", Logico = true };
                    case "false": return new Node { Sql = "0", Logico = false };
                }
                if (Atual?.Key == "sym" && Atual.Value.Value == "(")
                    return Funcao(nome.ToLowerInvariant());
                return Node.Campo(Campo(nome));
            }

            private Node Funcao(string nome)
            {
                Simbolo("(");
                var args = new List<Node>();
                if (!(Atual?.Key == "sym" && Atual.Value.Value == ")"))
                {
                    args.Add(Or());
                    while (Atual?.Key == "sym" && Atual.Value.Value == ",")
                    {
                        _pos++;
                        args.Add(Or());
                    }
                }
                Simbolo(")");

                switch (nome)
                {
                    case "substringof" when args.Count == 2: return Like(args[1], args[0], "%", "%");
                    case "contains" when args.Count == 2: return Like(args[0], args[1], "%", "%");
                    case "startswith" when args.Count == 2: return Like(args[0], args[1], "", "%");
                    case "endswith" when args.Count == 2: return Like(args[0], args[1], "%", "");
                    case "tolower" when args.Count == 1: return new Node { Sql = $"LOWER({args[0].Sql})", TextoLiteral = args[0].TextoLiteral?.ToLowerInvariant() };
                    case "toupper" when args.Count == 1: return new Node { Sql = $"UPPER({args[0].Sql})", TextoLiteral = args[0].TextoLiteral?.ToUpperInvariant() };
                    case "trim" when args.Count == 1: return new Node { Sql = $"LTRIM(RTRIM({args[0].Sql}))", TextoLiteral = args[0].TextoLiteral?.Trim() };
                    case "length" when args.Count == 1: return Node.Valor($"LEN({args[0].Sql})");
                    case "year" when args.Count == 1: return Node.Valor($"YEAR({args[0].Sql})");
                    case "month" when args.Count == 1: return Node.Valor($"MONTH({args[0].Sql})");
                    case "day" when args.Count == 1: return Node.Valor($"DAY({args[0].Sql})");
                }
                throw Invalido();
            }

            /// <summary>
            /// campo LIKE padrão; num literal, os curingas do texto valem como texto.
            /// </summary>
            private static Node Like(Node campo, Node texto, string antes, string depois)
            {
                if (texto.TextoLiteral != null)
                {
                    var escapado = Regex.Replace(texto.TextoLiteral, @"[\[%_]", m => "[" + m.Value + "]");
                    return Node.Condicao($"{campo.Sql} LIKE {Aspas(antes + escapado + depois)}");
                }
                var padrao = (antes.Length > 0 ? "'%' + " : "") + texto.Sql + (depois.Length > 0 ? " + '%'" : "");
                return Node.Condicao($"{campo.Sql} LIKE {padrao}");
            }

            private Node Data(string valor)
            {
                if (!DateTimeOffset.TryParse(valor, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var data))
                    throw Invalido();
                var horario = Regex.IsMatch(valor, @"(Z|[+-]\d{2}:\d{2})$") ? data.DateTime : DateTime.Parse(valor, CultureInfo.InvariantCulture);
                return Node.Valor(Aspas(horario.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture)));
            }

            private Node Guid(string valor)
            {
                if (!System.Guid.TryParse(valor, out var guid))
                    throw Invalido();
                return Node.Valor(Aspas(guid.ToString()));
            }

            private static string Aspas(string texto) => "'" + texto.Replace("'", "''") + "'";

            private class Node
            {
                public string Sql;
                public bool EhCondicao;
                public bool Nulo;
                public bool? Logico;
                public string TextoLiteral;

                public static Node Condicao(string sql) => new Node { Sql = sql, EhCondicao = true };
                public static Node Valor(string sql) => new Node { Sql = sql };
                public static Node Campo(string sql) => new Node { Sql = sql };
                public static Node Texto(string texto) => new Node { Sql = "N" + Aspas(texto), TextoLiteral = texto };

                /// <summary>
                /// Como condição: um campo (ou valor) lógico sozinho vale "= 1".
                /// </summary>
                public string Predicado() => EhCondicao ? Sql : Logico != null ? (Logico.Value ? "1 = 1" : "1 = 0") : $"{Sql} = 1";
            }
        }
    }
}
