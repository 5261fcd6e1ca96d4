/*
 * Models one message exchanged with the pinpad view as a flat set of typed properties, each tagged
 * with a Description holding its field code in a three-digits-dash-three form; every property
 * whose code ends in XXX is a list. FiservDll fills a fresh instance with the fields an operation
 * needs, hands it to ViewFiserv, and reads the returned instance back into TefData. Scalars are
 * strings or nullable types, so an unset field stays null, while every list property starts as an
 * empty list. Only the header, the identification and the trailer carry Required.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using FenteDex.Helpers.TEF.Enums;

namespace FenteDex.Helpers.TEF.DataObjects
{
    public class IntPosData : ICloneable
    {
        /// <summary>
        /// FiservDll sets this for every request except the one built in SolicitaDadosAdicionais,
        /// which leaves it unset.
        /// </summary>
        [Description("000-000")]
        [Required]
        public TipoOperacao _000_Header { get; set; }

        /// <summary>
        /// Filled only by FiservDll.SetTipoCartao from TefData.CartaoTipo; an unlisted card type
        /// leaves it null.
        /// </summary>
        [Description("000-004")]
        public int? _000_004_Tef_funcao { get; set; }

        /// <summary>
        /// FiservDll sets this to the current Unix time in whole seconds as a decimal string, and
        /// GetData copies the returned value into TefData.IdControle.
        /// </summary>
        [Description("001-000")]
        [Required]
        public string _001_Identificacao { get; set; }

        [Description("002-000")]
        public string _002_DocumentoFiscalVinculado { get; set; }

        /// <summary>
        /// GetData copies this to TefData.ValorTransacionado only when the status is "0" and a
        /// value is present.
        /// </summary>
        [Description("003-000")]
        public double? _003_ValorTotal { get; set; }

        [Description("004-000")]
        public int? _004_Moeda { get; set; }

        [Description("005-000")]
        public string _005_Cmc7 { get; set; }

        [Description("006-000")]
        public string _006_TipoPessoa { get; set; }

        [Description("007-000")]
        public string _007_DocumentoPessoa { get; set; }

        [Description("008-000")]
        public string _008_DataCheque { get; set; }

        /// <summary>
        /// GetData treats exactly the string "0" as success; null or any other value sends the
        /// operator text to MessageError instead of MessageUser.
        /// </summary>
        [Description("009-000")]
        public string _009_StatusTransacao { get; set; }

        [Description("010-000")]
        public string _010_000_NomeProduto { get; set; }

        [Description("010-001")]
        public string _010_001_CodigoRede { get; set; }

        [Description("010-003")]
        public string _010_003_CodigoBandeira { get; set; }

        [Description("011-000")]
        public string _011_TipoTransacao { get; set; }

        [Description("012-000")]
        public string _012_NSU { get; set; }

        [Description("013-000")]
        public string _013_AUT { get; set; }

        [Description("014-000")]
        public string _014_NumeroLote { get; set; }

        [Description("015-000")]
        public string _015_TimeStampHost { get; set; }

        [Description("016-000")]
        public string _016_TimeStampLocal { get; set; }

        [Description("017-000")]
        public string _017_TipoParcelamento { get; set; }

        [Description("018-000")]
        public int? _018_QuantidadeParcelas { get; set; }

        [Description("019-XXX")]
        public List<DateTime> _019_DataVencimento { get; set; } = new List<DateTime>();

        [Description("020-XXX")]
        public List<double> _020_ValorParcela { get; set; } = new List<double>();

        [Description("021-XXX")]
        public List<string> _021_NSU_Parcela { get; set; } = new List<string>();

        [Description("022-000")]
        public string _022_DataTransacao { get; set; }

        [Description("023-000")]
        public string _023_HoraTransacao { get; set; }

        [Description("024-000")]
        public string _024_DataPreDatado { get; set; }

        [Description("025-000")]
        public string _025_NSUCancelado { get; set; }

        [Description("026-000")]
        public string _026_TimeStampCancel { get; set; }

        [Description("027-000")]
        public string _027_Finalizacao { get; set; }

        [Description("028-000")]
        public int? _028_000_QuantidadeLinhaComprovante { get; set; }

        /// <summary>
        /// Zero-based index at which GetData inserts a "&lt;break&gt;" line into
        /// _029_ComprovanteCompleto; for example 5 on a 20-line receipt inserts it before the sixth
        /// line, while any value not below the line count is ignored.
        /// </summary>
        [Description("028-001")]
        public int? _028_001_QuebraLinhaComprovante { get; set; }

        /// <summary>
        /// GetData joins these lines with "\n" into TefData.Retorno after any break marker has been
        /// inserted.
        /// </summary>
        [Description("029-XXX")]
        public List<string> _029_ComprovanteCompleto { get; set; } = new List<string>();

        [Description("030-000")]
        public string _030_TextoOperador { get; set; }

        [Description("031-000")]
        public string _031_TextoCliente { get; set; }

        [Description("032-000")]
        public string _032_Autenticacao { get; set; }

        [Description("033-000")]
        public string _033_Banco { get; set; }

        [Description("034-000")]
        public string _034_Agencia { get; set; }

        [Description("035-000")]
        public string _035_AgenciaDV { get; set; }

        [Description("036-000")]
        public string _036_Conta { get; set; }

        [Description("037-000")]
        public string _037_ContaDV { get; set; }

        [Description("038-000")]
        public string _038_NumeroCheque { get; set; }

        [Description("039-000")]
        public string _039_NumeroChequeDV { get; set; }

        [Description("040-000")]
        public string _040_NomeAdministradora { get; set; }

        [Description("050-000")]
        public double? _050_ValorTaxa { get; set; }

        [Description("204-001")]
        public string _204_NumeroCupomFiscal { get; set; }

        [Description("210-084")]
        public string _210_084_NomeSoftwareHouse { get; set; }

        [Description("501-001")]
        public string _501_Controle_TransacaoHabilitada { get; set; }

        [Description("507-001")]
        public bool? _507_HabilitaBotaoCombustivel { get; set; }

        /// <summary>
        /// Venda assigns these four lists straight from TefData's product lists, so they can become
        /// null or share the caller's list instances; SetTipoCartao may then replace or clear them.
        /// </summary>
        [Description("515-XXX")]
        public List<string> _515_Produto_EAN { get; set; } = new List<string>();

        [Description("524-XXX")]
        public List<double> _524_Produto_ValorVenda { get; set; } = new List<double>();

        [Description("534-XXX")]
        public List<double> _534_Produto_Qtde { get; set; } = new List<double>();

        [Description("537-XXX")]
        public List<string> _537_Produto_Descricao { get; set; } = new List<string>();

        [Description("701-022")]
        public bool? _701_022_HabilitaAtualizacaoValorTotal { get; set; }

        [Description("701-034")]
        public int? _701_034_IndicadorTratamentoEspecial { get; set; }

        [Description("706-000")]
        public string _706_CapacidadeAutomacao { get; set; }

        /// <summary>
        /// Copied to TefData.ValorDesconto only on a "0" status.
        /// </summary>
        [Description("709-000")]
        public double? _709_ValorDesconto { get; set; }

        [Description("711-XXX")]
        public List<string> _711_ComprovanteReduzido { get; set; } = new List<string>();

        [Description("713-XXX")]
        public List<string> _713_ComprovanteViaCliente { get; set; } = new List<string>();

        [Description("714-000")]
        public int? _714_RecorteEntraVias { get; set; }

        [Description("715-XXX")]
        public List<string> _715_ComprovanteViaEstabelecimento { get; set; } = new List<string>();

        [Description("716-000")]
        public string _716_EmpresaAutomacao { get; set; }

        [Description("748-000")]
        public string _748_BandeiraPadrao { get; set; }

        [Description("997-000")]
        public string _997_IP { get; set; }

        [Description("998-000")]
        public string _998_Empresa { get; set; }

        /// <summary>
        /// Nullable yet Required, so DataAnnotations validation rejects an instance whose trailer
        /// is left null; none of the requests FiservDll builds sets it.
        /// </summary>
        [Description("999-999")]
        [Required]
        public int? _999_Trailer { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares every list with the original
        /// and adding to or clearing a list on one also changes the other.
        /// </summary>
        public object Clone() => MemberwiseClone();
    }
}
