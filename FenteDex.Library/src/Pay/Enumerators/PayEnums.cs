using System.ComponentModel;
using FenteDex.Library.Pay.Attributes;

namespace FenteDex.Library.Pay.Enumerators
{
    public enum StatusEnum
    {
        [Enums(display = "Não Informado")] NaoInformado = 0,
        [Enums(display = "Pendente")] Pendente,
        [Enums(display = "Aguardando")] Aguardando,
        [Enums(display = "Confirmado")] Confirmado,
        [Enums(display = "Cancelado")] Cancelado,
        [Enums(display = "Cancelada")] Cancelada,
        [Enums(display = "Estornado")] Estornado,
        [Enums(display = "Falha")] Falha,
        [Enums(display = "Finalizado")] Finalizado,
        [Enums(display = "Ativo")] Ativo,
        [Enums(display = "Inativo")] Inativo
    }

    /// <summary>
    /// Pix e Pagamento Instantâneo são a mesma operadora (os nomes repetidos levam a mesma descrição).
    /// </summary>
    public enum OperadorasEnum
    {
        [Enums(display = "Nenhuma")] None = 0,
        [Enums(display = "PIX")] Pix = 1,
        [Enums(display = "PIX")] pix = Pix,
        [Enums(display = "PIX")] Pagamento_Instant = Pix
    }

    public enum IntegradoraEnum
    {
        [Enums(display = "Manual")] Manual = 0,
        [Enums(display = "ProPague")] ProPague = 1
    }

    /// <summary>
    /// Tipo da chave Pix (aleatória, CPF, CNPJ, Email, Celular).
    /// </summary>
    public enum ChaveEnum
    {
        [Enums(display = "Aleatória")] Aleatoria = 0,
        [Enums(display = "CPF")] CPF = 1,
        [Enums(display = "CNPJ")] CNPJ = 2,
        [Enums(display = "E-mail")] Email = 3,
        [Enums(display = "Celular")] Celular = 4
    }

    public enum ServicesEnum
    {
        None = 0,
        Default,
        PIXBankWrap,
        TecbanConsultarCobranca,
        TecbanCriaCobranca,
        TecbanCancelarWebhook,
        TecbanConfigurarWebhook,
        TecbanConfigurarWebhookCallBack,
        TecbanExibirWebhookReq,
        CONSULTAR_PIX_REQ,
        DEVOLUCAO_REQ,
        SOLICITARDEVOLUCAO_REQ,
        LISTA_COBRANCA_REQ
    }

    /// <summary>
    /// Onde a propriedade vai na requisição: cabeçalho, corpo, rota ou query.
    /// </summary>
    public enum ParametersEnum
    {
        body = 0,
        header,
        route,
        query,
        query_join,

        Alone = body,
        BODY = body,
        Body = body,
        Header = header,
        InHeader = header,
        CLIENTID = header,
        Url = route,
        InUrl = route,
        PATH = route,
        Query = query,
        QUERYPARAMETERS = query
    }

    public enum CertificateEnum
    {
        cer,
        crt,
        csr,
        key,
        p12,
        pem,
        pfx
    }

    /// <summary>
    /// Status da cobrança Pix; o nome é o texto da API Pix.
    /// </summary>
    public enum StatusPixEnum
    {
        ATIVA,
        CONCLUIDA,
        REMOVIDA_PELO_USUARIO_RECEBEDOR,
        REMOVIDA_PELO_PSP,
        Concluido,
        REMOVIDA,
        REMOVIDO_USUARIO_RECEBEDOR
    }

    /// <summary>
    /// Status da devolução Pix (EM_PROCESSAMENTO, DEVOLVIDO, NAO_REALIZADO).
    /// </summary>
    public enum StatusDevolucaoEnum
    {
        Em_Processamento,
        Devolvido,
        Nao_Realizado
    }

    /// <summary>
    /// Tipos de forma de pagamento.
    /// </summary>
    public enum TPFormasPgtoEnum
    {
    }
}
