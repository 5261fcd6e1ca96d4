/*
 * Defines the fixed set of TEF operation codes as Enumeration instances, each pairing a number
 * with a three-letter header code. It also provides lookups over that set and two constant
 * identifiers that requests carry. Data gives each code a fresh IntPosData whose header is that
 * operation, which callers then fill in.
 */
using System.Collections.Generic;
using System.Linq;
using FenteDex.Helpers.TEF.DataObjects;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Helpers.TEF.Enums
{
    public class TipoOperacao : Enumeration
    {
        public static TipoOperacao GerenciadorPadraoAtivo = new TipoOperacao(1, "ATV");
        public static TipoOperacao Administrativo = new TipoOperacao(2, "ADM");
        public static TipoOperacao Cheque = new TipoOperacao(3, "CHQ");
        public static TipoOperacao Cancelamento = new TipoOperacao(4, "CNC");
        public static TipoOperacao Transacao = new TipoOperacao(5, "CRT");
        public static TipoOperacao Confirmacao = new TipoOperacao(6, "CNF");
        public static TipoOperacao NaoConfirmacao = new TipoOperacao(7, "NCN");

        public TipoOperacao()
        {
        }

        public TipoOperacao(int value, string name)
            : base(value, name)
        {
        }

        /// <summary>
        /// Matches Name exactly and case-sensitively; an unknown or null code gives null.
        /// </summary>
        public static TipoOperacao Get(string value)
        {
            return GetAll<TipoOperacao>().FirstOrDefault(x => x.Name == value);
        }

        /// <summary>
        /// Throws InvalidCastException for an object of any other type and NullReferenceException
        /// for null.
        /// </summary>
        public static string GetName(object value)
        {
            return ((TipoOperacao)value).Name;
        }

        public static List<SimpleCombo<int>> GetAll()
        {
            return GetAll<TipoOperacao>().Select(x => new SimpleCombo<int>() { Id = x.Value, Descricao = x.Name }).ToList();
        }

        public static string EmpresaAutomacao => "EMPRESA EXEMPLO SISTEMAS SA";

        public static string SoftwareHouse => "FENTEDEX10";

        /// <summary>
        /// Builds a new instance on every access, so each request starts from its own body with the
        /// header set and trailer 0.
        /// </summary>
        public virtual IntPosData Data
        {
            get
            {
                return new IntPosData() { _000_Header = this, _999_Trailer = 0 };
            }
        }
    }
}
