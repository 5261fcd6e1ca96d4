/*
 * Declares fixed vocabularies for fiscal-document processing as nested enums: event types, service
 * identifiers, document kinds and numeric status codes. The event and status enums give each
 * member an explicit integer, so casting a received number to the enum lands directly on the
 * matching member. The service and document-kind enums have no explicit values, so their numbers
 * come only from declaration order. Most members carry a System.ComponentModel Description
 * attribute whose text can be read back through reflection for display. No state, fields or
 * methods exist here: every member is a compile-time constant, so no call order matters.
 */
using System.ComponentModel;
using FenteDex.Helpers;

namespace FenteDex.Helpers.DFe
{
    /// <summary>
    /// Holds only nested enum types and no members of its own, so each enum is referred to through
    /// the class, as in Enumeradores.SefazTipoStatusEnum, or brought into scope with a using static
    /// directive. Instantiating the class gives nothing useful, because it has no instance state.
    /// </summary>
    public class Enumeradores
    {
        /// <summary>
        /// Event types keyed by six-digit numeric codes assigned explicitly, so a cast such as
        /// (SefazEventoEnum)110111 yields Cancelamento, and (int)SefazEventoEnum.Ciencia yields
        /// 210210. The Description texts are not uniform: some hold readable text, some hold only
        /// the digits of the value, and one holds a short tag. Code that shows Description to a
        /// user therefore prints digits for part of the members. A number with no member, for
        /// example 110113, still casts without error, but gives an undefined value that
        /// Enum.IsDefined rejects and whose ToString() returns "110113".
        /// </summary>
        public enum SefazEventoEnum
        {
            /// <summary>
            /// The text is written without accents ("Correcao"), while the member at 110751 uses
            /// accented text. Any caller matching descriptions as strings must use these exact
            /// spellings, because string comparison does not treat accented and unaccented letters
            /// as equal by default.
            /// </summary>
            [Description("Carta de Correcao")]
            Correcao = 110110,

            /// <summary>
            /// The value is one above Correcao (110110 to 110111). Both are assigned explicitly, so
            /// reordering these lines changes nothing numerically. Only editing the number after
            /// the equals sign changes what a received code maps to.
            /// </summary>
            [Description("Cancelamento")]
            Cancelamento = 110111,

            /// <summary>
            /// From here down to CancelamentoComprovante, each Description repeats the member's own
            /// value as a string. For example, reading the description of Encerramento gives
            /// "110112", the same text as
            /// ((int)Enumeradores.SefazEventoEnum.Encerramento).ToString(). The attribute is a
            /// separate literal, so if a value here is ever changed, its description must be
            /// changed by hand to keep the two equal.
            /// </summary>
            [Description("110112")]
            Encerramento = 110112,

            [Description("110116")]
            IncluiFormaPgto = 110116,

            /// <summary>
            /// EPEC is also the subject of several status members further down (124, 142, 467, 468,
            /// 485, 661, 662, 691, 692). Those are separate numbers in a separate enum, and nothing
            /// in this declaration links them.
            /// </summary>
            [Description("110140")]
            EPEC = 110140,

            [Description("110160")]
            RegistroMultimodal = 110160,

            [Description("110170")]
            InformacoesGTV = 110170,

            /// <summary>
            /// ComprovanteEntrega (110180) and CancelamentoComprovante (110181) differ by one. The
            /// pair at 110750 and 110751 follows the same one-apart spacing.
            /// </summary>
            [Description("110180")]
            ComprovanteEntrega = 110180,

            [Description("110181")]
            CancelamentoComprovante = 110181,

            /// <summary>
            /// The description is the short tag "ECONF" rather than a sentence or the digits, so a
            /// display of descriptions shows that tag for 110750. The next member, named as its
            /// cancellation, uses the value immediately above, 110751.
            /// </summary>
            [Description("ECONF")]
            ConferenciaFinanceira = 110750,

            /// <summary>
            /// The description uses accented Portuguese ("Conciliação") while the member name says
            /// "Conferencia". Lookups by name and lookups by description therefore need different
            /// search strings for the same member.
            /// </summary>
            [Description("Cancelamento Conciliação Financeira")]
            ConferenciaFinanceiraCancelamento = 110751,

            /// <summary>
            /// The four members from here to NaoRealizada sit in the 210xxx range in steps of ten:
            /// 210200, 210210, 210220 and 210240. No member has 210230, so casting that number
            /// gives an undefined value rather than any of these.
            /// </summary>
            [Description("Confirmacao da Operacao")]
            Confirmacao = 210200,

            [Description("Ciencia da Operacao")]
            Ciencia = 210210,

            [Description("Desconhecimento da Operacao")]
            Desconhecimento = 210220,

            /// <summary>
            /// NaoRealizada is 210240, twenty above Desconhecimento, because 210230 has no member
            /// between them. Adding one would need the explicit number, since these values are
            /// never inferred from position.
            /// </summary>
            [Description("Operacao nao Realizada")]
            NaoRealizada = 210240,

            /// <summary>
            /// Last member, with the highest value (610110) and no trailing comma. A member added
            /// after it needs a comma on this line first, or the enum will not compile.
            /// </summary>
            [Description("Servico em Desacordo")]
            ServicoEmDesacordo = 610110
        }

        /// <summary>
        /// Service identifiers without explicit values, so C# numbers them by position from zero:
        /// downloadNFe is 0, NfeStatusServico is 7, CteStatusServicoV4 is 11, MdfeRecepcao is 20
        /// and MdfeDistribuicaoDFe is 24, for 25 members in all. Inserting or moving a line
        /// renumbers every member after it, which breaks any stored or transmitted integer form.
        /// ToString() returns the names exactly as written, with their mixed casing (downloadNFe,
        /// NfeConsultaProtocolo, NFeAutorizacao). Any string key built from a name must match that
        /// casing, and Enum.Parse is case-sensitive unless ignoreCase is passed.
        /// </summary>
        public enum SefazServicesEnum
        {
            /// <summary>
            /// As the first member, downloadNFe is 0 and so is also default(SefazServicesEnum). An
            /// unset field of this type therefore reads as downloadNFe, not as "no service". Its
            /// lowercase first letter differs from every other member and carries through
            /// ToString().
            /// </summary>
            downloadNFe,
            ConsultaQRCode,
            /// <summary>
            /// The members from here to NfeConsultaCadastro take the values 2 to 9 in order.
            /// NFeAutorizacao and NFeRetAutorizacao capitalise "NFe", while NfeConsultaProtocolo,
            /// NfeInutilizacao, NfeStatusServico and NfeConsultaCadastro use "Nfe"; string
            /// comparisons on these names must respect that.
            /// </summary>
            NFeAutorizacao,
            NfeConsultaProtocolo,
            NfeInutilizacao,
            NFeRetAutorizacao,
            RecepcaoEvento,
            NfeStatusServico,
            NFeDistribuicaoDFe,
            NfeConsultaCadastro,
            /// <summary>
            /// CscNFCe takes the value 10 and sits between the NF-e group and the CT-e group.
            /// Moving it would shift every CT-e and MDF-e member by one.
            /// </summary>
            CscNFCe,
            /// <summary>
            /// The CT-e members from here to CTeRecepcaoSimpV4 take the values 11 to 17. All end in
            /// the literal suffix "V4", which ToString() keeps. They also mix "Cte" and "CTe"
            /// capitalisation in their names.
            /// </summary>
            CteStatusServicoV4,
            CteConsultaV4,
            CteRecepcaoEventoV4,
            CTeRecepcaoOSV4,
            CTeRecepcaoSincV4,
            CTeRecepcaoGTVeV4,
            CTeRecepcaoSimpV4,
            /// <summary>
            /// The MDF-e members from here to the end take the values 18 to 24. MdfeRetRecepcao
            /// (19), MdfeRecepcao (20) and MdfeRecepcaoSinc (21) are distinct members despite their
            /// similar names.
            /// </summary>
            MdfeConsultaProtocolo,
            MdfeRetRecepcao,
            MdfeRecepcao,
            MdfeRecepcaoSinc,
            MdfeRecepcaoEvento,
            MdfeStatusServico,
            /// <summary>
            /// Last member, value 24, with no trailing comma. A member appended after it gets 25
            /// and leaves every earlier value unchanged, which makes appending the only edit that
            /// keeps existing numbers stable.
            /// </summary>
            MdfeDistribuicaoDFe
        }

        /// <summary>
        /// Document kinds numbered by position: NFe 0, NFCe 1, CTe 2, CTeOs 3, MDFe 4, NFSe 5. NFe
        /// is therefore default(SefazTipoDocumentoEnum), so an unset value reads as NFe. As in the
        /// service enum, inserting a member anywhere but at the end renumbers the members after it.
        /// </summary>
        public enum SefazTipoDocumentoEnum
        {
            [Description("NFe")]
            NFe,

            [Description("NFCe")]
            NFCe,

            [Description("CTe")]
            CTe,

            /// <summary>
            /// The member name is CTeOs but its Description is "CTeOS", with a capital S. This is
            /// the only member of the enum whose description differs from its name. ToString()
            /// gives "CTeOs" while a description lookup gives "CTeOS", so the two cannot be used
            /// interchangeably as keys.
            /// </summary>
            [Description("CTeOS")]
            CTeOs,

            [Description("MDFe")]
            MDFe,

            /// <summary>
            /// The comma after NFSe is allowed by C# in enum declarations. A member added after it
            /// needs no change to this line and takes the value 6.
            /// </summary>
            [Description("NFSe")]
            NFSe,
        }

        /// <summary>
        /// Numeric status codes with explicit, sparse values: casting a received number such as 217
        /// yields _217_DFeNaoConstaNaSefaz. A number with no member, such as 300, casts to an
        /// undefined value whose ToString() is "300", and Enum.IsDefined returns false for it.
        /// Descriptions hold the display text, and several contain bracketed literal parts such as
        /// [nRec:999999999999999], [nItem:nnn] or [Limite] that are part of the constant string. A
        /// few descriptions repeat exactly, for example 613 and 620, so mapping from text back to a
        /// member cannot tell those apart.
        /// </summary>
        public enum SefazTipoStatusEnum
        {
            /// <summary>
            /// C# identifiers cannot begin with a digit, which is why every member here starts with
            /// an underscore before the code. The number in the name is only part of the
            /// identifier; the explicit value after the equals sign is what a cast or comparison
            /// uses.
            /// </summary>
            [Description("Autorizado o uso da NF-e")]
            _100_Autorizado = 100,

            /// <summary>
            /// Codes 101 and 102 report homologated cancellation and number inutilization. The
            /// later members 151 and 155 are their "fora de prazo" counterparts, so checking for a
            /// completed cancellation means checking more than one member.
            /// </summary>
            [Description("Cancelamento de NF-e homologado")]
            _101_Cancelado = 101,

            [Description("Inutilização de número homologado")]
            _102_Inutilizacao = 102,

            /// <summary>
            /// Codes 103 to 106 describe a lot by their descriptions: received, processed, still in
            /// processing, or not found. They are four distinct values, so a check for "finished"
            /// must compare against 104 specifically, not against any lot code.
            /// </summary>
            [Description("Lote recebido com sucesso")]
            _103_LoteRecebido = 103,

            [Description("Lote processado")]
            _104_LoteProcessado = 104,

            [Description("Lote em processamento")]
            _105_LoteEmProcessamento = 105,

            [Description("Lote não localizado")]
            _106_LoteNaoLocalizado = 106,

            /// <summary>
            /// Codes 107, 108 and 109 describe service availability: in operation, paralysed for
            /// the short term, and paralysed with no forecast. Only 107 has a description of a
            /// working service.
            /// </summary>
            [Description("Serviço em Operação")]
            _107_ServicoSvcEmOperacao = 107,

            [Description("Serviço Paralisado Momentaneamente (curto prazo)")]
            _108_ServicoParalizadoMomentaneos = 108,

            [Description("Serviço Paralisado sem Previsão")]
            _109_ServicoParalizadoSemPrevisao = 109,

            /// <summary>
            /// Uso Denegado has the value 110 and sits among the codes below 200. The more specific
            /// denial reasons appear later as 301 to 303, so a test that treats every value at or
            /// above 200 as a rejection would not include 110.
            /// </summary>
            [Description("Uso Denegado")]
            _110_UsoDenegado = 110,

            /// <summary>
            /// Codes 111 and 112 differ only in whether a registration lookup found one match or
            /// several. The rejections for the same kind of lookup are 258 to 265 further down.
            /// </summary>
            [Description("Consulta cadastro com uma ocorrência")]
            _111_ConsultaCadastroComUmaOcorrencia = 111,

            [Description("Consulta cadastro com mais de uma ocorrência")]
            _112_ConsultaCadastroComMaisOcorrencia = 112,

            /// <summary>
            /// The description holds the literal characters "SEFAZ-XX" and "dd/mm/aa às hh:mm".
            /// They are fixed text in the attribute, so anything that displays this description
            /// prints them as written unless it replaces them itself.
            /// </summary>
            [Description("SVC em processo de desativação SVC será desabilitada para a SEFAZ-XX em dd/mm/aa às hh:mm horas")]
            _113_SvcProcessoDesativacao = 113,

            [Description("SVC-RS desabilitada pela SEFAZ de Origem")]
            _114_SvcDesabilitadaSefaz = 114,

            /// <summary>
            /// No members exist for 115 to 123 or 125 to 127. Codes in those gaps cast to undefined
            /// values of this enum.
            /// </summary>
            [Description("EPEC Autorizado")]
            _124_EPECAutorizado = 124,

            [Description("Lote de Evento Processado")]
            _128_LoteEventoProcessado = 128,

            /// <summary>
            /// Codes 135 and 136 both mean the event was registered, and differ in whether it was
            /// linked to the document. Treating only 135 as success would count a registered but
            /// unlinked event as a failure.
            /// </summary>
            [Description("Evento registrado e vinculado a NF-e")]
            _135_EventoRegistradoVinculado = 135,

            [Description("Evento registrado, mas não vinculado a NF-e")]
            _136_EventoRegistradoNaoVinculado = 136,

            /// <summary>
            /// Codes 137 to 140 form a run of download outcomes, from no documents found (137) to a
            /// download made available (140). The unavailability rejections that pair with them are
            /// 632 to 634, 653 and 654.
            /// </summary>
            [Description("Nenhum documento localizado para o Destinatário")]
            _137_DownloadSemDocumentos = 137,

            [Description("Documento localizado para o Destinatário")]
            _138_DownloadEncontrado = 138,

            [Description("Pedido de Download processado")]
            _139_PedidoDownloadProcessado = 139,

            [Description("Download disponibilizado")]
            _140_DownloadDisponibilizado = 140,

            [Description("Ambiente de Contingência EPEC bloqueado para o Emitente")]
            _142_AmbienteContingenciaEPEC = 142,

            /// <summary>
            /// Codes 150, 151 and 155 are the out-of-time forms of authorization and cancellation.
            /// They sit just below 200 with the other non-rejection outcomes, and 100 and 150 both
            /// describe an authorised use of the document.
            /// </summary>
            [Description("Autorizado o uso da NF-e, autorização fora de prazo")]
            _150_AutorizadoForaPrazo = 150,

            [Description("Cancelamento de NF-e homologado fora de prazo")]
            _151_CancelamentoNFeHomologadoForaPrazo = 151,

            [Description("Cancelamento homologado fora de prazo")]
            _155_CancelamentoHomologadoForaPrazo = 155,

            /// <summary>
            /// The member at 200 carries the marker text "INICIO DAS REJEIÇÕES" and sits between
            /// the last out-of-time outcome (155) and the first "Rejeição:" member (201). Because
            /// enum values compare as integers, a comparison such as status &gt;=
            /// _200_InicioRejeicoes splits the members at exactly this point.
            /// </summary>
            [Description("INICIO DAS REJEIÇÕES")]
            _200_InicioRejeicoes = 200,

            [Description("Rejeição: Número máximo de numeração a inutilizar ultrapassou o limite")]
            _201_NumeracaoInutilizarUltrapassouLimite = 201,

            [Description("Rejeição: Falha no reconhecimento da autoria ou integridade do arquivo digital")]
            _202_FalhaReconhecimentoAuditoria = 202,

            [Description("Rejeição: Emissor não habilitado para emissão de NF-e")]
            _203_EmissorNaoHabilitado = 203,

            /// <summary>
            /// The [nRec:999999999999999] part is literal text in the description, not a value
            /// filled in here. Codes 205 and 218 carry the same kind of bracket, so any display
            /// that replaces it has to handle all three members.
            /// </summary>
            [Description("Duplicidade de NF-e [nRec:999999999999999]")]
            _204_DuplicidadeDFe = 204,

            [Description("NF-e está denegada na base de dados da SEFAZ [nRec:999999999999999]")]
            _205_DFeDenegadaSefaz = 205,

            [Description("Rejeição: NF-e já está inutilizada na Base de dados da SEFAZ")]
            _206_DFeEstaInutilizadaNaSefaz = 206,

            [Description("Rejeição: CNPJ do emitente inválido")]
            _207_CNPJEmitenteInvalido = 207,

            [Description("Rejeição: CNPJ do destinatário inválido")]
            _208_CNPJDestinatarioInvalido = 208,

            [Description("Rejeição: IE do emitente inválida")]
            _209_IEEmitenteInvalida = 209,

            [Description("Rejeição: IE do destinatário inválida")]
            _210_IEDestinatarioInvalida = 210,

            [Description("Rejeição: IE do substituto inválida")]
            _211_IESubstitutoInvalida = 211,

            /// <summary>
            /// Codes 229 to 234 repeat the same three checks for two parties: not informed, not
            /// registered, and not linked to the CNPJ. 229 to 231 apply to the emitter and 232 to
            /// 234 to the recipient; the CPF-linked forms are 622 and 624.
            /// </summary>
            [Description("Rejeição: Data de emissão NF-e posterior a data de recebimento")]
            _212_DataEmissaoPosteriorDataRecebimento = 212,

            [Description("Rejeição: CNPJ-Base do Emitente difere do CNPJ-Base do Certificado Digital")]
            _213_CNPJBaseEmitenteDifereCNPJCertificadoDigital = 213,

            [Description("Rejeição: Tamanho da mensagem excedeu o limite estabelecido")]
            _214_TamanhoMensagemExcedeuLimiteEstabelecido = 214,

            [Description("Rejeição: Falha no schema XML")]
            _215_FalhaSchemaXML = 215,

            /// <summary>
            /// Codes 241 and 256 both reject a range because one number in it is taken. Per their
            /// descriptions, 241 is for a number already used and 256 for one already inutilized.
            /// </summary>
            [Description("Rejeição: Chave de Acesso difere da cadastrada")]
            _216_ChaveAcessoDifereCadastro = 216,

            [Description("Rejeição: NF-e não consta na base de dados da SEFAZ")]
            _217_DFeNaoConstaNaSefaz = 217,

            [Description("NF-e já está cancelada na base de dados da SEFAZ [nRec:999999999999999]")]
            _218_DFeJaCanceladaSefaz = 218,

            [Description("Rejeição: Circulação da NF-e verificada")]
            _219_CirculacaoNFVerif = 219,

            [Description("Rejeição: Prazo de Cancelamento superior ao previsto na Legislação")]
            _220_PrazoCancelamentoSuperiorPrevisto = 220,

            [Description("Rejeição: Confirmado o recebimento da NF-e pelo destinatário")]
            _221_ConfirmadoRecebimentoNfeDest = 221,

            [Description("Rejeição: Protocolo de Autorização de Uso difere do cadastrado")]
            _222_ProtocoloAutorizacaoDifereCadastro = 222,

            [Description("Rejeição: CNPJ do transmissor do lote difere do CNPJ do transmissor da consulta")]
            _223_CNPJTransmissorLoteDifreCNPJTransmissorConsulta = 223,

            [Description("Rejeição: A faixa inicial é maior que a faixa final")]
            _224_FaixaInicialMaiorQueFaixaFinal = 224,

            [Description("Rejeição: Falha no Schema XML do lote de NFe")]
            _225_FalhaSchemaXmlLoteNFe = 225,

            [Description("Rejeição: Código da UF do Emitente diverge da UF autorizadora")]
            _226_CodigoUfEmitenteDivergeUfAutorizadora = 226,

            /// <summary>
            /// This description has the same wording as 546 further down, apart from the dash
            /// character. A lookup from description text to member can therefore match the wrong
            /// one of the two if dashes are normalised.
            /// </summary>
            [Description("Rejeição: Erro na Chave de Acesso - Campo Id – falta a literal NFe")]
            _227_ErroChaveAcesso = 227,

            [Description("Rejeição: Data de Emissão muito atrasada")]
            _228_DataEmissaoMuitoAtrasada = 228,

            /// <summary>
            /// Codes 280 to 286 cover the transmitter certificate and 290 to 296 cover the
            /// signature certificate, in the same order: invalid, validity date, no CNPJ,
            /// certification chain, revoked, not ICP-Brasil, and LCR access. Each signature code is
            /// the transmitter code plus ten; for example, a revoked certificate is 284 for the
            /// transmitter and 294 for the signature.
            /// </summary>
            [Description("Rejeição: IE do emitente não informada")]
            _229_IEEmitenteNaoInformada = 229,

            [Description("Rejeição: IE do emitente não cadastrada")]
            _230_IEEmitenteNaoCadastrada = 230,

            [Description("Rejeição: IE do emitente não vinculada ao CNPJ")]
            _231_IEEmitenteNaoVinculadaAoCNPJ = 231,

            [Description("Rejeição: IE do destinatário não informada")]
            _232_IEDestinatarioNaoInformada = 232,

            [Description("Rejeição: IE do destinatário não cadastrada")]
            _233_IEDestinatarioNaoCadastrada = 233,

            [Description("Rejeição: IE do destinatário não vinculada ao CNPJ")]
            _234_IEDestinatarioNaoVinculadaAoCNPJ = 234,

            [Description("Rejeição: Inscrição SUFRAMA inválida")]
            _235_IncricaoSuframaInvalida = 235,

            /// <summary>
            /// Codes 301 to 303 begin "Uso Denegado:" rather than "Rejeição:". A check on the
            /// description prefix would class them differently from the rejection members around
            /// them, even though their values are above 200.
            /// </summary>
            [Description("Rejeição: Chave de Acesso com dígito verificador inválido")]
            _236_ChaveAcessoComDigitoVerificadorInvalido = 236,

            [Description("Rejeição: CPF do destinatário inválido")]
            _237_CPFDestinatarioInvalido = 237,

            [Description("Rejeição: Cabeçalho - Versão do arquivo XML superior a Versão vigente")]
            _238_CabecalhoVersaoXMLSuperiorVersaoVigente = 238,

            [Description("Rejeição: Cabeçalho - Versão do arquivo XML não suportada")]
            _239_CabecalhoVersaoXMLNaoSuportada = 239,

            [Description("Rejeição: Cancelamento/Inutilização - Irregularidade Fiscal do Emitente")]
            _240_CancelamentoInutilizacaoIrregularidadeFiscalEmitente = 240,

            [Description("Rejeição: Um número da faixa já foi utilizado")]
            _241_UmNumeroDaFaixaJaUtilizado = 241,

            [Description("Rejeição: Cabeçalho - Falha no Schema XML")]
            _242_CabecalhoFalhaSchemaXML = 242,

            [Description("Rejeição: XML Mal Formado")]
            _243_XmlMalFormado = 243,

            [Description("Rejeição: CNPJ do Certificado Digital difere do CNPJ da Matriz e do CNPJ do Emitente")]
            _244_CNPJCertificadoDigitalDifereCNPJMatriz = 244,

            [Description("Rejeição: CNPJ Emitente não cadastrado")]
            _245_CNPJEmitenteNaoCadastrado = 245,

            [Description("Rejeição: CNPJ Destinatário não cadastrado")]
            _246_CNPJDestinatarioNaoCadastrado = 246,

            [Description("Rejeição: Sigla da UF do Emitente diverge da UF autorizadora")]
            _247_SiglaUFEmitenteDivergeUFAutorizadora = 247,

            [Description("Rejeição: UF do Recibo diverge da UF autorizadora")]
            _248_UFReciboDivergeUFAutorizadora = 248,

            [Description("Rejeição: UF da Chave de Acesso diverge da UF autorizadora")]
            _249_UFChaveAcessoDivergeUFAutorizadora = 249,

            [Description("Rejeição: UF diverge da UF autorizadora")]
            _250_UFDivergeUFAutorizadora = 250,

            [Description("Rejeição: UF/Município destinatário não pertence a SUFRAMA")]
            _251_UFMunicipioDestinatarioNaoPertenceSuframa = 251,

            [Description("Rejeição: Ambiente informado diverge do Ambiente de recebimento")]
            _252_AmbienteInformadoDivergeAmbienteRecebimento = 252,

            [Description("Rejeição: Digito Verificador da chave de acesso composta inválida")]
            _253_DigitoVerificadorChaveAcessoInvalido = 253,

            [Description("Rejeição: NF-e complementar não possui NF referenciada")]
            _254_NFeComplementarNaoPossuiNFReferenciada = 254,

            [Description("Rejeição: NF-e complementar possui mais de uma NF referenciada")]
            _255_NFeComplementarPossuiMaisDeUmaNFReferenciada = 255,

            [Description("Rejeição: Uma NF-e da faixa já está inutilizada na Base de dados da SEFAZ")]
            _256_InutilizacaoFaixaUtilizada = 256,

            [Description("Rejeição: Solicitante não habilitado para emissão da NF-e")]
            _257_SolicitandoNaoHabilitadoParaNF = 257,

            [Description("Rejeição: CNPJ da consulta inválido")]
            _258_CnpjConsultaInvalido = 258,

            [Description("Rejeição: CNPJ da consulta não cadastrado como contribuinte na UF")]
            _259_CnpjConsultaNaoCadastradoNaUf = 259,

            /// <summary>
            /// Codes 373 and 598 both describe the fixed wording required in homologation: 373 for
            /// the first item's description and 598 for the recipient's company name. The required
            /// phrase appears literally inside both description strings.
            /// </summary>
            [Description("Rejeição: IE da consulta inválida")]
            _260_IeConsultaInvalida = 260,

            [Description("Rejeição: IE da consulta não cadastrada como contribuinte na UF")]
            _261_IeConsultaNaoCadastradaNaUf = 261,

            [Description("Rejeição: UF não fornece consulta por CPF")]
            _262_UfNaoConsultaCpf = 262,

            [Description("Rejeição: CPF da consulta inválido")]
            _263_CpfConsultaInvalido = 263,

            [Description("Rejeição: CPF da consulta não cadastrado como contribuinte na UF")]
            _264_CpfConsultaNaoCadastradoNaUf = 264,

            [Description("Rejeição: Sigla da UF da consulta difere da UF do Web Service")]
            _265_SiglaDaUfDifereDoWs = 265,

            [Description("Rejeição: Série utilizada não permitida no Web Service")]
            _266_SerieUtilizadaNaoPermiteWs = 266,

            /// <summary>
            /// Codes 394 to 399 concern the QR-Code: missing, wrong site address, missing or
            /// divergent key parameter, wrong version, and recipient identification where none is
            /// expected. The CSC-related QR-Code codes are 462 to 464 and 796.
            /// </summary>
            [Description("Rejeição: NF Complementar referencia uma NF-e inexistente")]
            _267_NfComplementarRefInexistente = 267,

            [Description("Rejeição: NF Complementar referencia outra NF-e Complementar")]
            _268_NfComplementarRefOutraNfComplementar = 268,

            [Description("Rejeição: CNPJ Emitente da NF Complementar difere do CNPJ da NF Referenciada")]
            _269_CnpjEmitenteNfCompDiferenteDoCnpjNfRef = 269,

            [Description("Rejeição: Código Município do Fato Gerador: dígito inválido")]
            _270_CodigoMunicipioFatorGeradorDigitoInvalido = 270,

            [Description("Rejeição: Código Município do Fato Gerador: difere da UF do emitente")]
            _271_CodigoMunicipioFatorGeradorDiferenteUf = 271,

            /// <summary>
            /// Codes 409 and 411 name a missing field in the SOAP header, while 410 names a UF the
            /// Web Service does not serve. They sit next to each other but reject different parts
            /// of the request.
            /// </summary>
            [Description("Rejeição: Código Município do Emitente: dígito inválido")]
            _272_CodigoMunicipioEmitenteDigitoInvalido = 272,

            [Description("Rejeição: Código Município do Emitente: difere da UF do emitente")]
            _273_CodigoMunicipioEmitenteDiferenteUf = 273,

            [Description("Rejeição: Código Município do Destinatário: dígito inválido")]
            _274_CodigoMunicipioDestinatarioDigitoInvalido = 274,

            [Description("Rejeição: Código Município do Destinatário: difere da UF do Destinatário")]
            _275_CodigoMunicipioDestinatarioDiferenteUf = 275,

            [Description("Rejeição: Código Município do Local de Retirada: dígito inválido")]
            _276_CodigoMunicipioLocalRetiradoDigitoInvalido = 276,

            [Description("Rejeição: Código Município do Local de Retirada: difere da UF do Local de Retirada")]
            _277_CodigoMunicipioLocalRetiradoDiferenteUf = 277,

            [Description("Rejeição: Código Município do Local de Entrega: dígito inválido")]
            _278_CodigoMunicipioLocalEntregaDigitoInvalido = 278,

            [Description("Rejeição: Código Município do Local de Entrega: difere da UF do Local de Entrega")]
            _279_CodigoMunicipioLocalEntregaDiferenteUf = 279,

            [Description("Rejeição: Certificado Transmissor inválido")]
            _280_CertificadoInvalido = 280,

            [Description("Rejeição: Certificado Transmissor Data Validade")]
            _281_CertificadoDataValidade = 281,

            [Description("Rejeição: Certificado Transmissor sem CNPJ")]
            _282_CertificadoSemCnpj = 282,

            [Description("Rejeição: Certificado Transmissor - erro Cadeia de Certificação")]
            _283_CertificadoErroCadeiaCertificacao = 283,

            [Description("Rejeição: Certificado Transmissor revogado")]
            _284_CertificadoRevogado = 284,

            [Description("Rejeição: Certificado Transmissor difere ICP-Brasil")]
            _285_CertificadoDifereIcpBrasil = 285,

            [Description("Rejeição: Certificado Transmissor erro no acesso a LCR")]
            _286_CertificadoErroAcessoLCR = 286,

            [Description("Rejeição: Código Município do FG - ISSQN: dígito inválido")]
            _287_CodigoMunicipioFGIssqnDigitoInvalido = 287,

            [Description("Rejeição: Código Município do FG - Transporte: dígito inválido")]
            _288_CodigoMunicipioFGTransporteDigitoInvalido = 288,

            [Description("Rejeição: Código da UF informada diverge da UF solicitada")]
            _289_CodigoDaUfInformadaDivergeUf = 289,

            [Description("Rejeição: Certificado Assinatura inválido")]
            _290_CertificadoAssinaturaInvalido = 290,

            [Description("Rejeição: Certificado Assinatura Data Validade")]
            _291_CertificadoAssinaturaDataValidade = 291,

            [Description("Rejeição: Certificado Assinatura sem CNPJ")]
            _292_CertificadoAssinaturaSemCnpj = 292,

            [Description("Rejeição: Certificado Assinatura - erro Cadeia de Certificação")]
            _293_CertificadoAssinaturaErroCadeiaCertificacao = 293,

            [Description("Rejeição: Certificado Assinatura revogado")]
            _294_CertificadoAssinaturaRevogado = 294,

            [Description("Rejeição: Certificado Assinatura difere ICP-Brasil")]
            _295_CertificadoAssinaturaDifereIcpBrasil = 295,

            [Description("Rejeição: Certificado Assinatura erro no acesso a LCR")]
            _296_CertificadoAssinaturaErroNoAcessoLCR = 296,

            [Description("Rejeição: Assinatura difere do calculado")]
            _297_AssinaturaDifereDoCalculado = 297,

            [Description("Rejeição: Assinatura difere do padrão do Sistema")]
            _298_AssinaturaDifereDoPadraoSistema = 298,

            [Description("Rejeição: XML da área de cabeçalho com codificação diferente de UTF-8")]
            _299_XmlCabecalhoComCodDifUtf8 = 299,

            [Description("Uso Denegado: Irregularidade fiscal do emitente")]
            _301_IrregularidadeFiscalEmitente = 301,

            [Description("Uso Denegado: Irregularidade fiscal do destinatário")]
            _302_IrregularidadeFiscalDestinatario = 302,

            [Description("Uso Denegado: Destinatário não habilitado a operar na UF")]
            _303_DestinatarioNaoHabilitadoOperarUF = 303,

            [Description("Rejeição: Pedido de Cancelamento para NF-e com evento da Suframa")]
            _304_PeididoCancelamentoComEventoSuframa = 304,

            [Description("Data de Emissão anterior ao início da autorização de Nota Fiscal na UF")]
            _315_DataEmissaoAnteriorDaAutorizacao = 315,

            [Description("Nota Fiscal referenciada com a mesma Chave de Acesso da Nota Fiscal atual")]
            _316_NfReferenciadaComMesmaChaveAcessoDaAtual = 316,

            [Description("NF modelo 1 referenciada com data de emissão inválida")]
            _317_NfModelo1ReferenciadaComDataEmissaoInvalida = 317,

            [Description("Contranota de Produtor sem Nota Fiscal referenciada")]
            _318_ContranotaDeProdutorSemNfRef = 318,

            [Description("Contranota de Produtor não pode referenciar somente Nota Fiscal de entrada")]
            _319_ContranotaDeProdutorNaoPodeRefSomenteNfEntrada = 319,

            [Description("Contranota de Produtor referencia somente NF de outro emitente")]
            _320_ContranotaDeProdutorRefSomenteNfOutroEmit = 320,

            [Description("Rejeição: NF-e de devolução de mercadoria não possui documento fiscal referenciado")]
            _321_NfDevolucaoMercadoriaNaoPossuiDocRef = 321,

            [Description("NF-e de devolução com mais de um documento fiscal referenciado")]
            _322_NfDevolucaoComMaisUmDocRef = 322,

            [Description("Rejeição: CNPJ autorizado para download inválido")]
            _323_CnpjAutParaDownloadInvalido = 323,

            [Description("Rejeição: CNPJ do destinatário já autorizado para download")]
            _324_CnpjDestAutDownload = 324,

            [Description("Rejeição: CPF autorizado para download inválido")]
            _325_CpfAutDownloadInvalido = 325,

            [Description("Rejeição: CPF do destinatário já autorizado para download")]
            _326_CpfDestAutDownload = 326,

            [Description("Rejeição: CFOP inválido para NF-e com finalidade de devolução de mercadoria")]
            _327_CfopInvalidoParaNfFinalidadeDevolucao = 327,

            [Description("Rejeição: CFOP de devolução de mercadoria para NF-e que não tem finalidade de devolução de mercadoria")]
            _328_CfopDevolucaoParaNfSemFinalidadeDevolucao = 328,

            [Description("Rejeição: Número da DI /DSI inválido")]
            _329_NumeroDiDsiInvalido = 329,

            [Description("Rejeição: Informar o Valor da AFRMM na importação por via marítima")]
            _330_InformarValorAfrmm = 330,

            [Description("Rejeição: Informar o CNPJ do adquirente ou do encomendante nesta forma de importação")]
            _331_InformarCnpjAdq = 331,

            [Description("Rejeição: CNPJ do adquirente ou do encomendante da importação inválido")]
            _332_CnpjAdqInvalido = 332,

            [Description("Rejeição: Informar a UF do adquirente ou do encomendante nesta forma de importação")]
            _333_InformarUfAdq = 333,

            [Description("Rejeição: Número do processo de drawback não informado na importação")]
            _334_InformarNumeroProcessoDrawbackImp = 334,

            [Description("Rejeição: Número do processo de drawback na importação inválido")]
            _335_NumeroProcessoDrawbackInvalidoImp = 335,

            [Description("Rejeição: Informado o grupo de exportação no item para CFOP que não é de exportação")]
            _336_InformadoGrupoExpParaCfopInvalido = 336,

            [Description("Rejeição: Não informado o grupo de exportação no item")]
            _337_NaoInformadoGrupoExpItem = 337,

            /// <summary>
            /// Codes 574, 575 and 576 reject the event author for not matching the emitter, the
            /// recipient, or an authorised body. They are three values, so author checks cannot be
            /// handled by testing one code.
            /// </summary>
            [Description("Rejeição: Número do processo de drawback não informado na exportação")]
            _338_NumeroProcessoDrawbackExp = 338,

            /// <summary>
            /// Codes 577, 578 and 579 bound the event date: not before emission, not after
            /// processing, and not before authorization outside contingency.
            /// </summary>
            [Description("Rejeição: Número do processo de drawback na exportação inválido")]
            _339_NumeroProcessoDrawbackInvalidoExp = 339,

            [Description("Rejeição: Não informado o grupo de exportação indireta no item")]
            _340_NaoInformadoGrupoExpIndiretaItem = 340,

            [Description("Rejeição: Número do registro de exportação inválido")]
            _341_NumeroRegExpInvalido = 341,

            [Description("Rejeição: Chave de Acesso informada na Exportação Indireta com DV inválido")]
            _342_ChaveAcessoInfExpIndiretaDvInvalido = 342,

            [Description("Rejeição: Modelo da NF-e informada na Exportação Indireta diferente de 55")]
            _343_ModeloNfInfExpIndiretaDif55 = 343,

            [Description("Rejeição: Duplicidade de NF-e informada na Exportação Indireta (Chave de Acesso informada mais de uma vez)")]
            _344_DuplicidadeNfInfExpIndiretaMaisUmaVez = 344,

            [Description("Rejeição: Chave de Acesso informada na Exportação Indireta não consta como NF-e referenciada")]
            _345_ChaveAcessoInfExpIndiretaNaoConstaNfRef = 345,

            [Description("Rejeição: Somatório das quantidades informadas na Exportação Indireta não corresponde a quantidade total do item")]
            _346_SomatorioQtdInfEmExpIndiretaNaoCorrespondeTotalItem = 346,

            [Description("Rejeição: Descrição do Combustível diverge da descrição adotada pela ANP")]
            _347_DescricaoCombustivelDiversaoAdotadaAnp = 347,

            [Description("Rejeição: NFC-e com grupo RECOPI")]
            _348_NfceGrupoRecopi = 348,

            [Description("Rejeição: Número RECOPI não informado")]
            _349_NumeroRecopiNaoInf = 349,

            [Description("Rejeição: Número RECOPI inválido")]
            _350_NumeroRecopiInalido = 350,

            /// <summary>
            /// The description of 613 is identical to that of 620, character for character. Any
            /// reverse lookup from description to member returns only one of them, and a display
            /// cannot show which of the two codes arrived unless it prints the number too.
            /// </summary>
            [Description("Rejeição: Valor do ICMS da Operação no CST=51 difere do produto BC e Alíquota")]
            _351_ValorIcmsDiff = 351,

            [Description("Rejeição: Valor do ICMS Diferido no CST=51 difere do produto Valor ICMS Operação e percentual diferimento")]
            _352_ValorIcmsDiffPercentual = 352,

            [Description("Rejeição: Valor do ICMS no CST=51 não corresponde a diferença do ICMS operação e ICMS diferido")]
            _353_ValorIcmsNaoCorresponde = 353,

            [Description("Rejeição: Informado grupo de devolução de tributos para NF-e que não tem finalidade de devolução de mercadoria")]
            _354_InformadoGrupoDevTributo = 354,

            [Description("Rejeição: Informar o local de saída do Pais no caso da exportação")]
            _355_InformarLocalSaidaPais = 355,

            [Description("Rejeição: Informar o local de saída do Pais somente no caso da exportação")]
            _356_InformarLocalSomenteExp = 356,

            [Description("Rejeição: Chave de Acesso do grupo de Exportação Indireta inexistente [nRef: xxx]")]
            _357_ChaveAcessoGrupoExpIndiretaInexistente = 357,

            [Description("Rejeição: Chave de Acesso do grupo de Exportação Indireta cancelada ou denegada [nRef: xxx]")]
            _358_ChaveAcessoGrupoExpIndiretaCanceladaDenegada = 358,

            [Description("Rejeição: NF-e de venda a Órgão Público sem informar a Nota de Empenho")]
            _359_NfVendaOrgaoPublicoSemNotaEmpenho = 359,

            [Description("Rejeição: NF-e com Nota de Empenho inválida para a UF.")]
            _360_NfComNotaEmpenhoInvalidaParaUf = 360,

            [Description("Rejeição: NF-e com Nota de Empenho inexistente na UF.")]
            _361_NfComNotaEmpenhoInexistenteParaUf = 361,

            [Description("Rejeição: Venda de combustível sem informação do Transportador")]
            _362_VendaCombustivelSemInfTransp = 362,

            [Description("Total do ISS difere do somatório dos itens")]
            _363_TotalIssDiffSomatorio = 363,

            [Description("Rejeição: Total do valor da dedução do ISS difere do somatório dos itens")]
            _364_TotalDedIssDiffSomatorio = 364,

            [Description("Rejeição: Total de outras retenções difere do somatório dos itens")]
            _365_TotalOutrasRetDiffSomatorio = 365,

            [Description("Rejeição: Total do desconto incondicionado ISS difere do somatório dos itens")]
            _366_TotalDescontoIncondIssDiffSomatorio = 366,

            [Description("Rejeição: Total do desconto condicionado ISS difere do somatório dos itens")]
            _367_TotalDescontoCondIssDiffSomatorio = 367,

            [Description("Rejeição: Total de ISS retido difere do somatório dos itens")]
            _368_TotalIssRetidoDiffSomatorio = 368,

            [Description("Rejeição: Não informado o grupo avulsa na emissão pelo Fisco")]
            _369_NaoInfGrupoAvulsaPeloFisco = 369,

            [Description("Rejeição: Nota Fiscal Avulsa com tipo de emissão inválido")]
            _370_NotaAvulsaComTipoEmissaoInvalida = 370,

            [Description("Destinatário com identificação de estrangeiro com caracteres inválidos")]
            _372_DestinatarioComIdentEstrangeiroComCaractInvalido = 372,

            [Description("Descricao do primeiro item diferente de NOTA FISCAL EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL")]
            _373_DescricaoPrimeiroItemDiferenteHomologacao = 373,

            [Description("CFOP incompatível com o grupo de tributação [nItem:nnn]")]
            _374_CfopIncompativelComGrupTrib = 374,

            [Description("Informe no passo 1 a chave da NF-e referenciada.NF-e com CFOP 5929 (Lançamento relativo a Cupom Fiscal) referencia uma NFC-e [nItem:nnn]")]
            _375_InformeCfop5929 = 375,

            [Description("Data do Desembaraço Aduaneiro inválida [nItem:nnn]")]
            _376_DataDesembaracoAduaneiroInvalido = 376,

            [Description("Grupo de Combustível sem a informação de Encerrante [nItem:nnn]")]
            _378_GrupoCombSemInfEncerrante = 378,

            [Description("Grupo de Encerrante na NF-e (modelo 55) para CFOP diferente de venda de combustível para consumidor final [nItem:nnn]")]
            _379_GrupoEncerranteParaCfopDiffVendaCombConsumidorFinal = 379,

            /// <summary>
            /// Codes 694 and 698 share the same long opening paragraph of guidance and differ only
            /// in the final sentence after it. Comparing their descriptions requires looking at the
            /// end of the strings, not the start.
            /// </summary>
            [Description("Valor do Encerrante final não é superior ao Encerrante inicial [nItem:nnn]")]
            _380_ValorEncerranteFinalNaoSuperiorInicial = 380,

            [Description("Grupo de tributação ICMS90, informando dados do ICMS-ST [nItem:nnn]")]
            _381_GrupoTribIcmsInfIcmsSt = 381,

            /// <summary>
            /// Codes 700 and 701 both reject version 3 content: 700 points a lot to a different Web
            /// Service and 701 refuses the version for the document itself.
            /// </summary>
            [Description("CFOP não permitido para o CST informado [nItem:nnn]")]
            _382_CfopNaoPermitidoParaCstInf = 382,

            [Description("Item com CSOSN indevido [nItem:nnn]")]
            _383_ItemCsosnIndevido = 383,

            [Description("CSOSN não permitido para a UF [nItem:nnn]")]
            _384_CsosnNaoPermitidoParaUf = 384,

            [Description("Grupo de tributação ICMS900, informando dados do ICMS-ST [nItem:nnn]")]
            _385_GrupoTribIcmsInfIcmsSt = 385,

            [Description("CFOP não permitido para o CSOSN informado [nItem:nnn]")]
            _386_CfopNaoPermitidoParaCsosnInf = 386,

            [Description("Código de Enquadramento Legal do IPI inválido [nItem:nnn]")]
            _387_CodigoEnquadramentoLegaoIpiInvalido = 387,

            [Description("Código de Situação Tributária do IPI incompatível com o Código de Enquadramento Legal do IPI [nItem:nnn]")]
            _388_CodigoSituacaoTributariaIpiIncompativelComEnqLegalIpi = 388,

            [Description("Código Município ISSQN inexistente [nItem:nnn]")]
            _389_CodigoMunicipioIssqnInexistente = 389,

            [Description("Nota Fiscal com grupo de devolução de tributos [nItem:nnn]")]
            _390_NotaFiscalComGrupoDevolucaoTrib = 390,

            [Description("Não informados os dados do cartão de crédito / débito nas Formas de Pagamento da Nota Fiscal")]
            _391_NaoInformadoDadosCartao = 391,

            [Description("Não informados os dados da operação de pagamento por cartão de crédito / débito")]
            _392_NaoInformadoDadosOpDePagCartao = 392,

            [Description("NF-e com o grupo de Informações Suplementares")]
            _393_NfComGrupoInfSuplementares = 393,

            [Description("Nota Fiscal sem a informação do QR-Code")]
            _394_NfSemInfQrCode = 394,

            [Description("Endereço do site da UF da Consulta via QRCode diverge do previsto")]
            _395_EnderecoSiteUfConsQrCodeDiverge = 395,

            [Description("Parâmetro do QR-Code inexistente (chAcesso)")]
            _396_ParametroQrCodeInexistente = 396,

            [Description("Parâmetro do QR-Code divergente da Nota Fiscal (chAcesso)")]
            _397_ParametroQrCodeDivergenteDaNf = 397,

            [Description("Parâmetro nVersao do QR-Code difere do previsto")]
            _398_ParametroVersaoQrCodeDiff = 398,

            [Description("Parâmetro de Identificação do destinatário no QR-Code para Nota Fiscal sem identificação do destinatário")]
            _399_ParametroIdDestinatarioQrCodeSemIdDest = 399,

            [Description("Rejeição: CPF do remetente inválido")]
            _401_CpfRemetenteInvalido = 401,

            [Description("Rejeição: XML da área de dados com codificação diferente de UTF-8")]
            _402_XmlAreaDadosCodDiffUtf8 = 402,

            [Description("Rejeição: O grupo de informações da NF-e avulsa é de uso exclusivo do Fisco")]
            _403_GrupoInfNfAvulsaUsoExlusivoFisco = 403,

            [Description("Rejeição: Uso de prefixo de namespace não permitido")]
            _404_UsoPrefixoNamespaceNaoPermitido = 404,

            [Description("Rejeição: Código do país do emitente: dígito inválido")]
            _405_CodigoPaisEmitenteDigInvalido = 405,

            [Description("Rejeição: Código do país do destinatário: dígito inválido")]
            _406_CodigoPaisDestinatarioDigInvalido = 406,

            [Description("Rejeição: O CPF só pode ser informado no campo emitente para a NF-e avulsa")]
            _407_CfpInfEmitenteParaNfAvulsa = 407,

            [Description("Rejeição: Evento não disponível para Autor pessoa física")]
            _408_EventoNaoDispPessoaFisica = 408,

            [Description("Rejeição: Campo cUF inexistente no elemento nfeCabecMsg do SOAP Header")]
            _409_CampoCodigoUfInexistenteNoCabecMsgSoapHeader = 409,

            [Description("Rejeição: UF informada no campo cUF não é atendida pelo Web Service")]
            _410_CampoCodigoUfInvalido = 410,

            [Description("Rejeição: Campo versaoDados inexistente no elemento nfeCabecMsg do SOAP Header")]
            _411_CampoVersaoDadosInexistenteCabMsgSoapHeader = 411,

            [Description("Rejeição: Falha na descompactação da área de dados")]
            _416_FalhaNaDescompactacao = 416,

            [Description("Rejeição: Total do ICMS superior ao valor limite estabelecido")]
            _417_TotalIcmsSuperiorValorLimite = 417,

            [Description("Rejeição: Total do ICMS ST superior ao valor limite estabelecido")]
            _418_TotalIcmsStSuperiorValorLimite = 418,

            [Description("Rejeição: Cancelamento para NF-e já cancelada")]
            _420_CancelamentoNfJaCancelada = 420,

            [Description("Rejeição: Modelo da NF-e diferente de 55")]
            _450_ModeloNfDiff55 = 450,

            [Description("Rejeição: Processo de emissão informado inválido")]
            _451_ProcessoEmissaoInfInvalido = 451,

            [Description("Rejeição: Tipo Autorizador do Recibo diverge do Órgão Autorizador")]
            _452_TipoAutDiversaoOrgaoAut = 452,

            [Description("Rejeição: Ano de inutilização não pode ser superior ao Ano atual")]
            _453_AnoInutilizacaoInvalido = 453,

            [Description("Rejeição: Ano de inutilização não pode ser inferior a 2006")]
            _454_AnoInutilizacaoInferior = 454,

            [Description("Rejeição: Órgão Autor do evento diferente da UF da Chave de Acesso")]
            _455_OrgaoAutEventoDiffUfChaveAcesso = 455,

            [Description("Rejeição: Informado percentual de Gás Natural na mistura para produto diferente de GLP")]
            _461_InformadoPercentualGasNaturalDiffGlp = 461,

            [Description("Código Identificador do CSC no QR-Code não cadastrado na SEFAZ")]
            _462_CodigoIdCscNaoCadastrado = 462,

            [Description("Código Identificador do CSC no QR-Code foi revogado pela empresa")]
            _463_CodigoIdCscRevogado = 463,

            [Description("Código de Hash no QR-Code difere do calculado")]
            _464_CodigoHashQrCodeDiff = 464,

            [Description("Rejeição: Número de Controle da FCI inexistente")]
            _465_NumeroCtrlFciInexistente = 465,

            [Description("Rejeição: Evento com Tipo de Autor incompatível")]
            _466_EventoTipoAutIncompativel = 466,

            [Description("Rejeição: Dados da NF-e divergentes do EPEC")]
            _467_DadosNfDivergenteEpec = 467,

            [Description("Rejeição: NF-e com Tipo Emissão = 4, sem EPEC correspondente")]
            _468_NfTipoEmissaoSemEpec = 468,

            [Description("Rejeição: Informado NCM=00 indevidamente")]
            _471_InfNcmIndevido = 471,

            [Description("Rejeição: Código da UF diverge da UF da primeira NF-e do Lote")]
            _476_CodigoUfDivergeLote = 476,

            [Description("Rejeição: Código do órgão diverge do órgão do primeiro evento do Lote")]
            _477_CodigoOrgaoDivergeLote = 477,

            [Description("Rejeição: Local da entrega não informado para faturamento direto de veículos novos")]
            _478_LocalEntregaNaoInfFaturamento = 478,

            [Description("Emissor em situação irregular perante o fisco")]
            _479_EmissorSituacaoIrregular = 479,

            [Description("CNPJ da Chave de acesso da NF-e informada diverge do CNPJ do emitente")]
            _480_CnpjChaveAcessoDiverge = 480,

            [Description("UF da Chave de acesso diverge do código da UF informada")]
            _481_UfChaveAcessoDiverge = 481,

            [Description("AA da Chave de acesso inválida")]
            _482_AnoChaveAcessoDiverge = 482,

            [Description("MM da chave de acesso inválido")]
            _483_MesChaveAcessoDiverge = 483,

            [Description("Rejeição: Chave de Acesso com tipo de emissão diferente de 4 (posição 35 da Chave de Acesso)")]
            _484_ChaveAcessoTipoEmissaoDiff4 = 484,

            [Description("Rejeição: Duplicidade de numeração do EPEC (Modelo, CNPJ, Série e Número)")]
            _485_DuplicidadeNumeracaoEpec = 485,

            [Description("DPEC não localizada para o número de registro de DPEC informado")]
            _486_DpecNaoLocalizadaParaNumeroReg = 486,

            [Description("Nenhuma DPEC localizada para a chave de acesso informada")]
            _487_NenhumaDpecLocalizacaoChaveAcesso = 487,

            [Description("Requisitante de Consulta não tem o mesmo CNPJ base do emissor da DPEC")]
            _488_ReqConsDiffCnpjBaseEmissor = 488,

            [Description("Rejeição: CNPJ informado inválido (DV ou zeros)")]
            _489_CnpjInfInvalido = 489,

            [Description("Rejeição: CPF informado inválido (DV ou zeros)")]
            _490_CpfInfInvalido = 490,

            [Description("Rejeição: O tpEvento informado inválido")]
            _491_TipoEventoInfInvalido = 491,

            [Description("Rejeição: O verEvento informado inválido")]
            _492_VersaoEventoInfInvalido = 492,

            [Description("Rejeição: Evento não atende o Schema XML específico")]
            _493_EventoNaoAtendeSchamaXml = 493,

            [Description("Rejeição: Chave de Acesso inexistente")]
            _494_ChaveAcessoInexistente = 494,

            [Description("Não informado o tipo de integração no pagamento com cartão de crédito / débito")]
            _496_NaoInformadoTipoIntegracaoPgtoCartao = 496,

            [Description("Rejeição: Pedido de Cancelamento intempestivo (NF-e autorizada a mais de 7 dias)")]
            _501_PedidoCancelamentoIntempestivoMais7Dias = 501,

            [Description("Rejeição: Erro na Chave de Acesso - Campo Id não corresponde à concatenação dos campos correspondentes")]
            _502_ErroChaveAcessoCampoId = 502,

            [Description("Rejeição: Série utilizada fora da faixa permitida no SCAN (900-999)")]
            _503_SerieUtilizadaForaFaixaPermitidaScan = 503,

            [Description("Rejeição: Data de Entrada/Saída posterior ao permitido")]
            _504_DataPosteriorPermitido = 504,

            [Description("Rejeição: Data de Entrada/Saída anterior ao permitido")]
            _505_DataAnteriorPermitido = 505,

            [Description("Rejeição: Data de Saída menor que a Data de Emissão")]
            _506_DataSaidaMenorDataEmissao = 506,

            [Description("Rejeição: O CNPJ do destinatário/remetente não deve ser informado em operação com o exterior")]
            _507_CnpjNaoDeveInfOpExterior = 507,

            [Description("Rejeição: CNPJ do destinatário com conteúdo nulo só é válido em operação com exterior")]
            _508_CnpjDestinatarioNuloOpExterior = 508,

            [Description("Rejeição: Informado código de município diferente de “9999999” para operação com o exterior")]
            _509_InfCodigoMunicipioDiffOpExterior = 509,

            [Description("Rejeição: Operação com Exterior e Código País destinatário é 1058 (Brasil) ou não informado")]
            _510_OpExteriorCodigoPais = 510,

            [Description("Rejeição: Não é de Operação com Exterior e Código País destinatário difere de 1058 (Brasil)")]
            _511_NaoOpExteriorCodigoPaisDiff = 511,

            [Description("Rejeição: CNPJ do Local de Retirada inválido")]
            _512_CnpjLocalRetiradaInvalido = 512,

            [Description("Rejeição: Código Município do Local de Retirada deve ser 9999999 para UF retirada = EX")]
            _513_InfCodigoMunicipioDiffLocalRetirada = 513,

            [Description("Rejeição: CNPJ do Local de Entrega inválido")]
            _514_CnpjLocalEntregaInvalido = 514,

            [Description("Rejeição: Código Município do Local de Entrega deve ser 9999999 para UF entrega = EX")]
            _515_InfCodigoMunicipioDiffLocalEntrega = 515,

            [Description("Rejeição: Falha no schema XML – inexiste a tag raiz esperada para a mensagem")]
            _516_FalhaSchemaTagRaiz = 516,

            [Description("Rejeição: Falha no schema XML – inexiste atributo versao na tag raiz da mensagem")]
            _517_FalhaSchemaVersaoTagRaiz = 517,

            [Description("Rejeição: CFOP de entrada para NF-e de saída")]
            _518_CfopEntradaNfSaida = 518,

            [Description("Rejeição: CFOP de saída para NF-e de entrada")]
            _519_CfopEntradaNfEntrada = 519,

            [Description("Rejeição: CFOP de Operação com Exterior e UF destinatário difere de EX")]
            _520_CfopOpExteriorUfDestDiff = 520,

            [Description("Rejeição: CFOP de Operação Estadual e UF do emitente difere da UF do destinatário para destinatário contribuinte do ICMS.")]
            _521_CfopOpEstadualUfEmitDiffDest = 521,

            [Description("Rejeição: CFOP de Operação Estadual e UF emitente difere da UF remetente para remetente contribuinte do ICMS.")]
            _522_CfopOpEstadualUfEmitDiffRem = 522,

            [Description("Rejeição: CFOP não é de Operação Estadual e UF emitente igual a UF destinatário.")]
            _523_CfopOpEstadualUfEmitIgualUfDest = 523,

            [Description("Rejeição: CFOP de Operação com Exterior e não informado NCM")]
            _524_CfopOpExteriorNaoInfNcm = 524,

            [Description("Rejeição: CFOP de Importação e não informado dados da DI")]
            _525_CfopImpNaoInfDi = 525,

            [Description("Ano-Mes da Chave de Acesso com atraso superior a 6 meses em relacao ao Ano-Mes atual")]
            _526_ChaveAcessoMesAnoAtrasoSuperior6Meses = 526,

            [Description("Rejeição: Operação de Exportação com informação de ICMS incompatível")]
            _527_OpExportacaoComInfIcmsIncompativel = 527,

            [Description("Rejeição: Valor do ICMS difere do produto BC e Alíquota")]
            _528_ValorIcmsDiffProduto = 528,

            [Description("Rejeição: NCM de informação obrigatória para produto tributado pelo IPI")]
            _529_NcmInfObrigatori = 529,

            [Description("Rejeição: Operação com tributação de ISSQN sem informar a Inscrição Municipal")]
            _530_TribIssqnSemInscMunicipal = 530,

            [Description("Rejeição: Total da BC ICMS difere do somatório dos itens")]
            _531_TotalBcIcmsDiffSomatorio = 531,

            [Description("Rejeição: Total do ICMS difere do somatório dos itens")]
            _532_TotalIcmsDiffSomatorio = 532,

            [Description("Rejeição: Total da BC ICMS-ST difere do somatório dos itens")]
            _533_TotalBcIcmsStDiffSomatorio = 533,

            [Description("Rejeição: Total do ICMS-ST difere do somatório dos itens")]
            _534_TotalIcmsStDiffSomatorio = 534,

            [Description("Rejeição: Total do Frete difere do somatório dos itens")]
            _535_TotalFreteDiffSomatorio = 535,

            [Description("Rejeição: Total do Seguro difere do somatório dos itens")]
            _536_TotalSeguroDiffSomatorio = 536,

            [Description("Rejeição: Total do Desconto difere do somatório dos itens")]
            _537_TotalDescDiffSomatorio = 537,

            [Description("Rejeição: Total do IPI difere do somatório dos itens")]
            _538_TotalIpiDiffSomatorio = 538,

            [Description("Duplicidade de NF-e com diferença na Chave de Acesso [chNFe: 99999999999999999999999999999999999999999999][nRec:999999999999999]")]
            _539_DuplicidadeNFeComDiffChaveAcesso = 539,

            [Description("Rejeição: CPF do Local de Retirada inválido")]
            _540_CpfLocalRetiradaInvalido = 540,

            [Description("Rejeição: CPF do Local de Entrega inválido")]
            _541_CpfLocalEntregaInvalido = 541,

            [Description("Rejeição: CNPJ do Transportador inválido")]
            _542_CnpjTranspInvalido = 542,

            [Description("Rejeição: CPF do Transportador inválido")]
            _543_CpfTranspInvalido = 543,

            [Description("Rejeição: IE do Transportador inválida")]
            _544_ieTranspInvalido = 544,

            [Description("Rejeição: Falha no schema XML – versão informada na versaoDados do SOAPHeader diverge da versão da mensagem")]
            _545_FalhaSchemaVersaoInfDiffSoapHeader = 545,

            [Description("Rejeição: Erro na Chave de Acesso – Campo Id – falta a literal NFe")]
            _546_ErroChaveAcessoCampoIdFaltanteNFe = 546,

            [Description("Rejeição: Dígito Verificador da Chave de Acesso da NF-e Referenciada inválido")]
            _547_DigitalVerifChaveAcessoInvalida = 547,

            [Description("Rejeição: CNPJ da NF referenciada inválido.")]
            _548_CnpjNfRefInvalido = 548,

            [Description("Rejeição: CNPJ da NF referenciada de produtor inválido.")]
            _549_CnpjNfRefProdutoInvalido = 549,

            [Description("Rejeição: CPF da NF referenciada de produtor inválido.")]
            _550_CpfNfRefProdutoInvalido = 550,

            [Description("Rejeição: IE da NF referenciada de produtor inválido.")]
            _551_IeNfRefProdutoInvalido = 551,

            [Description("Rejeição: Dígito Verificador da Chave de Acesso do CT-e Referenciado inválido")]
            _552_DigitoVeriffChaveAcessoCteRefInvalido = 552,

            [Description("Rejeição: Tipo autorizador do recibo diverge do Órgão Autorizador.")]
            _553_TipoAutRecDiffOrgaoAut = 553,

            [Description("Rejeição: Série difere da faixa 0-899")]
            _554_SerieDiffFaixa = 554,

            [Description("Rejeição: Tipo autorizador do protocolo diverge do Órgão Autorizador.")]
            _555_TipoAutProtDiffOrgaoAut = 555,

            [Description("Rejeição: Justificativa de entrada em contingência não deve ser informada para tipo de emissão normal")]
            _556_JustificativaEntradaNaoDeveInfContTipoNormal = 556,

            [Description("Rejeição: A Justificativa de entrada em contingência deve ser informada.")]
            _557_JustificativaoEntradaContDeveInf = 557,

            [Description("Rejeição: Data de entrada em contingência posterior a data de recebimento.")]
            _558_DataEntradaContPostDataRec = 558,

            [Description("Rejeição: UF do Transportador não informada")]
            _559_UfTranspNaoInf = 559,

            [Description("Rejeição: CNPJ base do emitente difere do CNPJ base da primeira NF-e do lote recebido")]
            _560_CnpjBaseEmitDiffLoteRec = 560,

            [Description("Rejeição: Mês de Emissão informado na Chave de Acesso difere do Mês de Emissão da NF-e")]
            _561_ChaveAcessoMesInformadoDifere = 561,

            [Description("Rejeição: Código Numérico informado na Chave de Acesso difere do Código Numérico da NF-e [chNFe:99999999999999999999999999999999999999999999]")]
            _562_ChaveAcessoCodigoNumericoDifere = 562,

            [Description("Rejeição: Já existe pedido de Inutilização com a mesma faixa de inutilização")]
            _563_InutilizacaoJaExistePedidoMesmaFaixa = 563,

            [Description("Rejeição: Total do Produto / Serviço difere do somatório dos itens")]
            _564_TotalDiffSomatorioItens = 564,

            [Description("Rejeição: Falha no schema XML – inexiste a tag raiz esperada para o lote de NF-e")]
            _565_FalhaSchemaXmlTagRaizLoteNF = 565,

            [Description("Rejeição: Falha no schema XML – versão informada na versaoDados do SOAPHeader diverge da versão do lote de NF-e")]
            _567_FalhaSchemaXmlVersaoTagRaizLoteVersaoDadosNf = 567,

            [Description("Rejeição: Falha no schema XML – inexiste atributo versao na tag raiz do lote de NF-e")]
            _568_FalhaSchemaXmlAttVersaoTagRaizLote = 568,

            [Description("Rejeição: Data de entrada em contingência muito atrasada")]
            _569_DataEntradaContAntiga = 569,

            [Description("Rejeição: Tipo de Emissão 3, 6 ou 7 só é válido nas contingências SCAN/SVC")]
            _570_TipoEmissaoContingenciaScan = 570,

            [Description("Rejeição: O tpEmis informado diferente de 3 para contingência SCAN")]
            _571_TipoEmissaoInfDiffContScan = 571,

            [Description("Rejeição: Erro Atributo ID do evento não corresponde a concatenação dos campos (“ID” + tpEvento + chNFe + nSeqEvento)")]
            _572_ErroAttIdEvento = 572,

            [Description("Rejeição: Duplicidade de Evento")]
            _573_EventoDuplicidade = 573,

            [Description("Rejeição: O autor do evento diverge do emissor da NF-e")]
            _574_AutorEventoDiffEmissor = 574,

            [Description("Rejeição: O autor do evento diverge do destinatário da NF-e")]
            _575_AutorEventoDiffDestinatario = 575,

            [Description("Rejeição: O autor do evento não é um órgão autorizado a gerar o evento")]
            _576_AutorEventoDiffOrgaoAut = 576,

            [Description("Rejeição: A data do evento não pode ser menor que a data de emissão da NF-e")]
            _577_DataEventoMenorDataEmissao = 577,

            [Description("Rejeição: A data do evento não pode ser maior que a data do processamento")]
            _578_DataEventoNaoMaiorDataProcessamento = 578,

            [Description("Rejeição: A data do evento não pode ser menor que a data de autorização para NF-e não emitida em contingência")]
            _579_DataEventoMenorDataAutContingencia = 579,

            [Description("Rejeição: O evento exige uma NF-e autorizada")]
            _580_EventoExigeDFeAutorizada = 580,

            [Description("Rejeição: Usar somente o namespace padrão da NF-e")]
            _587_NamespaceNFe = 587,

            [Description("Rejeição: Não é permitida a presença de caracteres de edição no início/fim da mensagem ou entre as tags da mensagem")]
            _588_NaoPermitidoCaracteresEdicao = 588,

            [Description("Rejeição: Número do NSU informado superior ao maior NSU da base de dados da SEFAZ")]
            _589_NumeroNsuInfSupNsuBaseSefaz = 589,

            [Description("Rejeição: Informado CST para emissor do Simples Nacional (CRT=1)")]
            _590_InfCstEmissorSimples = 590,

            [Description("Rejeição: Informado CSOSN para emissor que não é do Simples Nacional (CRT diferente de 1)")]
            _591_InfCsosEmissorNaoSimples = 591,

            [Description("Rejeição: A NF-e deve ter pelo menos um item de produto sujeito ao ICMS")]
            _592_NfSemItem = 592,

            [Description("Rejeição: CNPJ-Base consultado difere do CNPJ-Base do Certificado Digital")]
            _593_CnpjBaseConsultadoDiffCnpjBaseCertificado = 593,

            [Description("Rejeição: O número de sequencia do evento informado é maior que o permitido")]
            _594_NumeroSeqEventoInfMaiorPermitido = 594,

            [Description("Rejeição: Obrigatória a informação da justificativa do evento.")]
            _595_InfJustificativaEvento = 595,

            [Description("Rejeição: Evento apresentado fora do prazo: [prazo vigente]")]
            _596_EventoMaisDe10Dias = 596,

            [Description("Rejeição: CFOP de Importação e não informado dados de IPI")]
            _597_CfopImpNaoInfDadosIpi = 597,

            [Description("Rejeição: NF-e emitida em ambiente de homologação com Razão Social do destinatário diferente de NF-E EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL")]
            _598_NFEmitidaAmbHomologacaoComRazaoSocialErrada = 598,

            [Description("Rejeição: CFOP de Importação e não informado dados de II")]
            _599_CfopImpNaoInfII = 599,

            [Description("CSOSN incompativel na operacao com Nao Contribuinte")]
            _600_CsosnIncompativelOpNaoCont = 600,

            [Description("Rejeição: Total do II difere do somatório dos itens")]
            _601_TotalIIDiffSomatorio = 601,

            [Description("Rejeição: Total do PIS difere do somatório dos itens sujeitos ao ICMS")]
            _602_TotalPisDiffSomatorio = 602,

            [Description("Rejeição: Total do COFINS difere do somatório dos itens sujeitos ao ICMS")]
            _603_TotalCofinsDiffSomatorio = 603,

            [Description("Rejeição: Total do vOutro difere do somatório dos itens")]
            _604_TotalvOutroDiffSomatorio = 604,

            [Description("Rejeição: Total do vISS difere do somatório do vProd dos itens sujeitos ao ISSQN")]
            _605_TotalvIssDiffvProdSomatorio = 605,

            [Description("Rejeição: Total do vBC do ISS difere do somatório dos itens")]
            _606_TotalvBcIssSomatorio = 606,

            [Description("Rejeição: Total do ISS difere do somatório dos itens")]
            _607_TotalIssDiffSomatorio = 607,

            [Description("Rejeição: Total do PIS difere do somatório dos itens sujeitos ao ISSQN")]
            _608_TotalPisIssqnDiffSomatorio = 608,

            [Description("Rejeição: Total do COFINS difere do somatório dos itens sujeitos ao ISSQN")]
            _609_TotalCofinsIssqnDiffSomatorio = 609,

            [Description("Rejeição: Total da NF difere do somatório dos Valores compõe o valor Total da NF.")]
            _610_TotalNfDiffSomatorioCompoe = 610,

            [Description("Rejeição: cEAN inválido")]
            _611_EanInvalido = 611,

            [Description("Rejeição: cEANTrib inválido")]
            _612_EanTribInvalido = 612,

            [Description("Rejeição: Chave de Acesso difere da existente em BD")]
            _613_ChaveAcessoDifereEmBd = 613,

            [Description("Rejeição: Chave de Acesso inválida (Código UF inválido)")]
            _614_ChaveAcessoInvalidaCodigoUf = 614,

            [Description("Rejeição: Chave de Acesso inválida (Ano menor que 06 ou Ano maior que Ano corrente)")]
            _615_ChaveAcessoInvalidaAno = 615,

            [Description("Rejeição: Chave de Acesso inválida (Mês menor que 1 ou Mês maior que 12)")]
            _616_ChaveAcessoInvalidaMes = 616,

            [Description("Rejeição: Chave de Acesso inválida (CNPJ zerado ou dígito inválido)")]
            _617_ChaveAcessoInvalidaCnpj = 617,

            [Description("Rejeição: Chave de Acesso inválida (modelo diferente de 55 e 65)")]
            _618_ChaveAcessoInvalidaModelo = 618,

            [Description("Rejeição: Chave de Acesso inválida (número NF = 0)")]
            _619_ChaveAcessoInvalidaNumero = 619,

            [Description("Rejeição: Chave de Acesso difere da existente em BD")]
            _620_ChaveAcessoDiffExistenteBd = 620,

            [Description("Rejeição: CPF Emitente não cadastrado")]
            _621_CpfEmitenteNaoCadastrado = 621,

            [Description("Rejeição: IE emitente não vinculada ao CPF")]
            _622_IeEmitenteNaoVinculadaCpf = 622,

            [Description("Rejeição: CPF Destinatário não cadastrado")]
            _623_CpfDestinatarioNaoCadastrado = 623,

            [Description("Rejeição: IE Destinatário não vinculada ao CPF")]
            _624_IeDestinatarioNaoVinculadaCpf = 624,

            [Description("Rejeição: Inscrição SUFRAMA deve ser informada na venda com isenção para ZFM")]
            _625_InformarInscricaoSuframaZfm = 625,

            [Description("Rejeição: CFOP de operação isenta para ZFM diferente do previsto")]
            _626_CfopOpIsentaZfm = 626,

            [Description("Rejeição: O valor do ICMS desonerado deve ser informado")]
            _627_InformarValorIcmsDesonerado = 627,

            [Description("Rejeição: Total da NF superior ao valor limite estabelecido pela SEFAZ [Limite]")]
            _628_TotalNfSupValorLimiteSefaz = 628,

            [Description("Rejeição: Valor do Produto difere do produto Valor Unitário de Comercialização e Quantidade Comercial")]
            _629_ValorProdDiffVlUnitComercialxQtdComercial = 629,

            [Description("Rejeição: Valor do Produto difere do produto Valor Unitário de Tributação e Quantidade Tributável")]
            _630_ValorProdDiffVlUnitTribxQtdTrib = 630,

            [Description("Rejeição: CNPJ-Base do Destinatário difere do CNPJ-Base do Certificado Digital")]
            _631_CnpjBaseDestDiffCnpjBaseCertificado = 631,

            [Description("Rejeição: Solicitação fora de prazo, a NF-e não está mais disponível para download")]
            _632_SolicitacaoForaDePrazo = 632,

            [Description("Rejeição: NF-e indisponível para download devido a ausência de Manifestação do Destinatário")]
            _633_NfIndisponivelDownloadDevidoAusenciaManifDest = 633,

            [Description("Rejeição: Destinatário da NF-e não tem o mesmo CNPJ raiz do solicitante do download")]
            _634_DestinatarioNFCnpjRazSolDownload = 634,

            [Description("Rejeição: NF-e com mesmo número e série já transmitida e aguardando processamento")]
            _635_NfNumeroSerieTransmitida = 635,

            [Description("Rejeição: Evento de `Ciência da Emissão` para NF-e Cancelada ou Denegada")]
            _650_CanceladaOuDenegada = 650,

            [Description("Rejeição: Evento de `Desconhecimento da Operação` para NF-e Cancelada ou Denegada")]
            _651_EventoDesconhecimentoNfCanceladaDenegada = 651,

            [Description("Rejeição: NF-e Cancelada, arquivo indisponível para download")]
            _653_DownloadArquivoIndisponivelCancelada = 653,

            [Description("Rejeição: NF-e Denegada, arquivo indisponível para download")]
            _654_DownloadArquivoIndisponivelDenegada = 654,

            [Description("Rejeição: Evento de Ciência da Emissão informado após a manifestação final do destinatário")]
            _655_EventoCienciaEmissaoInfAposManifestacaoFinalDest = 655,

            [Description("Rejeição: Consumo Indevido")]
            _656_ConsumoIndevido = 656,

            [Description("Rejeição: Código do Órgão diverge do órgão autorizador")]
            _657_CodigoOrgaoDivergente = 657,

            [Description("Rejeição: UF do destinatário da Chave de Acesso diverge da UF autorizadora")]
            _658_UfDestChaveAcessoUfAut = 658,

            [Description("Rejeição: CFOP de Combustível e não informado grupo de combustível da NF-e")]
            _660_CfopCombustivelNaoInfGrupo = 660,

            [Description("Rejeição: NF-e já existente para o número do EPEC informado")]
            _661_NfExistenteNumeroEpecInf = 661,

            [Description("Rejeição: Numeração do EPEC está inutilizada na Base de Dados da SEFAZ")]
            _662_NumeroEpefInutilizadaBaseSefaz = 662,

            [Description("Rejeição: Alíquota do ICMS com valor superior a 4 por cento na operação de saída interestadual com produtos importados")]
            _663_AliquotaIcmsValorSuperior = 663,

            [Description("Rejeição: NF referenciada com UF diferente da NF-e complementar")]
            _678_NfReferenciadaComUfDiffNfComp = 678,

            [Description("Rejeição: Modelo da NF-e referenciada diferente de 55/65")]
            _679_ModeloNfReffDiff = 679,

            [Description("Rejeição: Duplicidade de NF-e referenciada (Chave de Acesso referenciada mais de uma vez)")]
            _680_DuplicidadeNFReffMaisUmaVez = 680,

            [Description("Rejeição: Duplicidade de NF Modelo 1 referenciada (CNPJ, Modelo, Série e Número)")]
            _681_DuplicidadeNfModelo1Reff = 681,

            [Description("Rejeição: Duplicidade de NF de Produtor referenciada (IE, Modelo, Série e Número)")]
            _682_DuplicidadeNfProdReff = 682,

            [Description("Rejeição: Modelo do CT-e referenciado diferente de 57")]
            _683_ModeloCTeReffDiff = 683,

            [Description("Rejeição: Duplicidade de Cupom Fiscal referenciado (Modelo, Número de Ordem e COO)")]
            _684_DuplicidadeCupomFiscalReff = 684,

            [Description("Rejeição: Total do Valor Aproximado dos Tributos difere do somatório dos itens")]
            _685_TotalValorAproxTribDiff = 685,

            [Description("Rejeição: NF Complementar referencia uma NF-e cancelada")]
            _686_NFCompReffNfCancelada = 686,

            [Description("Rejeição: NF Complementar referencia uma NF-e denegada")]
            _687_NFCompReffNfDenegada = 687,

            [Description("Rejeição: NF referenciada de Produtor com IE inexistente [nRef: xxx]")]
            _688_NfReffProdutComIeInexistente = 688,

            [Description("Rejeição: NF referenciada de Produtor com IE não vinculada ao CNPJ/CPF informado [nRef: xxx]")]
            _689_NfReffProdutComIeNaoVincCnpjCpf = 689,

            [Description("Rejeição: Pedido de Cancelamento para NF-e com CT-e")]
            _690_PedidocancelNfComCte = 690,

            [Description("Rejeição: Chave de Acesso da NF-e diverge da Chave de Acesso do EPEC")]
            _691_ChaveAcessoNfDiffChaveEpec = 691,

            [Description("692-Rejeição: Existe EPEC registrado para esta Série e Número [Chave EPEC: xxxxxxxxxxx]")]
            _692_ExisteEpecRefParaSerieNumero = 692,

            [Description("Alíquota de ICMS superior a definida para a operação interestadual [nItem:999]")]
            _693_AliqIcmsSuperiorDef = 693,

            [Description("Peça orientação ao seu contador sobre a partilha de ICMS entre estados. No caso da operação ser com consumidor final (= 1 Sim), a UF do destinatário ser outra que a UF do emitente, e o tipo de contribuinte ser 9 - Não Contribuinte, que pode ou não possuir Inscrição Estadual no Cadastro de Contribuintes do ICMS, as informações de partilha de ICMS devem ser informadas no passo 3, como: pFCPUFDest, pICMSInter, pICMSInterPart, pICMSUFDest, vBCUFDest, vFCPUFDest, vICMSUFDest e vICMSUFRemet. Não informado o grupo de ICMS para a UF de destino [nItem:999]")]
            _694_OrientacaoContadorGrupoIcms = 694,

            [Description("Informado indevidamente o grupo de ICMS para a UF de destino [nItem:999]")]
            _695_InformadoIndevidamenteGrupoIcms = 695,

            [Description("No passo 1, mude `Consumidor Final` para `1 - Sim` Operacao com nao contribuinte deve indicar operacao com consumidor final")]
            _696_ConsumidorFinalOpNaoContribuinte = 696,

            [Description("Alíquota interestadual do ICMS com origem diferente do previsto [nItem:999]")]
            _697_AliqIntDoIcmsDiff = 697,

            [Description("Peça orientação ao seu contador sobre a partilha de ICMS entre estados. No caso da operação ser com consumidor final (= 1 Sim), a UF do destinatário ser outra que a UF do emitente, e o tipo de contribuinte ser 9 - Não Contribuinte, que pode ou não possuir Inscrição Estadual no Cadastro de Contribuintes do ICMS, as informações de partilha de ICMS devem ser informadas no passo 3, como: pFCPUFDest, pICMSInter, pICMSInterPart, pICMSUFDest, vBCUFDest, vFCPUFDest, vICMSUFDest e vICMSUFRemet. Alíquota interestadual do ICMS incompatível com as UF envolvidas na operação [nItem:999]")]
            _698_OrientacaoContadorAliqIcms = 698,

            [Description("Percentual do ICMS Interestadual para a UF de destino difere do previsto para o ano da Data de Emissão [nItem:999]")]
            _699_PercentualIcmsDiffPrevisto = 699,

            [Description("Rejeição: Mensagem de Lote versão 3.xx. Enviar para o Web Service nfeAutorizacao")]
            _700_LoteVersao3 = 700,

            [Description("Rejeição: NF-e não pode utilizar a versão 3.00")]
            _701_NfVersao3 = 701,

            [Description("Rejeição: NFC-e não é aceita pela UF do Emitente")]
            _702_NFceNaoAceitaUf = 702,

            [Description("Rejeição: Data-Hora de Emissão posterior ao horário de recebimento")]
            _703_DataHoraEmissaoPosteriorRecebimento = 703,

            [Description("Rejeição: NFC-e com Data-Hora de emissão atrasada")]
            _704_DataHoraEmissaoAtrasada = 704,

            [Description("Rejeição: NFC-e com data de entrada/saída")]
            _705_NFCeDataInvalida = 705,

            [Description("Rejeição: NFC-e para operação de entrada")]
            _706_NFCeOpEntradaInvalida = 706,

            [Description("Rejeição: NFC-e para operação interestadual ou com o exterior")]
            _707_NFCeOpInterestadual = 707,

            [Description("Rejeição: NFC-e não pode referenciar documento fiscal")]
            _708_NFCeReffDoc = 708,

            [Description("Rejeição: NFC-e com formato de DANFE inválido")]
            _709_NFCeFormatoDanfInvalido = 709,

            [Description("Rejeição: NF-e com formato de DANFE inválido")]
            _710_NFeFormatoDanfInvalido = 710,

            [Description("Rejeição: NF-e com contingência off-line")]
            _711_DFeContingenciaOffline = 711,

            [Description("Rejeição: NFC-e com contingência off-line para a UF")]
            _712_NFCeContingenciaOfflineParaUf = 712,

            [Description("Rejeição: Tipo de Emissão diferente de 6 ou 7 para contingência da SVC acessada")]
            _713_TipoEmissaoDiffContSvc = 713,

            [Description("Rejeição: NFC-e com contingência DPEC inexistente")]
            _714_NFCeContDpecInexistente = 714,

            [Description("Rejeição: NFC-e com finalidade inválida")]
            _715_NFCeFinalidadeInvalida = 715,

            [Description("Rejeição: NFC-e em operação não destinada a consumidor final")]
            _716_NFCeOpDestConsumidorFinal = 716,

            [Description("Rejeição: NFC-e em operação não presencial")]
            _717_NFCeOpPresencial = 717,

            [Description("Rejeição: NFC-e não deve informar IE de Substituto Tributário")]
            _718_NFCeNaoInfIe = 718,

            [Description("Rejeição: NF-e sem a identificação do destinatário")]
            _719_NFeSemIdeDestinatario = 719,

            [Description("Rejeição: Na operação com Exterior deve ser informada tag idEstrangeiro")]
            _720_OperacaoExteriorInfIdEstrangeiro = 720,

            [Description("Rejeição: Operação interestadual deve informar CNPJ ou CPF.")]
            _721_OpInterestadualInfCpnjCpf = 721,

            [Description("Operação interna com idEstrangeiro informado deve ser presencial")]
            _722_OpInternaComIdEstrangeiroPresencial = 722,

            [Description("Rejeição: Operação interna com idEstrangeiro informado deve ser para consumidor final")]
            _723_OpInternaComIdEstrangeiroNFCe = 723,

            [Description("Rejeição: NF-e sem o nome do destinatário")]
            _724_NfSemNomeDestinatario = 724,

            [Description("Rejeição: NFC-e com CFOP inválido")]
            _725_NFCeComCfopInvalido = 725,

            [Description("Rejeição: NF-e sem a informação de endereço do destinatário")]
            _726_NfSemInfEnderecoDestinatario = 726,

            [Description("Rejeição: Operação com Exterior e UF diferente de EX")]
            _727_OpExteriorComUfDiff = 727,

            [Description("Rejeição: NF-e sem informação da IE do destinatário")]
            _728_NFSemInfIeDestinatario = 728,

            [Description("Rejeição: NFC-e com informação da IE do destinatário")]
            _729_NFCeComInfIeDestinatario = 729,

            [Description("Rejeição: NFC-e com Inscrição Suframa")]
            _730_NFCeComInscricaoSuframa = 730,

            [Description("Rejeição: CFOP de operação com Exterior e idDest <> 3")]
            _731_CfopOpExtDiff3 = 731,

            [Description("Rejeição: CFOP de operação interestadual e idDest <> 2")]
            _732_CfopOpInterEstDiff2 = 732,

            [Description("Rejeição: CFOP de operação interna e idDest <> 1")]
            _733_CfopOpIntDiff1 = 733,

            [Description("Rejeição: NFC-e com Unidade de Comercialização inválida")]
            _734_NFCeUnidComInvalida = 734,

            [Description("Rejeição: NFC-e com Unidade de Tributação inválida")]
            _735_NFCeUnidTribInvalida = 735,

            [Description("Rejeição: NFC-e com grupo de Veículos novos")]
            _736_NFCeComGrupoVeiculoNovo = 736,

            [Description("Rejeição: NFC-e com grupo de Medicamentos")]
            _737_NFCeComGrupoMedicamentos = 737,

            [Description("Rejeição: NFC-e com grupo de Armamentos")]
            _738_NFCeComGrupoArmamentos = 738,

            [Description("Rejeição: NFC-e com grupo de Combustível")]
            _739_NFCeComGrupoCombustivel = 739,

            [Description("Rejeição: NFC-e com CST 51-Diferimento")]
            _740_NFCeComCstDiferimento = 740,

            [Description("Rejeição: NFC-e com Partilha de ICMS entre UF")]
            _741_NFCeComPartilhaIcmsEntreUf = 741,

            [Description("Rejeição: NFC-e com grupo do IPI")]
            _742_NFCeComGrupoIpi = 742,

            [Description("Rejeição: NFC-e com grupo do II")]
            _743_NFCeComGrupoII = 743,

            [Description("Rejeição: NF-e sem grupo do PIS")]
            _745_NFCeComGrupoPis = 745,

            [Description("Rejeição: NFC-e com grupo do PIS-ST")]
            _746_NFCeComGrupoPisSt = 746,

            [Description("Rejeição: NF-e sem grupo da COFINS")]
            _748_NFCeComGrupoCofins = 748,

            [Description("Rejeição: NFC-e com grupo da COFINS-ST")]
            _749_NFCeComGrupoCofinsSt = 749,

            [Description("Rejeição: NFC-e com valor total superior ao permitido para destinatário não identificado (Código)")]
            _750_NFCeComValorTotalSupCodigo = 750,

            [Description("Rejeição: NFC-e com valor total superior ao permitido para destinatário não identificado (Nome)")]
            _751_NFCeComValorTotalSupNome = 751,

            [Description("Rejeição: NFC-e com valor total superior ao permitido para destinatário não identificado (Endereço)")]
            _752_NFCeComValorTotalEndereco = 752,

            [Description("Rejeição: NFC-e com Frete")]
            _753_NFCeComFrete = 753,

            [Description("Rejeição: NFC-e com dados do Transportador")]
            _754_NFCeDadosTransportador = 754,

            [Description("Rejeição: NFC-e com dados de Retenção do ICMS no Transporte")]
            _755_NFCeDadosRetencaoIcmsTransp = 755,

            [Description("Rejeição: NFC-e com dados do veículo de Transporte")]
            _756_NFCeDadosVeiculoTransp = 756,

            [Description("Rejeição: NFC-e com dados de Reboque do veículo de Transporte")]
            _757_NFCeDadosReboqueVeiculoTransp = 757,

            [Description("Rejeição: NFC-e com dados do Vagão de Transporte")]
            _758_NFCeDadosVagaoTransp = 758,

            [Description("Rejeição: NFC-e com dados da Balsa de Transporte")]
            _759_NFCeDadosBalsaTransp = 759,

            [Description("Rejeição: NFC-e com dados de cobrança (Fatura, Duplicata)")]
            _760_NFCeDadosCobranca = 760,

            [Description("Rejeição: NFC-e com dados de compras (Empenho, Pedido, Contrato)")]
            _762_NFCeDadosCompras = 762,

            [Description("Rejeição: NFC-e com dados de aquisição de Cana")]
            _763_NFCeDadosAquisicaoCana = 763,

            [Description("Rejeição: Solicitada resposta síncrona para Lote com mais de uma NF-e (indSinc=1)")]
            _764_SolicitacaoRespSincronaParaLote = 764,

            [Description("Rejeição: Lote só poderá conter NF-e ou NFC-e")]
            _765_LoteNFeNFCe = 765,

            [Description("Rejeição: NFC-e com CST 50-Suspensão")]
            _766_NFCeComCSTSuspensao = 766,

            [Description("Rejeição: NFC-e com somatório dos pagamentos diferente do total da Nota Fiscal")]
            _767_NFCeComSomatorioPagDiffTotalNf = 767,

            [Description("Rejeição: NF-e não deve possuir o grupo de Formas de Pagamento")]
            _768_NFDevePossuirGrupoPgto = 768,

            [Description("Rejeição: A critério da UF NFC-e deve possuir o grupo de Formas de Pagamento")]
            _769_CriterioUfNfceComGrupoPgto = 769,

            [Description("Rejeição: NFC-e autorizada há mais de 24 horas.")]
            _770_NFCeAutMais24Horas = 770,

            [Description("Rejeição: Operação Interestadual e UF de destino com EX")]
            _771_OpInterestadualUfDestinoEx = 771,

            [Description("Rejeição: Operação Interestadual e UF de destino igual à UF do emitente")]
            _772_OpInterestadualUfDestinoIgualUfEmit = 772,

            [Description("Rejeição: Operação Interna e UF de destino difere da UF do emitente")]
            _773_OpInternaUfDestDiffUfEmit = 773,

            [Description("Rejeição: NFC-e com indicador de item não participante do total")]
            _774_NFCeIndicadorItemNaoPartTotal = 774,

            [Description("Rejeição: Modelo da NFC-e diferente de 65")]
            _775_ModeloNFCeDiff65 = 775,

            [Description("Rejeição: Solicitada resposta síncrona para UF que não disponibiliza este atendimento (indSinc=1)")]
            _776_SolicitacaoRespSincronaParaUf = 776,

            [Description("Rejeição: Obrigatória a informação do NCM completo")]
            _777_InfNcmCompleto = 777,

            [Description("Rejeição: Informado NCM inexistente")]
            _778_NcmInexistente = 778,

            [Description("Rejeição: NFC-e com NCM incompatível")]
            _779_NFCeComNcmIncompativel = 779,

            [Description("Rejeição: Total da NFC-e superior ao valor limite estabelecido pela SEFAZ [Limite]")]
            _780_TotalNFCeSuperiorValorLimiteSefaz = 780,

            [Description("Rejeição: Emissor não habilitado para emissão da NFC-e")]
            _781_EmissorNaoHabilitadoNFCe = 781,

            [Description("Rejeição: NFC-e não é autorizada pelo SCAN")]
            _782_NFCeNaoAutPeloScan = 782,

            [Description("Rejeição: NFC-e não é autorizada pela SVC")]
            _783_NFCeNaoAutPeloSvc = 783,

            [Description("Rejeição: NFC-e não permite o evento de Carta de Correção")]
            _784_NFCeNaoPermiteCartaCorrecao = 784,

            [Description("Rejeição: NFC-e com entrega a domicílio não permitida pela UF")]
            _785_NFCeComEntregaDomicilioNaoPermitidoUf = 785,

            [Description("Rejeição: NFC-e de entrega a domicílio sem dados do Transportador")]
            _786_NFCeEntregaDomicilioDadosTransp = 786,

            [Description("Rejeição: NFC-e de entrega a domicílio sem a identificação do destinatário")]
            _787_NFCeEntregaDomicilioSemIdDest = 787,

            [Description("Rejeição: NFC-e de entrega a domicílio sem o endereço do destinatário")]
            _788_NFCeEntregaDomicilioSemEnderecoDest = 788,

            [Description("Rejeição: NFC-e para destinatário contribuinte de ICMS")]
            _789_NFCeDestinatarioContribuinteIcms = 789,

            [Description("Rejeição: Operação com Exterior para destinatário Contribuinte de ICMS")]
            _790_OpExteriorDestinatarioContribuinteIcms = 790,

            [Description("Rejeição: NF-e com indicação de destinatário isento de IE, com a informação da IE do destinatário")]
            _791_NFeIndicacaoDestIsentoIe = 791,

            [Description("Rejeição: Informada a IE do destinatário para operação com destinatário no Exterior")]
            _792_InformadaIeDestParaExterior = 792,

            [Description("Rejeição: Informado Capítulo do NCM inexistente")]
            _793_InformadaCapituloNcmsInexistente = 793,

            [Description("Rejeição: NF-e com indicativo de NFC-e com entrega a domicílio")]
            _794_NfComIndicativoNFCeComEntrega = 794,

            [Description("Rejeição: Total do ICMS desonerado difere do somatório dos itens")]
            _795_TotalIcmsDesoneradoDiff = 795,

            [Description("Rejeição: Empresa sem Chave de Segurança para o QR-Code")]
            _796_EmpresaSemChaveSeguracaQrCode = 796,

            [Description("Valor total do ICMS relativo Fundo de Combate à Pobreza (FCP) da UF de destino difere do somatório do valor dos itens")]
            _798_ValorTotalIcmsFcpDiffSomatorio = 798,

            [Description("Valor total do ICMS Interestadual da UF de destino difere do somatório dos itens")]
            _799_ValorTotalIcmsInterestadualUfDestino = 799,

            [Description("Valor total do ICMS Interestadual da UF do remetente difere do somatório dos itens")]
            _800_ValorTotalIcmsIterestadualUfRemetente = 800,

            [Description("A SEFAZ do destinatário não permite Contribuinte Isento de Inscrição Estadual")]
            _805_SefazDestinatarioNaoPermiteContribuinteIsento = 805,

            [Description("A partir de 01.10.2016 é obrigatória a informação do CEST, Código Especificador de Substituição Tributária, um código composto por 6 algarimos. No painel editar o produto você tem um botão `Tabela CEST` que exibe uma lista completa dos CESTs.Operação com ICMS-ST sem informação do CEST")]
            _806_ObrigatorioCEST = 806,

            [Description("NFC-e com grupo de ICMS para a UF do destinatário")]
            _807_NFCeComGrupoIcmsUfDest = 807,

            /// <summary>
            /// After 817 the next defined member is 869, so any code from 818 to 868 casts to an
            /// undefined value of this enum.
            /// </summary>
            [Description("Unidade Tributavel incompativel com o NCM informado na operacao com Comercio Exterior")]
            _817_UnidadeTributavelIncompativelComNcm = 817,

            /// <summary>
            /// The value is what a cast or comparison uses, not the number written in the member
            /// name. The name reads 869 and the assigned value is 869, so a response code of
            /// 869 maps to this member.
            /// </summary>
            [Description("Valor do Troco incorreto")]
            _869_ValorTrocoIncorreto = 869,

            /// <summary>
            /// Highest value in the enum and last member, with no trailing comma, so anything added
            /// after it needs a comma here. Its description asks for the captured exception message
            /// to be supplied, but the attribute itself is a fixed string with no slot for that
            /// message.
            /// </summary>
            [Description("Rejeição: Erro não catalogado (informar a mensagem de erro capturado no tratamento da exceção)")]
            _999_ErroNaoCatalogado = 999
        }
    }
}
