using System.Collections.Generic;
using System.Linq;

namespace FenteDex.Helpers.TEF.Enums
{
    /// <summary>
    /// One row of a code table the TEF reply is translated with (brand, network, payment group).
    /// </summary>
    public class TabelaSiTefItem
    {
        /// <summary>
        /// Codigo pads the id to five digits, so 1 gives "00001" and 99 gives "00099". Ids above
        /// 99999 keep all their digits.
        /// </summary>
        public TabelaSiTefItem(int id, string nome)
        {
            Id = id;
            Codigo = id.ToString("00000");
            Nome = nome;
        }

        public int Id { get; }
        public string Codigo { get; }
        public string Nome { get; }
        /// <summary>
        /// Display text such as "VISA (00001)".
        /// </summary>
        public string NomeTipoCodigo => $"{Nome} ({Codigo})";
    }

    /// <summary>
    /// Code tables of the TEF replies (TipoCampo 100, 131, 132, 545, 546 of the SiTef dialog and field
    /// 010-003 of the file exchange). Only the codes listed are translated.
    /// </summary>
    public abstract class TabelaSiTef
    {
        /// <summary>
        /// The tables below build a new array on every read. Each lookup therefore gets fresh rows,
        /// and two lookups never return the same object, so compare rows by Id.
        /// </summary>
        protected abstract IEnumerable<TabelaSiTefItem> Itens { get; }

        /// <summary>
        /// Returns the first row with that id, or null when the table lacks it.
        /// </summary>
        public TabelaSiTefItem FindListById(int id)
        {
            return Itens.FirstOrDefault(a => a.Id == id);
        }

        /// <summary>
        /// Row of the given code ("00001" or "1"), else the row of the default code, else null.
        /// </summary>
        public TabelaSiTefItem FirstOrDefault(string codigo, string codigoPadrao)
        {
            return Find(codigo) ?? Find(codigoPadrao);
        }

        /// <summary>
        /// Null, blank, non-numeric or out-of-range codes give null. Leading zeros and surrounding
        /// spaces are accepted, so " 00002 " finds id 2.
        /// </summary>
        private TabelaSiTefItem Find(string codigo)
        {
            return int.TryParse(codigo?.Trim(), out var id) ? FindListById(id) : null;
        }
    }

    public class ModalidadePagamentoGrupo : TabelaSiTef
    {
        protected override IEnumerable<TabelaSiTefItem> Itens => new[]
        {
            new TabelaSiTefItem(0, "Cheque"),
            new TabelaSiTefItem(1, "Cartão de Débito"),
            new TabelaSiTefItem(2, "Cartão de Crédito"),
            new TabelaSiTefItem(3, "Voucher"),
            new TabelaSiTefItem(99, "Outros"),
        };
    }

    public class ModalidadePagamentoSubGrupo : TabelaSiTef
    {
        protected override IEnumerable<TabelaSiTefItem> Itens => new[]
        {
            new TabelaSiTefItem(0, "À Vista"),
            new TabelaSiTefItem(1, "Pré-Datado"),
            new TabelaSiTefItem(2, "Parcelado Estabelecimento"),
            new TabelaSiTefItem(3, "Parcelado Administradora"),
            new TabelaSiTefItem(99, "Outros"),
        };
    }

    public class BandeiraPadrao : TabelaSiTef
    {
        protected override IEnumerable<TabelaSiTefItem> Itens => new[]
        {
            new TabelaSiTefItem(0, "OUTROS"),
            new TabelaSiTefItem(1, "VISA"),
            new TabelaSiTefItem(2, "MASTERCARD"),
            new TabelaSiTefItem(3, "DINERS"),
            new TabelaSiTefItem(4, "AMERICAN EXPRESS"),
            new TabelaSiTefItem(11, "JCB"),
            new TabelaSiTefItem(12, "HIPERCARD"),
        };
    }

    public class RedeAutorizadora : TabelaSiTef
    {
        protected override IEnumerable<TabelaSiTefItem> Itens => new[]
        {
            new TabelaSiTefItem(0, "OUTRA REDE"),
        };
    }

    /// <summary>
    /// Neither wallet table has a 0 row, so code 0 finds nothing in them.
    /// </summary>
    public class CarteiraDigitalTipoPagamento : TabelaSiTef
    {
        protected override IEnumerable<TabelaSiTefItem> Itens => new[]
        {
            new TabelaSiTefItem(1, "Débito"),
            new TabelaSiTefItem(2, "Crédito"),
            new TabelaSiTefItem(3, "Voucher"),
        };
    }

    public class CarteiraDigitalTipoVoucher : TabelaSiTef
    {
        protected override IEnumerable<TabelaSiTefItem> Itens => new[]
        {
            new TabelaSiTefItem(1, "Alimentação"),
            new TabelaSiTefItem(2, "Refeição"),
            new TabelaSiTefItem(3, "Combustível"),
        };
    }
}
