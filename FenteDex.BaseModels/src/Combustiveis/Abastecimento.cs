/*
 * Holds one fuel dispensing record and builds the SQL that loads such records. GetSqlQuery reads
 * columns from cmb06_abastecimentos and reaches the storage volume by joining the nozzle to its
 * volume, so EstoqueId and VolumeId come from the volume row rather than from the record itself.
 * The runondtk flag swaps two id columns for the literal 0. Each selected column is aliased to the
 * property of the same spelling. A few properties, such as Data, Hora, FuncionarioNome and
 * ProdutoDescricao, are not filled by this query.
 */
using System;
using static FenteDex.BaseModels.Combustiveis.Enums.Permissao;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Produtos;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.BaseModels.Combustiveis
{
    public class Abastecimento : EntityBase
    {
        /// <summary>
        /// Data, FuncionarioNome, Hora and ProdutoDescricao do not appear in GetSqlQuery, so rows
        /// loaded through it leave them at their defaults.
        /// </summary>
        public String Data { get; set; }
        public String EstoqueId { get; set; }
        public String FuncionarioNome { get; set; }
        public String Hora { get; set; }
        public String ProdutoDescricao { get; set; }
        public Guid? VolumeId { get; set; }
        public long Id { get; set; }
        public long? AbastecimentoId { get; set; }
        public string BicoCodigoMonitor { get; set; }
        public string BicoDescricao { get; set; }
        public int BicoId { get; set; }
        public string BicoNumero { get; set; }
        public string Bomba { get; set; }
        public long? CaixaId { get; set; }
        public DateTime? CheckData { get; set; }
        public Guid? CheckUsuario { get; set; }
        public string ClienteIdentFid { get; set; }
        public Guid? ClienteId { get; set; }
        public string DashStamp { get; set; }
        public DateTime DataHoraMovimento { get; set; }
        public long? DocumentoVendaId { get; set; }
        public int? DocumentoVendaItemId { get; set; }
        /// <summary>
        /// EncerranteInicial and EncerranteFinal are read straight from the table; nothing here
        /// checks that the final reading is at least the initial one or relates their difference to
        /// Quantidade.
        /// </summary>
        public Decimal EncerranteInicial { get; set; }
        public Decimal EncerranteFinal { get; set; }
        public string FuncionarioIdentFid { get; set; }
        public Guid FuncionarioId { get; set; }
        public Guid? MonitorId { get; set; }
        public Int32 ProdutoId { get; set; }
        public Decimal Quantidade { get; set; }
        public string StrFull { get; set; }
        public string Tanque { get; set; }
        public string TipoUso { get; set; }
        public Decimal ValorCusto { get; set; }
        public Decimal ValorTotal { get; set; }
        public Decimal VplAplicado { get; set; }
        public Decimal VplOriginal { get; set; }


        #region Propriedades de Relacionamento

        public BicoCombustivel BicoCombustivel { get; set; }
        public virtual Entidade Cliente { get; set; }
        public virtual Funcionario Funcionario { get; set; }
        public virtual Produto Produto { get; set; }

        #endregion

        /// <summary>
        /// Returns only SELECT, FROM and the two joins, with no WHERE or ORDER BY; the string ends
        /// in a space, so a caller can append a clause directly. Example: with runondtk true the
        /// text starts "SELECT 0 Id, ca.cmb06_abastecimentoid AbastecimentoId, ".
        /// </summary>
        public static string GetSqlQuery(bool runondtk)
        {
            string sql;

            sql = "SELECT ";
            // When runondtk is true, Id is the literal 0 for every row instead of ca.cmb06_id, so
            // rows loaded that way cannot be told apart by Id.
            sql += (!runondtk ? "ca.cmb06_id" : "0") + " Id, ";
            sql += "ca.cmb06_abastecimentoid AbastecimentoId, ";
            sql += "ca.cmb06_bicocodigomonitor BicoCodigoMonitor, ";
            sql += "ca.cmb06_bicodescricao BicoDescricao, ";
            sql += "ca.cmb02_id BicoId, ";
            sql += "ca.cmb06_bico BicoNumero, ";
            sql += "ca.cmb06_bomba Bomba, ";
            sql += "ca.fin05_id CaixaId, ";
            sql += "ca.cmb06_conferenciadata CheckData, ";
            sql += "ca.seg02_conferenciausuario CheckUsuario, ";
            sql += "ca.cmb06_cliente_identfid ClienteIdentFid, ";
            sql += "ca.ent01_clienteid ClienteId, ";
            sql += "ca.cmb06_datahoramovimento DataHoraMovimento, ";
            // The same flag replaces ca.dvs01_id with 0, while DocumentoVendaItemId on the next
            // line is still read from ca.dvs02_id.
            sql += (!runondtk ? "ca.dvs01_id" : "0") + " DocumentoVendaId, ";
            sql += "ca.dvs02_id DocumentoVendaItemId, ";
            sql += "ca.cmb06_encerranteinicial EncerranteInicial, ";
            sql += "ca.cmb06_encerrantefinal EncerranteFinal, ";
            // These two come from the est09_volumes join, not from cmb06, so they reflect the
            // volume the nozzle points to when the query runs.
            sql += "ev.est01_id EstoqueId, ";
            sql += "ev.est09_id VolumeId, ";
            sql += "ca.cmb06_funcionario_identfid FuncionarioIdentFid, ";
            sql += "ca.ent07_funcionarioid FuncionarioId, ";
            sql += "ca.cmb09_id MonitorId, ";
            sql += "ca.prd01_id ProdutoId, ";
            sql += "ca.cmb06_quantidade Quantidade, ";
            sql += "ca.cmb06_strfull StrFull, ";
            sql += "ca.cmb06_tanque Tanque, ";
            sql += "ca.cmb06_tipouso TipoUso, ";
            sql += "ca.cmb06_valorcusto ValorCusto, ";
            sql += "ca.cmb06_valortotal ValorTotal, ";
            sql += "ca.cmb06_vplaplicada VplAplicado, ";
            sql += "ca.cmb06_vploriginal VplOriginal ";
            sql += "FROM cmb06_abastecimentos ca ";
            // Both joins are INNER, so a record whose nozzle is missing, or whose nozzle has no
            // matching volume row, is left out of the result.
            sql += "INNER JOIN cmb02_bicos cb ON cb.cmb02_id = ca.cmb02_id ";
            sql += "INNER JOIN est09_volumes ev ON ev.est09_id = cb.est09_id ";

            return sql;
        }       
    }
}
