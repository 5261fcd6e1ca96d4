/*
 * Stand-in for the Fiserv SiTef client library (CliSiTef, loaded by FenteDex.Helpers.TEF's Tef_StdCall as TEF_DLL.dll),
 * not the real thing: no pinpad, no SiTef server. It answers the exports FenteDex.Helpers.TEF binds and plays a short
 * interactive dialog: activation (function 111) asks one confirmation; every other function shows
 * one operator message and then returns NSU (134), AUT (135), brand (132), date/time (105) and the
 * receipt (121) before finishing with 0. An interrupted step (Continua = -1) ends with -2.
 * Build: gcc -shared -fPIC -o TEF_DLL.dll clisitef.c   (copy it beside the program)
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define CONTINUA 10000

static int funcao, passo;
static char valor[64];
static unsigned nsu;

static int responde(int *comando, long long *tipoCampo, short *tamMin, short *tamMax, char *buffer, int tamBuffer,
                    int cmd, long long tipo, const char *texto)
{
    *comando = cmd;
    *tipoCampo = tipo;
    *tamMin = 0;
    *tamMax = 0;
    memset(buffer, 0, tamBuffer);
    strncpy(buffer, texto, tamBuffer - 1);
    return CONTINUA;
}

int ConfiguraIntSiTefInterativo(const char *ip, const char *loja, const char *terminal, const char *reservado) { return 0; }
int ConfiguraIntSiTefInterativoEx(const char *ip, const char *loja, const char *terminal, short reservado, const char *parametros) { return 0; }
int VerificaPresencaPinPad(void) { return 1; }
int EscreveMensagemPermanentePinPad(const char *mensagem) { return 0; }
int KeepAlivePinPad(void) { return 0; }
int DescarregaMensagens(void) { return 0; }
int LeCartaoSeguro(const char *mensagem) { return 0; }
int LeSenhaDireto(const char *chave, const char *senha) { return 0; }
int LeSenhaInterativo(const char *mensagem) { return 0; }
int LeSimNaoPinPad(const char *mensagem) { return 0; }
int LeTrilha3(const char *mensagem) { return 0; }
int ObtemInformacoesPinPad(char *info) { memcpy(info, "STAND-IN PINPAD", 15); return 0; }
int ObtemDadoPinPadDiretoEx(const char *chave, const char *id, const char *entrada, char *saida) { return 0; }
int ObtemDadoPinPadDiretoExA(const char *resultado, const char *chave, const char *id, const char *entrada, char *saida) { return 0; }
int ObtemQuantidadeTransacoesPendentes(const char *data, const char *cupom) { return 0; }
int CorrespondenteBancarioSiTefInterativo(const char *cupom, const char *data, const char *hora, const char *operador, const char *params) { return CONTINUA; }
int FinalizaFuncaoSiTefInterativo(short confirma, const char *cupom, const char *data, const char *hora, const char *params) { return 0; }

/* The caller frees both strings, so they are allocated here. */
int ObtemVersao(char **versao, char **versaoI)
{
    *versao = strdup("STAND-IN");
    *versaoI = strdup("STAND-IN");
    return 0;
}

int ValidaCampoCodigoEmBarras(const char *dados, short *tipo)
{
    *tipo = 0;
    return 0;
}

int IniciaFuncaoSiTefInterativo(int func, const char *val, const char *cupom, const char *data, const char *hora,
                                const char *operador, const char *params)
{
    funcao = func;
    passo = 0;
    snprintf(valor, sizeof valor, "%s", val ? val : "");
    if (!nsu)
        nsu = (unsigned)time(NULL) % 1000000;
    return CONTINUA;
}

int ContinuaFuncaoSiTefInterativo(int *comando, long long *tipoCampo, short *tamMin, short *tamMax, char *buffer,
                                  int tamBuffer, int continua)
{
    char texto[256];
    time_t agora = time(NULL);

    if (continua == -1)
        return -2;
    if (funcao == 111)
        return passo++ == 0 ? responde(comando, tipoCampo, tamMin, tamMax, buffer, tamBuffer, 20, -1, "Confirma ativacao?") : 0;

    switch (passo++)
    {
    case 0:
        return responde(comando, tipoCampo, tamMin, tamMax, buffer, tamBuffer, 3, -1, "Processando (stand-in)");
    case 1:
        snprintf(texto, sizeof texto, "%06u", ++nsu);
        return responde(comando, tipoCampo, tamMin, tamMax, buffer, tamBuffer, 0, 134, texto);
    case 2:
        snprintf(texto, sizeof texto, "%06u", nsu * 7 % 1000000);
        return responde(comando, tipoCampo, tamMin, tamMax, buffer, tamBuffer, 0, 135, texto);
    case 3:
        return responde(comando, tipoCampo, tamMin, tamMax, buffer, tamBuffer, 0, 132, "00001");
    case 4:
        strftime(texto, sizeof texto, "%Y%m%d%H%M%S", localtime(&agora));
        return responde(comando, tipoCampo, tamMin, tamMax, buffer, tamBuffer, 0, 105, texto);
    case 5:
        snprintf(texto, sizeof texto, "SITEF (STAND-IN)\nFUNCAO %d\nVALOR: R$ %s\nNSU: %06u", funcao, valor, nsu);
        return responde(comando, tipoCampo, tamMin, tamMax, buffer, tamBuffer, 0, 121, texto);
    default:
        return 0;
    }
}
