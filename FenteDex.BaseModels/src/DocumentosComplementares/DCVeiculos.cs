/*
 * Records a vehicle entry, with car, plate, driver and odometer KM, against a
 * FinanceiroDocumentoInfo record and a ContaCorrente. Both links are declared through
 * ForeignKeyRelation.
 */
using FenteDex.BaseModels.Financeiro;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosComplementares
{
    public partial class DCVeiculos : EntityBase
    {
        public string Id { get; set; }

        public string Carro { get; set; }

        public int ContaCorrenteId { get; set; }

        public long DocumentoFinanceiroInfoId { get; set; }

        /// <summary>
        /// KM is an int, so fractional readings cannot be stored, and it defaults to 0.
        /// </summary>
        public int KM { get; set; }

        public string Motorista { get; set; }

        public string Placa { get; set; }

        #region Classes Extendidas

        [ForeignKeyRelation(EntityType = typeof(ContaCorrente))]
        public virtual ContaCorrente ContaCorrente { get; set; }

        [ForeignKeyRelation(EntityType = typeof(FinanceiroDocumentoInfo))]
        public virtual FinanceiroDocumentoInfo DocumentoFinanceiroInfo { get; set; }
        #endregion
    }
}
