using System.Net;
using FenteDex.Library.Pay.Enumerators;

namespace FenteDex.Library.Pay.Interfaces.Bancos
{
    /// <summary>
    /// Banco com API Pix.
    /// </summary>
    public interface IBanco
    {
        BancosEnum id { get; }

        /// <summary>Status que o banco usa para a cobrança removida.</summary>
        StatusPixEnum statusRemocao { get; }

        /// <summary>Chave Pix da recebedora.</summary>
        string chaveDict { get; }

        /// <summary>True quando há carteira configurada para o banco.</summary>
        bool IsLiberado();

        void GenerateCertificate();

        /// <summary>Requisição autenticada no banco para o serviço de TReq.</summary>
        HttpWebRequest WsRequest<TResp, TReq>(object value);
    }
}
