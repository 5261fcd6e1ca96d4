/*
 * Defines one pump automation protocol. Each command property builds a command object with a
 * format template for the text to send, a timeout and a response template, and letter runs in that
 * response template mark where each field sits. The parsing methods turn raw responses into
 * exceptions, validity checks, nozzle lists, status strings and fueling values with decimal
 * commas. The two constructor flags are read only by the two fueling-read properties, where they
 * pick the command, the response layout and the extended-read flag. ValidaRetorno checks framing,
 * length and the checksum at the KK position of a template; TrataRetorno turns short '?' codes
 * into exceptions.
 */
using Evnobex.FuelMonitor.Helper.Comandos;
using Evnobex.FuelMonitor.Helper.Core;
using Evnobex.FuelMonitor.Helper.Core.Enums;
using Evnobex.FuelMonitor.Helper.Core.Exceptions;
using Evnobex.FuelMonitor.Helper.DataObjects;

namespace Evnobex.FuelMonitor.Helper.Protocolos;

/// <summary>
/// leituraestendida is only copied into IsLeituraEstendida of both fueling reads; possuiidentfid
/// switches those reads to "&amp;AKK" and the longer response layout.
/// </summary>
public class ProtocoloCBC(bool leituraestendida = false, bool possuiidentfid = false) : IProtocoloBomba
{
    private readonly bool _LeituraEstendida = leituraestendida;
    private readonly bool _PossuiIdentFid = possuiidentfid;

    /// <summary>
    /// RetornaStringStatus keeps this character for a status position that holds it and writes "D"
    /// for every other position.
    /// </summary>
    public string CaracterErro => "F";

    /// <summary>
    /// Composite format string that wraps a value in parentheses, the same framing every response
    /// template here uses.
    /// </summary>
    public string Delimitador => "({0})";

    public char NuloOuVazioChar => '0';

    /// <summary>
    /// Every command property returns a new object on each get, so a caller that changes one does
    /// not affect the next read. {0:00} pads a number to two digits, e.g. 3 becomes "03".
    /// </summary>
    public ComandoBase AlteraPrecoPorLitro => new() { Cmd = "&U{0:00}00{1}KK", Timeout = 1500, Retorno = "(UBB)" };

    public ComandoBase AlteraPrecoPorLitroPorNivel => new() { Cmd = "&U{0:00}{1}0{2}KK", Timeout = 1500, Retorno = "(UBB)" };

    public ComandoBase DefinirHora => new() { Cmd = "&H{0}{1}{2}", Timeout = 500, Retorno = "(&H)" };

    public ComandoBase DefinirModo => new() { Cmd = "&M{0}{1}KK", Timeout = 1000, Retorno = "(MBB)" };

    public ComandoBase DefinirPreset => new() { Cmd = "&P{0}{1}KK", Timeout = 500, Retorno = "(PBB)" };

    public ComandoBase IdentFidAdd => new() { Cmd = "?F27G{0}0000000000000000KK", Indice_Resposta = "NNNNNN", Timeout = 1000, Retorno = "(FGNNNNNNMMMMMMTTTTTTTTTTTTTTTTAAAAaaaaBBBBbbbbCCKK)" };

    public ComandoBase IdentFidCheck => new() { Cmd = "?LF{0}KK", Timeout = 1000, Retorno = string.Empty };

    public ComandoBase IdentFidClear => new() { Cmd = "?F00L0000000000000000000000010000000032", Timeout = 2000, Retorno = string.Empty };

    public ComandoBase IdentFidFindPosition => new() { Cmd = string.Empty, Timeout = 100, Retorno = string.Empty };

    /// <summary>
    /// Indice_IDIdentFID1 and Indice_Bico name letter runs of Retorno, here the 16 C characters and
    /// BB.
    /// </summary>
    public ComandoAbs IdentFidLer => new() { Cmd = "?A80", Timeout = 1000, Retorno = "(ACCCCCCCCCCCCCCCCBBDDHHMMNNRRRRSSKK)", Indice_IDIdentFID1 = "CCCCCCCCCCCCCCCC", Indice_Bico = "BB" };

    public ComandoBase IdentFidLerProximo => new() { Cmd = "?I88", Timeout = 500, Retorno = "()" };

    public ComandoBase IdentFidListaNegraAdd => new() { Cmd = "&M99{0}{1}KK", Timeout = 1000, Retorno = "(M99)" };

    public ComandoBase IdentFidListaNegraClear => new() { Cmd = "&M99C48", Timeout = 1000, Retorno = "(M99)" };

    public ComandoBase IdentFidRemove => new() { Cmd = "?FFFA{1}00{0}00000000KK", Timeout = 1000, Retorno = "(FAXXXXXXSSSSSSCCCCCCCCCCCCCCCCIIIIIIIIFFFFFFFFXXKK)" };

    public ComandoAbs LerAbastecimento
    {
        get
        {
            var _Comando = "&A";
            var _Retorno = "(TTTTTTLLLLLLPPPPVVCCCCBBDDHHMMNNRRRREEEEEEEEEESSKK)";
            var _RetornoIdentFid1 = "";
            var _RetornoIdentFid2 = "";
            if (_PossuiIdentFid)
            {
                _Comando = "&AKK";
                _Retorno = "(ATTTTTTLLLLLLPPPPVVCCCCBBDDHHMMNNRRRREEEEEEEEEESSIIIIIIIIIIIIIIIIMMMMPPKK)";
                _RetornoIdentFid1 = "IIIIIIIIIIIIIIII";
                _RetornoIdentFid2 = "iiiiiiiiiiiiiiii";
            }
            return new()
            {
                Cmd = _Comando,
                Timeout = 1000,
                Retorno = _Retorno,
                Indice_Ano = string.Empty,
                Indice_Bico = "BB",
                Indice_CodigoVirgulaPU = "VV",
                Indice_CodigoVirgulaTL = "VV",
                Indice_CodigoVirgulaVL = "VV",
                Indice_Dia = "DD",
                Indice_EncerranteFinal = "EEEEEEEEEE",
                Indice_EncerranteInicial = "",
                Indice_Hora = "HH",
                Indice_IDIdentFID1 = _RetornoIdentFid1,
                Indice_IDIdentFID2 = _RetornoIdentFid2,
                Indice_Mes = "NN",
                Indice_Minuto = "MM",
                Indice_PrecoUnitario = "PPPP",
                Indice_Registro = "RRRR",
                Indice_Tempo = "CCCC",
                Indice_TotalDinheiro = "TTTTTT",
                Indice_TotalLitros = "LLLLLL",
                IsLeituraEstendida = _LeituraEstendida
            };
        }
    }

    /// <summary>
    /// Builds the same command, templates and indices as LerAbastecimento, except that
    /// Indice_EncerranteInicial is left unset instead of being set to an empty string.
    /// </summary>
    public ComandoAbs LerAbastecimentoEstendido
    {
        get
        {
            var _Comando = "&A";
            var _Retorno = "(TTTTTTLLLLLLPPPPVVCCCCBBDDHHMMNNRRRREEEEEEEEEESSKK)";
            var _RetornoIdentFid1 = "";
            var _RetornoIdentFid2 = "";
            if (_PossuiIdentFid)
            {
                _Comando = "&AKK";
                _Retorno = "(ATTTTTTLLLLLLPPPPVVCCCCBBDDHHMMNNRRRREEEEEEEEEESSIIIIIIIIIIIIIIIIMMMMPPKK)";
                _RetornoIdentFid1 = "IIIIIIIIIIIIIIII";
                _RetornoIdentFid2 = "iiiiiiiiiiiiiiii";
            }
            return new()
            {
                Cmd = _Comando,
                Timeout = 1000,
                Retorno = _Retorno,
                Indice_Ano = string.Empty,
                Indice_Bico = "BB",
                Indice_CodigoVirgulaPU = "VV",
                Indice_CodigoVirgulaTL = "VV",
                Indice_CodigoVirgulaVL = "VV",
                Indice_Dia = "DD",
                Indice_EncerranteFinal = "EEEEEEEEEE",
                Indice_Hora = "HH",
                Indice_IDIdentFID1 = _RetornoIdentFid1,
                Indice_IDIdentFID2 = _RetornoIdentFid2,
                Indice_Mes = "NN",
                Indice_Minuto = "MM",
                Indice_PrecoUnitario = "PPPP",
                Indice_Registro = "RRRR",
                Indice_Tempo = "CCCC",
                Indice_TotalDinheiro = "TTTTTT",
                Indice_TotalLitros = "LLLLLL",
                IsLeituraEstendida = _LeituraEstendida
            };
        }
    }

    /// <summary>
    /// {0:00} is the two-digit value put into the command; the response is read through the M, BB
    /// and eight-e runs named by the indices.
    /// </summary>
    public ComandoLeituraTotais LerEncerrante => new() { Cmd = "&T{0:00}LKK", Timeout = 2000, Retorno = "(TMBBeeeeeeeeKK)", Indice_Bico = "BB", Indice_Modo = "M", Indice_Dados = "eeeeeeee" };

    public ComandoLeituraTotais LerPrecoPorLitro => new() { Cmd = "&T{0:00}UKK", Timeout = 2000, Retorno = "(TMBBAAAAVVVVKK)", Indice_Bico = "BB", Indice_Modo = "M", Indice_Dados = "VVVV" };

    public ComandoBase RemoveAbastecimento => new() { Cmd = "&I", Timeout = 500, Retorno = string.Empty };

    public ComandoBase StatusAutomacao => new() { Cmd = "&T99N3A", Timeout = 1000, Retorno = string.Empty };

    /// <summary>
    /// RetornaStatusBicos reads 32 characters starting at index 2, just after "(S" in a response of
    /// this shape.
    /// </summary>
    public ComandoBase StatusBicos => new() { Cmd = "&S", Timeout = 500, Retorno = "(SXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXFFDDCVVVVMMMMPTT)" };

    public ComandoBase StatusPista => new() { Cmd = "&V", Timeout = 500, Retorno = "(BBLLLLLL)" };

    /// <summary>
    /// Same command and template as StatusPista.
    /// </summary>
    public ComandoBase TestConnection => new() { Cmd = "&V", Timeout = 500, Retorno = "(BBLLLLLL)" };

    /// <summary>
    /// Only 4- or 5-character responses can carry an error code; longer and shorter ones return
    /// without any check.
    /// </summary>
    public void TrataRetorno(string resposta, string RxRetorno)
    {
        if (resposta.Length is 4 or 5)
        {
            // Takes the characters at index 2 and 3, e.g. "(x?t)" gives "?t".
            var _CodRetorno = resposta.Substring(2, 2);
            if (_CodRetorno.StartsWith("?"))
            {
                switch (_CodRetorno)
                {
                    case "?t":
                        throw new AutomationExceptions("Erro de timeout da bomba!");

                    case "?b":
                        throw new AutomationExceptions("Número de bico inexistente!");

                    case "?m":
                        throw new AutomationExceptions("Modo inválido!");

                    case "?r":
                        throw new AutomationExceptions("Erro de resposta da bomba!");

                    // Any other code starting with '?' still throws and quotes the whole response.
                    default:
                        throw new AutomationExceptions(string.Format("Erro desconhecido! ({0})", resposta));
                }
            }
        }
    }

    /// <summary>
    /// Expects CodigoVirgula to hold at least two characters, the first a digit; otherwise
    /// Substring or int.Parse throws. PU, TotalLitros, TotalDinheiro and Encerrante are replaced by
    /// copies with a comma inserted.
    /// </summary>
    public void TrataVirgulaAbs(ref AbastecimentoData valor)
    {
        var posicaoVirgulaLitros = 0;
        var posicaoVirgulaDinheiro = 0;

        // The first code character is the count of PU decimals, e.g. PU "4599" with code "2A"
        // gives "45,99".
        valor.PU = valor.PU.Insert(valor.PU.Length - int.Parse(valor.CodigoVirgula.Substring(0, 1)), ",");
        // The second code character picks the decimals for litres and money: A 2/2, E 3/2, F 3/3,
        // 5 1/1, B 2/3.
        switch (valor.CodigoVirgula.Substring(1, 1))
        {
            case "A":
                posicaoVirgulaLitros = valor.TotalLitros.Length - 2;
                posicaoVirgulaDinheiro = valor.TotalDinheiro.Length - 2;
                break;

            case "E":
                posicaoVirgulaLitros = valor.TotalLitros.Length - 3;
                posicaoVirgulaDinheiro = valor.TotalDinheiro.Length - 2;
                break;

            case "F":
                posicaoVirgulaLitros = valor.TotalLitros.Length - 3;
                posicaoVirgulaDinheiro = valor.TotalDinheiro.Length - 3;
                break;

            case "5":
                posicaoVirgulaLitros = valor.TotalLitros.Length - 1;
                posicaoVirgulaDinheiro = valor.TotalDinheiro.Length - 1;
                break;

            case "B":
                posicaoVirgulaLitros = valor.TotalLitros.Length - 2;
                posicaoVirgulaDinheiro = valor.TotalDinheiro.Length - 3;
                break;
        }
        // For an unlisted second character both positions stay 0, so the comma lands in front,
        // e.g. ",001234".
        valor.TotalLitros = valor.TotalLitros.Insert(posicaoVirgulaLitros, ",");
        valor.TotalDinheiro = valor.TotalDinheiro.Insert(posicaoVirgulaDinheiro, ",");
        // The Encerrante always gets two decimals, e.g. "0001234567" becomes "00012345,67".
        valor.Encerrante = valor.Encerrante.Insert(valor.Encerrante.Length - 2, ",");
    }

    /// <summary>
    /// Returns a new array of 32 strings, each four comma-separated two-digit hex values.
    /// </summary>
    public string[] GetCanais() => new[] { "04,44,84,C4", "05,45,85,C5", "06,46,86,C6", "07,47,87,C7", "08,48,88,C8", "09,49,89,C9", "0A,4A,8A,CA", "0B,4B,8B,CB", "0C,4C,8C,CC", "0D,4D,8D,CD", "0E,4E,8E,CE", "0F,4F,8F,CF", "10,50,90,D0", "11,51,91,D1", "12,52,92,D2", "13,53,93,D3", "14,54,94,D4", "15,55,95,D5", "16,56,96,D6", "17,57,97,D7", "18,58,98,D8", "19,59,99,D9", "1A,5A,9A,DA", "1B,5B,9B,DB", "1C,5C,9C,DC", "1D,5D,9D,DD", "1E,5E,9E,DE", "1F,5F,9F,DF", "20,60,A0,E0", "21,61,A1,E1", "22,62,A2,E2", "23,63,A3,E3" };

    /// <summary>
    /// Modes without a mapping give an empty string; GetModeCard below does the same.
    /// </summary>
    public string GetModo(ModoOperacaoEnum mode) => mode switch
    {
        ModoOperacaoEnum.AutorizaBomba => "A",
        ModoOperacaoEnum.BloquearBomba => "B",
        ModoOperacaoEnum.LiberarBomba => "L",
        ModoOperacaoEnum.PararAbastecimento => "S",
        _ => string.Empty,
    };

    public string GetModeCard(ModoBlackListEnum mode) => mode switch
    {
        ModoBlackListEnum.ApagaTudo => "C",
        ModoBlackListEnum.PoeCartao => "B",
        ModoBlackListEnum.RemoveCartao => "L",
        _ => string.Empty,
    };

    /// <summary>
    /// Builds a list like "'01','02'," from the first two characters of each 8-character record,
    /// with a trailing comma. Null throws on the first IndexOf; an empty string throws
    /// InvalidOperationException; "(0)" and "()" give an empty result.
    /// </summary>
    public string BicosEmAbastecimento(string resposta, bool IsBicosEmEspera = false)
    {
        var _Retorno = new System.Text.StringBuilder();

        // Two '(' mean concatenated responses, so only the first one up to its ')' is kept. With
        // one '(' but several ')', the text is cut just after the '(', which leaves too little to
        // parse and gives an empty result.
        if (resposta.IndexOf("(") != resposta.LastIndexOf("("))
            resposta = resposta.Substring(0, resposta.IndexOf(")") + 1);
        else
            if (resposta.IndexOf(")") != resposta.LastIndexOf(")"))
            resposta = resposta.Substring(0, resposta.IndexOf("(") + 1);
        if (resposta.IndexOf("(0)") >= 0)
            return string.Empty;
        else
            if (string.IsNullOrEmpty(resposta))
            throw new System.InvalidOperationException("Retorno vazio!!!");
        else
            if (!resposta.Equals("()") && resposta.Length > 1)
        {
            var _BicosEmAbastecimento = resposta.Replace("(", string.Empty).Replace(")", string.Empty);
            // Remove(0, 8) throws ArgumentOutOfRangeException when the remaining text is not a
            // whole number of 8-character records, e.g. a 10-character body fails on its second
            // pass.
            while (!string.IsNullOrEmpty(_BicosEmAbastecimento))
            {
                _Retorno.Append(string.Format("'{0}',", _BicosEmAbastecimento.Substring(0, 2)));
                _BicosEmAbastecimento = _BicosEmAbastecimento.Remove(0, 8);
            }
        }
        return _Retorno.ToString();
    }

    /// <summary>
    /// Returns the response unchanged.
    /// </summary>
    public string RetornaBicosSensor(string resposta) => resposta;

    /// <summary>
    /// Maps each status character to CaracterErro or "D", e.g. "0F12" becomes "DFDD". A response
    /// shorter than 34 characters makes the Substring in RetornaStatusBicos throw.
    /// </summary>
    public string RetornaStringStatus(string resposta)
    {
        var _Retorno = new System.Text.StringBuilder();
        var _StrBicos = RetornaStatusBicos(resposta);
        if (!string.IsNullOrEmpty(_StrBicos))
            for (var i = 0; i < _StrBicos.Length; i++)
                _Retorno.Append(_StrBicos.Substring(i, 1).Contains(CaracterErro) ? CaracterErro : "D");

        return _Retorno.ToString();
    }

    /// <summary>
    /// Returns false for "(0)" or for more than one '(' or ')', since those are empty or
    /// concatenated answers. It throws when the length differs from the template or when the
    /// checksum fails. The checksum covers everything between the opening '(' and the last three
    /// characters and is compared with the two characters at the template's KK index. For example,
    /// with "(TMBBeeeeeeeeKK)", indexes 1 to 12 are checked against indexes 13 and 14. A template
    /// without KK gives index -1, and that Substring throws.
    /// </summary>
    public bool ValidaRetorno(string resposta, string retornoCmd)
    {
        resposta = resposta.Trim();
        if (resposta.IndexOf("(0)") >= 0)
            return false;
        else
            if (resposta.IndexOf("(") != resposta.LastIndexOf("("))
            return false;
        else
            if (resposta.IndexOf(")") != resposta.LastIndexOf(")"))
            return false;
        else
                if (!resposta.Length.Equals(retornoCmd.Length))
            throw new AutomationExceptions(string.Format("Resposta da automação com tamanho inválido:\n{0}", resposta));
        else
        if (!resposta.Substring(1, resposta.Length - 4).GetCheckSum().Equals(resposta.Substring(retornoCmd.IndexOf("KK"), 2)))
            throw new AutomationExceptions(string.Format("Resposta da automação com checksum inválido:\n{0}", resposta));

        return true;
    }

    /// <summary>
    /// Null, "()" and "(0)" give an empty string, so RetornaStringStatus then returns empty.
    /// </summary>
    private string RetornaStatusBicos(string resposta)
    {
        if (!string.IsNullOrEmpty(resposta) && !resposta.Equals("()") && !resposta.Equals("(0)"))
            return resposta.Substring(2, 32);
        return string.Empty;
    }
}
