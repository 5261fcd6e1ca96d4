using System;
using System.Text.RegularExpressions;
using System.Threading;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.EvolutionAPI;
using FenteDex.Library.EvolutionAPI.POCO;
using FenteDex.Repository.Entidades;
using FenteDex.Repository.Sistema;
using FenteDex.Repository.CentralMensagens;
using FenteDex.Library.Extensions;
using FenteDex.Helpers.EvolutionHelper.Send;

namespace FenteDex.Helpers.EvolutionHelper
{
    /// <summary>
    /// Owns an EmpresaRepository that is released in Dispose, so instances should be disposed after
    /// use, for example in a using block.
    /// </summary>
    public class EvolutionBaseHelper : IDisposable
    {
        private bool _disposed = false;
        private readonly EmpresaRepository _empresaRepository;
        private readonly InformacoesDoSistema _sistemaInfo;
        private readonly EvolutionAPI _evolutionApi;

        /// <summary>
        /// Construtor que inicializa o repositório de empresas e o serviço da API Evolution.
        /// </summary>
        public EvolutionBaseHelper()
        {
            this._empresaRepository = new EmpresaRepository();
            this._evolutionApi = new EvolutionAPI();
        }

        /// <summary>
        /// Constrói o nome da instância com base no ID da holding.
        /// </summary>
        /// <param name="holdingId">ID da holding.</param>
        /// <param name="modoTeste">Indica se é o modo de teste.</param>
        /// <returns>Nome da instância construída.</returns>
        /// <exception cref="InvalidOperationException">Lançada se a empresa não for encontrada.</exception>
        private string BuildInstanceName(Guid holdingId, bool modoTeste = false)
        {
            var empresa = _empresaRepository.GetInfo(holdingId);
            if (empresa == null)
            {
                throw new InvalidOperationException($"Empresa com ID '{holdingId}' não encontrada.");
            }

            // The instance name is the company name in upper case with spaces removed, then "_"
            // and the company Id. For example, "Acme Ltda" gives "ACMELTDA_<Id>", and a null Nome
            // gives "_<Id>". Create, status and send all derive the name here, so they address the
            // same gateway instance.
            var instanceName = $"{empresa.Nome?.ToUpper().Replace(" ", string.Empty)}_{empresa.Id}";

            if (modoTeste)
            {
                // The prefix keeps test and production instances of the same holding under
                // different names.
                instanceName = $"TESTEATIVADO_{instanceName}";
            }

            return instanceName;
        }

        /// <summary>
        /// Deleta a instância se ela já existir.
        /// </summary>
        /// <param name="instanceName">Nome da instância.</param>
        private bool DeleteInstanceIfExistsAsync(string apiKey, string apiUrl, string instanceName)
        {
            try
            {
                var instance = _evolutionApi.GetInstanceStatus(apiUrl, apiKey, instanceName, true);
                if (instance != null)
                {
                    // Logout is attempted only when the status string is exactly "open"; other
                    // states go straight to deletion.
                    if (instance.ConnectionStatus == "open")
                    {
                        _evolutionApi.LogoutInstance(apiUrl, apiKey, instanceName, true);
                    }

                    _evolutionApi.DeleteInstance(apiUrl, apiKey, instanceName, true);
                    // Blocks the calling thread for 2 s after a deletion, so the create that
                    // follows in CreateInstance is sent at least that long after the delete.
                    Thread.Sleep(2000);
                    return true;
                }
                return false;
            }
            catch (InvalidOperationException ex)
            {
                // Only InvalidOperationException is wrapped with the instance name; other
                // exceptions propagate unchanged.
                throw new InvalidOperationException($"Erro ao deletar instância '{instanceName}': {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Valida se a configuração da API está presente.
        /// </summary>
        /// <exception cref="InvalidOperationException">Lançada se a API Key ou URL não estiverem configuradas.</exception>
        private void ValidateApiConfiguration(string apiKey, string apiUrl)
        {
            if (string.IsNullOrEmpty(apiKey))
                throw new InvalidOperationException("API Key não configurada.");
            if (string.IsNullOrEmpty(apiUrl))
                throw new InvalidOperationException("API URL não configurada.");
        }

        /// <summary>
        /// Read from the singleton on every access, so a change to EvolutionApiConfigurada applies
        /// without creating a new helper.
        /// </summary>
        private InformacoesDoSistema SystemInfo => SistemaRepository.Instance.SystemInfo;

        /* METODOS DE SERVIÇO API COMUNITARIOS */

        /// <summary>
        /// Cria uma nova instância, garantindo que não exista uma com o mesmo nome.
        /// </summary>
        /// <param name="createInstance">Dados da instância a ser criada.</param>
        public CreateResponse CreateInstance(CreateInstanceRequest createInstance, string apiKey, string apiUrl, bool modoTeste = false)
        {
            #region [Validação do Telefone]

            // Se for informado, verifica se é um numero valido.
            if (!string.IsNullOrEmpty(createInstance.Telefone))
            {
                // The number may come with or without the country code; "55" is prepended only when
                // it is missing. The normalized value is written back into the request. For example,
                // "(11) 98765-4321" should become "5511987654321".
                var telefone = createInstance.Telefone.RemoveSpecialChars().Replace(" ", string.Empty);
                createInstance.Telefone = Regex.IsMatch(telefone, @"^55\d{2}9\d{8}$") ? telefone : EvolutionSendConstants.DDI_BRASIL + telefone;

                // Verificando se o number está de acordo com o formato xxxxxxxxxx
                if (!Regex.IsMatch(createInstance.Telefone, @"^55\d{2}9\d{8}$"))
                {
                    throw new Exception("O parâmetro 'telefone' deve ser um número de celular válido com o código do país (+55) no formato: +55 (XX) 9XXXX-XXXX.");
                }
            }

            #endregion

            ValidateApiConfiguration(apiKey, apiUrl);

            // Guid.Parse throws FormatException for a malformed HoldingId. BuildInstanceName
            // throws if the company is not found.
            var instanceName = BuildInstanceName(Guid.Parse(createInstance.HoldingId), modoTeste);

            // Deleta a instância existente antes de criar uma nova
            _ = DeleteInstanceIfExistsAsync(apiKey, apiUrl, instanceName);

            // Runs after the delete-if-exists step, so an existing instance with the same name is
            // replaced. The phone may be null or empty here when none was given.
            return _evolutionApi.CreateInstance(apiUrl, apiKey, instanceName, createInstance.Telefone, true);
        }

        /// <summary>
        /// Obtém o status da conexão de uma instância.
        /// </summary>
        /// <param name="holdingId">ID da holding.</param>
        /// <returns>Resposta da API com o status da conexão.</returns>
        public Instance ConnectionStatus(string apiKey, string apiUrl, string holdingId, bool modoTeste = false)
        {
            ValidateApiConfiguration(apiKey, apiUrl);

            var instanceName = BuildInstanceName(Guid.Parse(holdingId), modoTeste);

            return _evolutionApi.GetConnectionStatus(apiUrl, apiKey, instanceName, true);
        }

        /// <summary>
        /// Realiza o logout e deleta uma instância.
        /// </summary>
        /// <param name="instanceName">Nome da instância.</param>
        /// <returns>Resposta da API ao deletar a instância.</returns>
        public DeleteResponse DeleteInstance(string instanceName, string apiKey, string apiUrl)
        {
            ValidateApiConfiguration(apiKey, apiUrl);

            // Unlike the replace path, logout is always called here, whatever the connection
            // state.
            _evolutionApi.LogoutInstance(apiUrl, apiKey, instanceName, true);

            return _evolutionApi.DeleteInstance(apiUrl, apiKey, instanceName, true);
        }

        /// <summary>
        /// Obtém o status geral de uma instância.
        /// </summary>
        /// <param name="instanceName">Nome da instância.</param>
        /// <returns>Resposta da API com o status da instância.</returns>
        public InstanceResponse InstanceStatus(string apiKey, string apiUrl, string instanceName)
        {
            ValidateApiConfiguration(apiKey, apiUrl);

            return _evolutionApi.GetInstanceStatus(apiUrl, apiKey, instanceName, true);
        }

        /// <summary>
        /// Reinicia uma instância específica.
        /// </summary>
        /// <param name="instanceName">Nome da instância.</param>
        /// <returns>Resposta da API ao reiniciar a instância.</returns>
        public ConnectionStateResponse RestartInstance(string apiKey, string apiUrl, string instanceName)
        {
            ValidateApiConfiguration(apiKey, apiUrl);

            return _evolutionApi.RestartInstance(apiUrl, apiKey, instanceName, true);
        }

        /// <summary>
        /// Envia uma mensagem através do serviço da API.
        /// </summary>
        /// <param name="message">Objeto contendo os detalhes da mensagem.</param>
        /// <returns>Resposta do envio da mensagem.</returns>
        public SendMediaResponse SendMedia(SendRequest message, string apiKey, string apiUrl, bool modoTeste = false)
        {
            // When the gateway is not configured system-wide, nothing is sent or recorded and null
            // is returned. Callers also get null when the gateway returns no result.
            if (!SystemInfo.EvolutionApiConfigurada)
            {
                return null;
            }
            
            ValidateApiConfiguration(apiKey, apiUrl);

            var instanceName = BuildInstanceName(Guid.Parse(message.HoldingId), modoTeste);

            string _info = message.Message;

            // Only the text before the first "|" is sent, while _info keeps the full original for
            // the message center. For example, "Olá|abc" sends "Olá" and records "Olá|abc". A null
            // Message throws here.
            if (message.Message.Contains("|"))
            {
                message.Message = message.Message.Split("|")[0];
            }

            var result = _evolutionApi.SendMedia(apiUrl, apiKey, instanceName, message, true);

            // Salva a mensagem na tabela
            if (result != null)
            {
                // A record is written only when the gateway returned a result. EmpresaId and
                // UsuarioId are parsed here, after sending, so a malformed id throws once the
                // message has already gone out.
                using (var _repCentralMsg = new CentralMensagemRepository())
                {
                    _repCentralMsg.AddOrUpdate(new FenteDex.BaseModels.Sistema.CentralMensagem()
                    {
                        DataHoraCriacao = DateTime.Now,
                        Descricao = "MENSAGEM POR WHATSAPP - ANEXO",
                        EmpresaOrigemId = Guid.Parse(message.EmpresaId),
                        Numero = message.Number,
                        Mensagem = _info,
                        Sistema = "TPPLUS",
                        TipoMensagemId = "WZP",
                        UsuarioOrigemId = Guid.Parse(message.UsuarioId)
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// Envia uma mensagem através do serviço da API.
        /// </summary>
        /// <param name="message">Objeto contendo os detalhes da mensagem.</param>
        /// <returns>Resposta do envio da mensagem.</returns>
        public SendTextResponse SendPlainText(SendRequest message, string apiKey, string apiUrl, bool modoTeste = false)
        {
            // Same null return as SendMedia when the gateway is not configured.
            if (!SystemInfo.EvolutionApiConfigurada)
            {
                return null;
            }

            ValidateApiConfiguration(apiKey, apiUrl);

            var instanceName = BuildInstanceName(Guid.Parse(message.HoldingId), modoTeste);

            string _info = message.Message;

            // Same split as in SendMedia: the gateway receives the part before the first "|", and
            // the record keeps the whole text.
            if (message.Message.Contains("|"))
            {
                message.Message = message.Message.Split("|")[0];
            }

            var result = _evolutionApi.SendPlainText(apiUrl, apiKey, instanceName, message, true);

            // Salva a mensagem na tabela
            if (result != null)
            {
                using (var _repCentralMsg = new CentralMensagemRepository())
                {
                    _repCentralMsg.AddOrUpdate(new FenteDex.BaseModels.Sistema.CentralMensagem()
                    {
                        DataHoraCriacao = DateTime.Now,
                        Descricao = "MENSAGEM POR WHATSAPP",
                        EmpresaOrigemId = Guid.Parse(message.EmpresaId),
                        Numero = message.Number,
                        Mensagem = _info,
                        Sistema = "TPPLUS",
                        TipoMensagemId = "WZP",
                        UsuarioOrigemId = Guid.Parse(message.UsuarioId)
                    });
                }
            }

            return result;
        }

        // IDisposable
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Descarta todos os recursos gerenciados, como repositórios ou conexões
                    _empresaRepository?.Dispose();
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            // Não altere este código. Coloque o código de limpeza no método Dispose() acima.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
