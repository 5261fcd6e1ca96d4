/*
 * State entity with NFC-e value limits with and without identification, NFe and NFCe cancellation
 * deadlines, external cancellation and EConf permissions and the FCP rate, linked to its cities
 * and DIFAL rates, plus a static SQL builder.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class Estado : EntityBase
    {
        public short Id { get; set; }
        public decimal LimiteComIdentNfce { get; set; }
        public decimal LimiteSemIdentNfce { get; set; }
        public string Nome { get; set; }
        public bool PermiteCancelamentoExt { get; set; }
        public bool PermiteEConfNfce { get; set; }
        public bool PermiteEConfNfe { get; set; }
        public int PrazoCancelamentoNFe { get; set; }
        public int PrazoCancelamentoNFCe { get; set; }
        public string Sigla { get; set; }
        public decimal TaxaFCP { get; set; }

        public virtual ICollection<Cidade> Cidades { get; set; }
        public virtual ICollection<REL26_DIFAL> AliquotasDifal { get; set; }

        /// <summary>
        /// Returns a SELECT over aux01_estados aliased ae that ends with a space after the alias;
        /// Cidade.GetSqlQuery relies on that space and on the ae alias when it appends its WHERE.
        /// PermiteEConfNfce and PermiteEConfNfe are not selected, so rows read through it leave
        /// them unset.
        /// </summary>
        public static string GetSqlQuery()
        {
            return "SELECT " +
                        "ae.aux01_id Id, " +
                        "ae.aux01_LimiteComIdentNfce LimiteComIdentNfce, " +
                        "ae.aux01_LimiteSemIdentNfce LimiteSemIdentNfce, " +
                        "ae.aux01_nome Nome, " +
                        "ae.aux01_permitecancelamentoext PermiteCancelamentoExt, " +
                        "ae.aux01_prazocancelamentonfe PrazoCancelamentoNFe, " +
                        "ae.aux01_prazocancelamentonfce PrazoCancelamentoNFCe, " +
                        "ae.aux01_sigla Sigla, " +
                        "ae.aux01_taxafcp TaxaFCP " +
                        "FROM aux01_estados ae ";
        }
    }
}
