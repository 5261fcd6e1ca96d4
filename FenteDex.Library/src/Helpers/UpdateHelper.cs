namespace FenteDex.Library.Helpers
{
    using FenteDex.BaseModels.MessageQueue.Proxys;
    using Microsoft.AspNetCore.SignalR.Client;
    using Newtonsoft.Json;
    using NLog;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using FenteDex.Library.DataObjects.MQProxys;
    using FenteDex.Library.Enumerations;
    using FenteDex.Library.Extensions;
    public class UpdateHelper
    {
        private const int CONST_BufferSize = 65536;
        private const int CONST_BytesToMegaBytes = 1048576;
        private const int CONST_ERROR_SHARING_VIOLATION = 32;
        private const int CONST_ERROR_LOCK_VIOLATION = 33;
        private const string CONST_ExtensionJson = ".json";
        private const string CONST_ExtensionChunck = ".chunck";

        private enum_LocalFile _eLocal;
        private eUpdateInfo _eInitialize;
        private HubConnection _hubUpdate;
        private Logger _logger;
        private Timer _threadingTimer;

        private Guid? IdHolding { get; set; }
        private string IdSession { get; set; }
        private string Name_Module => Module?.Name ?? string.Empty;
        private AssemblyName Module { get; set; }
        private string Path_RootApp
        {
            get
            {
                string[] parts = AppDomain.CurrentDomain.BaseDirectory.Split('\\');
                StringBuilder path = new StringBuilder();
                foreach (string part in parts)
                {
                    path.Append(part + "\\");
                    if (part.ToLower().Equals(""))
                        break;
                }
                return path.ToString();
            }
        }
        private string CONST_NomeArquivoJsonChuncks = "Info_Chuncks.json";
        private readonly object _locker = new object();

        public UpdateHelper(HubConnection hubUpdate, Guid idHolding, AssemblyName modulo,
            enum_LocalFile eLocal = enum_LocalFile.Exe, eUpdateInfo eInitialize = eUpdateInfo.Server)
        {
            _hubUpdate = hubUpdate;
            _eLocal = eLocal;
            _eInitialize = eInitialize;
            IdHolding = idHolding;
            Module = modulo;
            _logger = LogManager.GetLogger(GetType().FullName);
        }

        #region File_Methods

        private bool File_Check(UpdateData data)
        {
            if (!File_IsModuloPermission(UpdateCommonsHelper.Get_UpdateInfo(data.ProdutoId)))
            {
                Console.Write("Modulo não permitido!");
            }
            else if (data.eUpdateInfo != _eInitialize)
            {
                Console.Write("Inicializador diferente do executavel de update!");
            }
            else if (!File_IsVersionApplicable(Module.Version.ToString(), data.Version))
            {
                Console.Write("Versão não aplicavel!");
            }
            else if (UpdateCommonsHelper.File_Exist(Path_CombineInside(Get_Path_Update_ProductId_Version
            (data.ProdutoId, data.Version), data.NameFile)) != null)
            {
                File_Execute(data);
            }
            else return false;
            return true;
        }

        /// <summary>
        /// Exclui todos os arquivos se baseando na extensão informada.
        /// </summary>
        /// <param name="path">String de caminho relativo.</param>
        /// <param name="extension">String de extensão referente ao arquivo a ser excluído.</param>
        /// <param name="fileNameFilterNotDel">String de caminho filtrando caminhos que não serão excluídos.</param>
        /// <returns>Indica se a operação teve sucesso ou fracasso.</returns>
        private bool File_ClearAll(string path, string extension = ".exe", string fileNameFilterNotDel = "")
        {
            try
            {
                Directory.GetFiles(path, $"*{extension}").ToList().ForEach(file => 
                {
                    if (!file.Equals(fileNameFilterNotDel))
                        File.Delete(file);
                });
                return true;
            }
            catch (Exception ex)
            {
                Console.Write(ex);
                return false;
            }
        }

        /// <summary>
        /// Escreve no diretório de temporários chunck.
        /// </summary>
        /// <param name="data">Dados do Update recebidos pelo client/server.</param>
        /// <returns>Indica se a operação teve sucesso ou fracasso.</returns>
        private bool File_CreateChunck(UpdateData data)
        {
            try
            {
                File.WriteAllText(Path.Combine(Get_Path_Update_ProductId_Version_Chunck(data.ProdutoId, data.Version),
                    $"{data.ChunkPosition:000000000}{CONST_ExtensionChunck}"), data.ChunkData);
                return true;
            }
            catch (Exception ex)
            {
                Console.Write(ex);
                return false;
            }
        }

        /// <summary>
        /// Escreve chuncks a partir de um path de um arquivo.
        /// </summary>
        /// <param name="fileName">Nome do arquivo a ser realizada operação.</param>
        /// <param name="SoftwareId">Id do module referente ao arquivo.</param>
        /// <returns>Indica se a operação teve sucesso ou fracasso.</returns>
        private bool File_CreateChuncksFromFile(string fileName, Guid SoftwareId)
        {
            try
            {
                int bytesLidos;
                const int tamanhoMaximo = 5 * CONST_BytesToMegaBytes;
                byte[] chunk = new byte[tamanhoMaximo];
                long posicao = 0;
                using (FileStream arquivo = new FileStream(fileName, FileMode.Open))
                {
                    FileVersionInfo Info = UpdateCommonsHelper.File_Exist(fileName);
                    if (Info != null)
                        while ((bytesLidos = arquivo.Read(chunk, 0, chunk.Length)) != 0)
                        {
                            byte[] newChunk = new byte[bytesLidos];
                            Array.Copy(chunk, 0, newChunk, 0, bytesLidos);
                            File.WriteAllBytes(Path.Combine(Get_Path_Update_ProductId_Version_Chunck(SoftwareId,
                                Info.FileVersion), $"{posicao:000000000}{CONST_ExtensionChunck}"), newChunk);
                            posicao++;
                        }
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.Write(ex);
                return false;
            }
        }

        /// <summary>
        /// Escreve/atualiza os dados instaladores de atualização.
        /// </summary>
        /// <param name="eUpdtInfo">Tipo de instalação/atualização.</param>
        /// <param name="data">Dados de atualização referente ao instalador.</param>
        /// <param name="sVersaoDownload">Versão de download.</param>
        /// <returns>Dados de atualização instalador.</returns>
        private UpdateInfoVersion File_DataInfoJson_Instalador
        (eUpdateInfo eUpdtInfo, UpdateInfoVersion data = null, string sVersaoDownload = "")
        {
            const string CONST_NomeArquivoJsonInstalador = "Info_Instalador.json";
            string FileName = Path.Combine(Get_Path_Update_Product(eUpdtInfo), CONST_NomeArquivoJsonInstalador);
            if (data != null)
            {
                File_WriteContent(FileName, data);
            }
            else
            {
                if (!File.Exists(FileName))
                    File_WriteContent(FileName, new UpdateInfoVersion
                    {
                        ModuloPermission = Name_Module,
                        VersaoExe = string.Empty,
                        VersaoDownload = sVersaoDownload
                    });
            }
            return JsonConvert.DeserializeObject<UpdateInfoVersion>
            (File.ReadAllText(FileName));
        }
        /// <summary>
        /// Escreve/atualiza os dados de instalação referente aos chuncks.
        /// </summary>
        /// <param name="eUpdtInfo">Tipo de instalação/atualização.</param>
        /// <param name="version">Versão relacionada ao arquivo.</param>
        /// <param name="data">Dados referente aos chuncks.</param>
        /// <param name="sPathMove">Path de destino de movimentação do arquivo.</param>
        /// <returns>Dados de atualização referente ao chunck baixado.</returns>
        private UpdateData File_DataInfoJson_Chunks
        (eUpdateInfo eUpdtInfo, string version, UpdateData data = null, string sPathMove = "")
        {
            string FileName = Path.Combine(Get_Path_Update_Product_Version(eUpdtInfo, version), CONST_NomeArquivoJsonChuncks);
            if (data != null)
            {
                File_WriteContent(FileName, data);
            }
            if (!File.Exists(FileName) && string.IsNullOrEmpty(sPathMove))
            {
                File_WriteContent(FileName, new UpdateData());
            }
            if (!string.IsNullOrEmpty(sPathMove))
            {
                if (File.Exists(FileName))
                    File.Move(FileName, sPathMove);
                FileName = sPathMove;
            }
            return JsonConvert.DeserializeObject<UpdateData>
                (File.ReadAllText(FileName));
        }

        /// <summary>
        /// Executa o arquivo referente ao chunck de atualização.
        /// </summary>
        /// <param name="data">Dados do Update recebidos pelo client/server.</param>
        private void File_Execute(UpdateData data)
        {
            try
            {
                if (File_IsVersionApplicable(Module.Version.ToString(), data.Version))
                {
                    string path = File_Temp(data);
                    Process p = new Process()
                    {
                        StartInfo = new ProcessStartInfo
                        {
                            // Apontando para o caminho da aplicação
                            FileName = path,

                            // Comandos a serem adicionados ao executar a 
                            // aplicação
                            Arguments = data.CommandLine,

                            // Redirecionar a saída padrão / erro
                            RedirectStandardError = true,
                            RedirectStandardOutput = true,

                            // Desligar o prompt de comando
                            UseShellExecute = false
                        }
                    };

                    p.Start();
                    p.BeginOutputReadLine();
                    p.BeginErrorReadLine();
                    p.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex);
            }
        }

        /// <summary>
        /// Verifica se o módulo/sistema está de acordo com o informado no painel.
        /// </summary>
        /// <param name="eUpdtInfo">Tipo de update/inicializador assinalado no aplicativo.</param>
        /// <returns>A verificação se o módulo/sistema está de acordo com o informado no painel.</returns>
        private bool File_IsModuloPermission(eUpdateInfo eUpdtInfo)
        {
            UpdateInfoVersion Info = File_DataInfoJson_Instalador(eUpdtInfo, null, "");
            if (string.IsNullOrEmpty(Info.ModuloPermission))
            {
                Info.ModuloPermission = Name_Module;
                File_DataInfoJson_Instalador(eUpdtInfo, Info, "");
            }
            return Info.ModuloPermission == Name_Module;
        }
        /// <summary>
        /// Verifica se a versão a ser instalada pelo instalador é superior a atual do sistema em execução.
        /// </summary>
        /// <param name="currentversion">versão atual do sistema em execução.</param>
        /// <param name="version">versão do sistema a ser instalado.Exemplo: 2.0.0.190</param>
        /// <returns>Indica se a versão a ser instalada pelo instalador é superior a atual do sistema em execução.</returns>
        private bool File_IsVersionApplicable(string currentversion, string version)
        {
            string[] currentversionsplit = currentversion.Split('.');
            string[] updateversionsplit = version.Split('.');
            if (currentversionsplit.Length != updateversionsplit.Length)
                return true;
            currentversionsplit[3] = currentversionsplit[3].PadLeft(2, '0');
            updateversionsplit[3] = updateversionsplit[3].PadLeft(2, '0');

            int currentMajor = int.Parse(currentversionsplit[0]);
            int currentMinor = int.Parse(currentversionsplit[1]);
            int currentBuild = int.Parse(currentversionsplit[2] + currentversionsplit[3].Substring(0, currentversionsplit[3].Length - 2).PadLeft(2, '0'));
            int currentRevision = int.Parse(currentversionsplit[3].Substring(currentversionsplit[3].Length - 2, 2));
            int updateMajor = int.Parse(updateversionsplit[0]);
            int updateMinor = int.Parse(updateversionsplit[1]);
            int updateBuild = int.Parse(updateversionsplit[2] + updateversionsplit[3].Substring(0, updateversionsplit[3].Length - 2).PadLeft(2, '0'));
            int updateRevision = int.Parse(updateversionsplit[3].Substring(updateversionsplit[3].Length - 2, 2));
            if (currentMajor == updateMajor
                && currentMinor == updateMinor
                && currentRevision == updateRevision
                && currentBuild == updateBuild)
            {
                return false;
            }
            if (updateMajor > currentMajor)
                return true;
            else if (updateMajor < currentMajor)
                return false;
            if (updateMinor > currentMinor)
                return true;
            else if (updateMinor < currentMinor)
                return false;
            if (updateBuild > currentBuild)
                return true;
            else if (updateBuild < currentBuild)
                return false;
            if (updateRevision > currentRevision)
                return true;
            else if (updateRevision < currentRevision)
                return false;
            return true;
        }

        /// <summary>
        /// Faz verificação na pasta de temporárias chunck, ignora arquivos que não são numericos, informa a partir 
        /// de qual chunck parou.
        /// </summary>
        /// <param name="dataChunck">Dados do Update recebidos pelo client/server.</param>
        /// <returns>Indica se existem chuncks na pasta.</returns>
        private bool File_ReadMe_FileLost(ref UpdateData dataChunck)
        {
            UpdateData dataJson = File_DataInfoJson_Chunks(UpdateCommonsHelper.Get_UpdateInfo(dataChunck.ProdutoId), dataChunck.Version);
            List<FileInfo> files = new DirectoryInfo(Get_Path_Update_ProductId_Version_Chunck(dataChunck.ProdutoId,
                dataChunck.Version)).GetFiles($"*{CONST_ExtensionChunck}").OrderBy(a => a.Name).ToList();
            long posicao = 0;
            foreach (FileInfo file in files)
            {
                if (!file.Name.Replace(CONST_ExtensionChunck, string.Empty).IsNumeric())
                {
                    Console.Write("Arquivo deve ser numerico!");
                }
                else
                {
                    if (posicao >= dataJson.ChunkMax)
                    {
                        Console.Write("Arquivo FINALIZADO!");
                        break;
                    }
                    posicao++;
                }
                dataChunck.ChunkPosition = posicao;
            }
            return files.Any();
        }

        /// <summary>
        /// Faz a leitura de atualizações realizando comparação de chuncks servidor e client informando se
        /// deve continuar, inicia ou finaliza o processo de download.
        /// </summary>
        /// <param name="data">Dados de Update referente aos chuncks server e client.</param>
        /// <returns>Enum informativo se é um processo em progresso, finalizado ou falhado.</returns>
        private enum_ReadMe File_ReadMe_Update(UpdateData data)
        {
            enum_ReadMe Return = enum_ReadMe.Nenhum;
            eUpdateInfo eUpdtInfo = UpdateCommonsHelper.Get_UpdateInfo(data.ProdutoId);
            if (data.ChunkPosition != 0)
            {
                if (data.ChunkPosition < data.ChunkMax)
                {
                    File_CreateChunck(data);
                    data.ChunkData = null;
                    File_DataInfoJson_Chunks(eUpdtInfo, data.Version, data);
                    File_ReadMe_FileLost(ref data);
                    Return = enum_ReadMe.Progresso;
                }
                if (data.ChunkPosition == data.ChunkMax)
                {
                    Return = File_UnifyChunck(data) ? enum_ReadMe.Finalizado : enum_ReadMe.Falha;
                    if (Return == enum_ReadMe.Finalizado)
                        File_Check(data);
                }
            }
            else
            {
                File_CreateChunck(data);
                data.ChunkData = null;
                File_DataInfoJson_Chunks(eUpdtInfo, data.Version, data);
                File_ReadMe_FileLost(ref data);
                Return = enum_ReadMe.Inicio;
            }
            return Return;
        }

        /// <summary>
        /// Faz a cópia do arquivo pra um diretorio temporario.
        /// </summary>
        /// <param name="data">Dados do Update recebidos pelo client/server.</param>
        /// <returns>Retorna o caminho do arquivo pra execução.</returns>
        private string File_Temp(UpdateData data)
        {
            eUpdateInfo eUpdtInfo = UpdateCommonsHelper.Get_UpdateInfo(data.ProdutoId);
            string subfolder = string.Empty;
            switch (eUpdtInfo)
            {
                case eUpdateInfo.Server:
                    subfolder = " - Server";
                    break;
                case eUpdateInfo.Client:
                    subfolder = " - Client";
                    break;
            }

            string path = Path.Combine(Path.GetTempPath(), subfolder);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            path = Path_CombineInside(path, data.Version);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            path = Path_CombineInside(path, data.NameFile);
            File.Copy(File_DataInfoJson_Instalador(eUpdtInfo, null, "").CaminhoExe, path, true);

            return path;
        }

        /// <summary>
        /// Unifica os chuncks em um único arquivo, validando o hash do arquivo resultante.
        /// </summary>
        /// <param name="data">Dados do Update recebidos pelo client/server.</param>
        /// <returns>Indica se os chuncks foram unificados com sucesso.</returns>
        private bool File_UnifyChunck(UpdateData data)
        {
            try
            {
                List<FileInfo> files = new DirectoryInfo(Get_Path_Update_ProductId_Version_Chunck(data.ProdutoId,
                    data.Version)).GetFiles($"*{CONST_ExtensionChunck}").OrderBy(a => a.Name).ToList();
                if (files.Any())
                {
                    eUpdateInfo eUpdtInfo = UpdateCommonsHelper.Get_UpdateInfo(data.ProdutoId);
                    using (MemoryStream mstream = new MemoryStream())
                    {
                        foreach (FileInfo file in files)
                        {
                            byte[] convertedBytes = Convert.FromBase64String(File.ReadAllText(file.FullName));
                            mstream.Write(convertedBytes, 0, convertedBytes.Length);
                        }
                        string hash = BitConverter.ToString(MD5.Create().ComputeHash(mstream.ToArray())).Replace("-", "").ToLower();
                        if (data.MD5File == hash)
                        {
                            string path = Get_Path_Update_Product_Version(eUpdtInfo, data.Version);
                            string fileName = Path_CombineInside(path, data.NameFile);
                            if (!File.Exists(fileName))
                            {
                                File_ClearAll(Get_Path_Update_Product(eUpdtInfo));
                                File.WriteAllBytes(fileName, mstream.ToArray());

                                data.ChunkData = null;
                                File_DataInfoJson_Chunks(eUpdtInfo, data.Version, data);

                                UpdateInfoVersion dataJson = File_DataInfoJson_Instalador(eUpdtInfo, null, "");
                                dataJson.CaminhoExe = fileName;
                                dataJson.CaminhoJson = Path.Combine(path, CONST_NomeArquivoJsonChuncks);
                                File_DataInfoJson_Instalador(eUpdtInfo, dataJson, "");
                            }
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                Console.Write(ex);
                return false;
            }
        }

        /// <summary>
        /// Faz a serialização de uma string e cria um arquivo de configuração.
        /// </summary>        
        /// <param name="fileName">Nome do arquivo com caminho que será criado</param>
        /// <param name="listaObj">Lista Objeto que será convertida em uma string para depois fazer a Serialização.</param>
        private void File_WriteContent(string fileName, object listaObj)
        {
            try
            {
                do { } while (!File_WriteContent_CanReadFile(fileName));
                //Nome do Arquivo
                using (StreamWriter ArquivoTexto = new StreamWriter(fileName))
                {
                    ArquivoTexto.WriteLine(JsonConvert.SerializeObject(listaObj, Formatting.Indented));
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Verifica se o arquivo pode ser lido.
        /// </summary>
        /// <param name="filePath">Informe o caminho do arquivo.</param>
        /// <returns>True o arquivo pode ser lido ou False o arquivo não pode ser lido.</returns>
        private bool File_WriteContent_CanReadFile(string filePath)
        {
            try
            {
                //Attempts to open the file in exclusive read/write mode
                if (File.Exists(filePath))
                {
                    using (var fileStream = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                        if (fileStream != null) fileStream.Close();
                    }
                }
            }
            catch (IOException ex)
            {
                var errorCode = Marshal.GetHRForException(ex) & ((1 << 16) - 1);
                return !(errorCode == CONST_ERROR_SHARING_VIOLATION || errorCode == CONST_ERROR_LOCK_VIOLATION);
            }
            //file is not locked
            return true;
        }
        #endregion

        #region MQ_Methods     
        /// <summary>
        /// Faz a verificação de que algum Update esta parado ou chegou o inicio de um novo update, separando em 
        /// 3 atualizações, em Inicio, Progresso ou Finalizado.
        /// </summary>
        /// <param name="data">Dados do Update recebidos pelo client/server.</param>
        private void MQ_CheckVersion(UpdateData data)
        {
            if (File_Check(data))
            {
                Console.Write("Validação feita internamente. (EXECUTADA/NÃO PASSOU DA VALIDAÇÃO)!");
            }
            else if (File_ReadMe_FileLost(ref data))
            {
                data.ClientId = IdSession;
                data.ChunkData = null;
                data.eDirection = eUpdateInfo.Server;
                _hubUpdate.InvokeAsync("ObtemChunkClient", data).Wait();
            }
            else
            {
                MQ_ObtemChunk_Client(data);
            }
        }

        /// <summary>
        /// Função acionada via MQ para obter o proximo chunck de atualização, caso não tenha, obtem o chunck do client.
        /// </summary>
        /// <param name="data">Dados do Update recebidos pelo client/server.</param>
        private void MQ_ObtemChunk_Client(UpdateData data)
        {
            enum_ReadMe enumChunk = File_ReadMe_Update(data);
            if (new enum_ReadMe[] { enum_ReadMe.Inicio, enum_ReadMe.Progresso }.Contains(enumChunk)
                && data.ChunkPosition <= data.ChunkMax)
            {
                data.ClientId = IdSession;
                data.ChunkData = null;
                data.eDirection = eUpdateInfo.Server;
                _hubUpdate.InvokeAsync("ObtemChunkServer", data).Wait();
            }
        }

        /// <summary>
        /// Função acionada via MQ para obter o proximo chunck de atualização, caso não tenha, obtem o chunck do servidor.
        /// </summary>
        /// <param name="data">Dados do Update recebidos pelo client/server.</param>
        private void MQ_ObtemChunk_Server(UpdateData data)
        {
            string nameFile = $"{data.ChunkPosition:000000000}{CONST_ExtensionChunck}";
            FileInfo file = new DirectoryInfo(Get_Path_Update_ProductId_Version_Chunck(data.ProdutoId, data.Version))
                .GetFiles($"*{CONST_ExtensionChunck}").FirstOrDefault(a => a.Name.Equals(nameFile));
            if (file != null)
            {
                data.ClientId = IdSession;
                data.ChunkData = File.ReadAllText(file.FullName);
                data.eDirection = eUpdateInfo.Client;
                _hubUpdate.InvokeAsync("ObtemChunkClient", data).Wait();
            }
        }

        /// <summary>
        /// Faz a inicialização de task/hub, preenchendo as variaveis principais.
        /// </summary>
        /// <param name="idSession">Id da session logada.</param>
        /// <param name="IsTaskStart">Valor indicando se é inicialização via TASK (true) ou um inicializador (false).</param>
        /// <returns>Indica se a operação teve sucesso ou fracasso.</returns>
        private bool MQ_Start(string idSession, bool IsTaskStart = false)
        {
            IdSession = idSession;
            if (IsTaskStart)
            {
                Task_Start();
                return false;
            }
            if (_hubUpdate is null || _hubUpdate.State != HubConnectionState.Connected)
            {
                try
                {
                    _hubUpdate.StartAsync().Wait();
                }
                catch (AggregateException)
                {
                    //Sem conexão com o hub, o próximo disparo da TASK tenta de novo
                }
                _hubUpdate.Remove("ObtemChunkClient");
                _hubUpdate.On<UpdateData>("ObtemChunkClient", data => MQ_ObtemChunk_Client(data));
                _hubUpdate.Remove("ObtemChunkServer");
                _hubUpdate.On<UpdateData>("ObtemChunkServer", data => MQ_ObtemChunk_Server(data));
                _hubUpdate.Remove("CheckVersion");
                _hubUpdate.On<UpdateData>("CheckVersion", data => MQ_CheckVersion(data));
            }
            return true;
        }
        #endregion

        #region Get_Methods
        /// <summary>
        /// Retorna o path de atualização (Instalador_Update).
        /// </summary>        
        /// <returns>Retorna o path de atualização.</returns>
        private string Get_Path_Update()
        {
            string path;
            if (_eLocal == enum_LocalFile.Temp)
                path = Path.GetTempPath();
            else
                path = Path_RootApp;
            path = Path.Combine(path, "Instalador_Update");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }
        /// <summary>
        /// Retorna o path de atualização de acordo com o tipo de instalação/atualização.
        /// </summary>
        /// <param name="eUpdtInfo">Tipo de instalação/atualização.</param>
        /// <returns>Retorna o path de atualização de acordo com o tipo de instalação/atualização.</returns>
        private string Get_Path_Update_Product(eUpdateInfo eUpdtInfo)
        {
            string path = Get_Path_Update();
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            switch (eUpdtInfo)
            {
                case eUpdateInfo.Server:
                    path = Path.Combine(path, "Server");
                    break;
                case eUpdateInfo.Client:
                    path = Path.Combine(path, "Client");
                    break;
            }
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }
        /// <summary>
        /// Retorna o path de atualização de acordo com o tipo de instalação/atualização.
        /// </summary>  
        /// <param name="idProduto">Id que informa o tipo de produto.</param> 
        /// <returns>Retorna o path de atualização de acordo com o tipo de instalação/atualização.</returns>
        private string Get_Path_Update_ProductId(Guid idProduto)
        {
            return Get_Path_Update_Product(UpdateCommonsHelper.Get_UpdateInfo(idProduto));
        }
        /// <summary>
        /// Retona o path de versão de update de acordo com a versão informada.
        /// </summary>
        /// <param name="eUpdtInfo">Tipo de instalação/atualização.</param>
        /// <param name="sVersion">String da versão a ser feito a comparação com a atual.</param>
        /// <returns>Retona o path de versão de update.</returns>
        private string Get_Path_Update_Product_Version(eUpdateInfo eUpdtInfo, string sVersion)
        {
            string path = Path_CombineInside(Get_Path_Update_Product(eUpdtInfo), sVersion);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }
        /// <summary>
        /// Retona o path de versão de update de acordo com a versão informada.
        /// </summary>
        /// <param name="idProduto">Id que informa o tipo de produto.</param>
        /// <param name="sVersion">String da versão a ser feito a comparação com a atual.</param>
        /// <returns>Retona o path de versão de update.</returns>
        private string Get_Path_Update_ProductId_Version(Guid idProduto, string sVersion)
        {
            return Get_Path_Update_Product_Version(UpdateCommonsHelper.Get_UpdateInfo(idProduto), sVersion);
        }
        /// <summary>
        /// Retona o path de versão de update de acordo com a versão informada.
        /// </summary>
        /// <param name="eUpdtInfo">Tipo de instalação/atualização.</param>
        /// <param name="sVersion">String da versão a ser feito a comparação com a atual.</param>
        /// <returns>Retona o path de versão de update.</returns>
        private string Get_Path_Update_Product_Version_Chunck(eUpdateInfo eUpdtInfo, string sVersion)
        {
            string path = Path.Combine(Get_Path_Update_Product_Version(eUpdtInfo, sVersion), "Chunck");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }
        /// <summary>
        /// Retona o path de versão de update de acordo com a versão informada.
        /// </summary>
        /// <param name="idProduto">Id que informa o tipo de produto.</param>
        /// <param name="sVersion">String da versão a ser feito a comparação com a atual.</param>
        /// <returns>Retona o path de versão de update.</returns>
        private string Get_Path_Update_ProductId_Version_Chunck(Guid idProduto, string sVersion)
        {
            return Get_Path_Update_Product_Version_Chunck(UpdateCommonsHelper.Get_UpdateInfo(idProduto), sVersion);
        }
        /// <summary>
        /// Combina o caminho base com o nome informado, garantindo que o resultado permaneça dentro do caminho base.
        /// </summary>
        /// <param name="basePath">Caminho base.</param>
        /// <param name="name">Nome a ser combinado ao caminho base.</param>
        /// <returns>Caminho combinado.</returns>
        private static string Path_CombineInside(string basePath, string name)
        {
            string path = Path.Combine(basePath, name);
            string fullBase = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fullPath = Path.GetFullPath(path);
            if (!fullPath.Equals(fullBase, StringComparison.OrdinalIgnoreCase)
                && !fullPath.StartsWith(fullBase + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Caminho fora do diretório base: " + name, nameof(name));
            return path;
        }
        #endregion

        #region Task_Methods
        /// <summary>
        /// Faz o "disparo" e o controle/espera das conexões para validação de atualizações em andamento.
        /// </summary>
        /// <param name="stateObj">Objeto de estado do timer.</param>
        private void DoWork(object stateObj)
        {
            bool Finish = false;
            if (!Monitor.TryEnter(_locker))
                return;
            try
            {
                if (!string.IsNullOrEmpty(IdSession))
                {
                    if (_hubUpdate is null || _hubUpdate.State != HubConnectionState.Connected)
                    {
                        MQ_Start(IdSession);
                    }
                }
                if (IdHolding != null)
                {
                    Finish = Update();
                    foreach (eUpdateInfo element in new[] { eUpdateInfo.Server, eUpdateInfo.Client })
                    {
                        UpdateInfoVersion updateInfoVersion = File_DataInfoJson_Instalador(element, null, "");
                        if (!string.IsNullOrEmpty(updateInfoVersion.CaminhoJson) && File.Exists(updateInfoVersion.CaminhoJson))
                        {
                            FileVersionInfo fileInfoVersion = UpdateCommonsHelper.File_Exist(updateInfoVersion.CaminhoExe);
                            UpdateData dataJson = File_DataInfoJson_Chunks(element, fileInfoVersion.ProductVersion, null, updateInfoVersion.CaminhoJson);
                            _hubUpdate.InvokeAsync("CheckVersion", dataJson).Wait();
                        }
                        UpdateCommonsHelper.InfoTs_Modulos(Path_RootApp,IdHolding.Value,element,_logger);
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                Monitor.Exit(_locker);
                if (Finish)
                    Task_Stop();
            }
        }
        /// <summary>
        /// Inicializa a TASK estipulando que o primeiro disparo será realizado 10 segundos após a inicialização, e posteriormente "Time Interval" de 15 minutos.
        /// </summary>
        private void Task_Start()
        {
            _threadingTimer = new Timer(DoWork, null, TimeSpan.FromSeconds(10), TimeSpan.FromMinutes(15));
        }
        /// <summary>
        /// Finaliza e descarta Task para validação de atualizações em andamento.
        /// </summary>
        private void Task_Stop()
        {
            try
            {
                _threadingTimer?.Dispose();
                _threadingTimer = null;
                _logger.Info("Task Finalizada!");
            }
            catch (Exception ex)
            {
                _logger.Info<Exception>("Task não Finalizada, erro ao fazer finalização da TASK!", ex);
            }
        }
        #endregion     

        #region Update_Methods
        /// <summary>
        /// Faz a verificação de propostas novas de atualização, que venham pra aplicação, criando um ciclo de repetição caso ocorra algum timeout
        /// ou falha na web e finalizando o processo de atualização. Passando pelos processos de verificação e download com chuncks.
        /// </summary>
        /// <returns>Indica se a TASK deve ser finalizada (módulo não permitido).</returns>
        private bool Update()
        {
            int Iteracao = 1;
            while (true)
            {
                try
                {
                    try
                    {
                        List<NewUpdateInfo> listNewUpdates = UpdateCommonsHelper.Request_Tsus<List<NewUpdateInfo>>(
                            VerbsEnum.Get, _logger,
                            $"hasnewupdate?clienteid={IdHolding}&sEstacao={Environment.MachineName}");
                        if (listNewUpdates == null)
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(10));
                            continue;
                        }
                        if (_eInitialize == eUpdateInfo.Client)
                        {
                            listNewUpdates = listNewUpdates.Where(a => new[]
                            {
                                UpdateCommonsHelper.CONST_Client
                            }.Contains(a.ProductId)).ToList();
                        }
                        else
                        {
                            listNewUpdates = listNewUpdates.Where(a => new[]
                            {
                                UpdateCommonsHelper.CONST_Client,
                                UpdateCommonsHelper.CONST_Server
                            }.Contains(a.ProductId)).ToList();
                        }
                        if (listNewUpdates.Any())
                        {
                            _logger.Info($"{listNewUpdates.Count()} atualização(ões) encontrada(s)!");
                            bool restart = false;
                            foreach (NewUpdateInfo item in listNewUpdates)
                            {
                                eUpdateInfo eUpdtInfo = UpdateCommonsHelper.Get_UpdateInfo(item.ProductId);
                                UpdateInfoVersion dataJson = File_DataInfoJson_Instalador(eUpdtInfo, null, item.VersaoExe);

                                if (!File_IsModuloPermission(eUpdtInfo))
                                {
                                    _logger.Info("Modulo não permitido, o permitido é " + dataJson.ModuloPermission + "!");
                                    return true;
                                }
                                if (!File_IsVersionApplicable(dataJson.VersaoExe, item.VersaoExe))
                                {
                                    _logger.Info($"Download dos anexos da atualização com id: {item.UpdateId} " +
                                        $"não aplicavel. Versão encontrada {item.VersaoExe} e versão já baixada {dataJson.VersaoExe}!");
                                }
                                else
                                {
                                    _logger.Info($"Verificando atualização com id: {item.UpdateId}...");
                                    UpdateData data = File_DataInfoJson_Chunks(eUpdtInfo, item.VersaoExe);
                                    if (string.IsNullOrEmpty(data.Version))
                                        data = File_DataInfoJson_Chunks(eUpdtInfo, item.VersaoExe, new UpdateData
                                        {
                                            UpdateId = item.UpdateId,
                                            ProdutoId = item.ProductId,
                                            Version = item.VersaoExe
                                        });

                                    //Obtendo os dados da atualização
                                    if (Update_Check(ref data))
                                    {
                                        _logger.Info($"Iniciando o download dos anexos da atualização com id: {item.UpdateId}...");

                                        //Fazendo o download do anexo da atualização
                                        if (!Update_Download(ref data, out string attachSize))
                                        {
                                            restart = true;
                                            break;
                                        }

                                        //Fazendo a mesclagem das partes do anexo
                                        Update_Mesclagem(item, ref data, attachSize);
                                    }
                                    else
                                    {
                                        _logger.Info($"Download dos anexos da atualização com id: {item.UpdateId} já realizado e mesclado!");
                                    }
                                }
                                Iteracao = 1;
                            }
                            if (restart)
                            {
                                Thread.Sleep(TimeSpan.FromSeconds(10));
                                continue;
                            }
                        }
                        else
                        {
                            _logger.Info("Nenhuma atualização encontrada!");
                        }
                    }
                    catch (WebException ex)
                    {
                        if (++Iteracao <= 3)
                        {
                            _logger.Info($"Erro ao tentar obter atualizações!\nIteração: {Iteracao}/10\n\n{ex.FullMessageException()}");
                            Thread.Sleep(TimeSpan.FromSeconds(10));
                            continue;
                        }
                        throw new Exception("Erro ao tentar obter atualizações!", ex);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Info("Ocorreu um erro ao tentar obter atualizações!\n\n" + ex.FullMessageException());
                }
                break;
            }
            return false;
        }

        /// <summary>
        /// Faz a verificação se já existe alguma atualização parcial baixada, caso não exista incia o processo realizando request
        /// e preenchendo os objetos de download.
        /// </summary>
        /// <param name="data">Dados do Update recebidos pelo client/server.</param>
        /// <returns>Indica se é necessário fazer o download.</returns>
        private bool Update_Check(ref UpdateData data)
        {
            eUpdateInfo eUpdtInfo = UpdateCommonsHelper.Get_UpdateInfo(data.ProdutoId);
            UpdateData dataJson = File_DataInfoJson_Chunks(eUpdtInfo, data.Version, data);
            if (UpdateCommonsHelper.File_Exist(Path.Combine(Get_Path_Update_ProductId(dataJson.ProdutoId),
                dataJson?.NameFile ?? string.Empty)) != null)
            {
                _logger.Info("Versão já baixada e mesclada...");
            }
            else if (File_ReadMe_FileLost(ref dataJson))
            {
                data = dataJson;
                _logger.Info($"Chuncks em andamento, parado na posição: {dataJson.ChunkPosition}, dando continuidade!");
                return true;
            }
            else
            {
                _logger.Info($"Obtendo dados da atualização com id: {data.UpdateId}...");
                UpdateInfo info = UpdateCommonsHelper.Request_Tsus<UpdateInfo>(
                    VerbsEnum.Get, _logger,
                    $"getupdate?clienteid={IdHolding}&updateid={data.UpdateId}&sEstacao={Environment.MachineName}");
                UpdateAttachment attach = info?.UpdateAttachments?.FirstOrDefault();
                if (attach != null)
                {
                    data.idAttach = attach.Id;
                    data.ChunkPosition = 0;
                    data.ChunkMax = attach.SizeChunck;
                    data.FilePosition = 0;
                    data.FileMax = attach.Size;
                    data.NameFile = attach.FileName;
                    data.MD5File = attach.Md5;
                    data.CommandLine = attach.Parameters;
                    data.eUpdateInfo = eUpdtInfo;

                    File_DataInfoJson_Chunks(eUpdtInfo, data.Version, data);
                    _logger.Info($"Dados da atualização com id: {data.UpdateId} obtidos com sucesso!");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Faz o download dos chuncks do anexo via webservice, dando continuidade a partir do próximo "segmento" a ser baixado;
        /// caso ocorra algum problema retorna false para que o processo de verificação seja reiniciado.
        /// </summary>
        /// <param name="data">Dados do Update recebidos pelo client/server.</param>
        /// <param name="attachSize">Tamanho total do anexo (Mb).</param>
        /// <returns>Indica se o download foi concluído.</returns>
        private bool Update_Download(ref UpdateData data, out string attachSize)
        {
            attachSize = (data.FileMax / (double)CONST_BytesToMegaBytes).ToString("#,##0.000");
            _logger.Info("Verificando se existem partes para o anexo: " + data.NameFile + ", tamanho total (Mb):" + attachSize + "...");
            if (data.FilePosition < data.FileMax)
            {
                _logger.Info($"Partes para o anexo: {data.NameFile}, tamanho total (Mb):{attachSize} encontradas, buscando a partir da posição {data.FilePosition}...");
                _logger.Info("Iniciando o download das partes do anexo: " + data.NameFile + ", tamanho total (Mb):" + attachSize + "...");
                while (data.FilePosition < data.FileMax)
                {
                    data.FilePosition += CONST_BufferSize;
                    if (data.FilePosition > data.FileMax)
                    {
                        data.FilePosition = data.FileMax;
                    }
                    _logger.Info("Baixando partes do anexo: " + data.NameFile + ", " + (data.FilePosition / (double)CONST_BytesToMegaBytes).ToString("#,##0.000") + " de " + attachSize + " Mb...");

                    DateTime StartDtTime = DateTime.Now;
                    //Obtendo o byte[] da parte do file solicitado.
                    AttachChunck chunk = UpdateCommonsHelper.Request_Tsus<AttachChunck>(
                        VerbsEnum.Get, _logger,
                        $"getupdatechunck?clienteid={IdHolding}&attachid={data.idAttach}&chunckposition={data.FilePosition}&sEstacao={Environment.MachineName}");

                    _logger.Info("Baixado partes do anexo: " + data.NameFile + ", " + (data.FilePosition / (double)CONST_BytesToMegaBytes).ToString("#,##0.000") + " de " + attachSize + " Mb..."
                        + "\n\nTempo total em segundos:" + DateTime.Now.Subtract(StartDtTime).TotalSeconds);

                    if (chunk != null)
                    {
                        data.ChunkPosition = chunk.PosicaoChunck;
                        data.FilePosition = chunk.Position;
                        data.ChunkData = Convert.ToBase64String(chunk.Data);

                        //Criando o chunck e salvando le no TEMP
                        File_CreateChunck(data);
                        //Escrevendo informativo da atualização
                        File_DataInfoJson_Chunks(UpdateCommonsHelper.Get_UpdateInfo(data.ProdutoId), data.Version, data);
                    }
                    else
                    {
                        return false;
                    }
                }
                _logger.Info("Download do anexo " + data.NameFile + " concluído com sucesso!");
            }
            else
            {
                _logger.Info("Todas as partes para o anexo: " + data.NameFile + ", tamanho total (Mb):" + attachSize + " estão disponíveis...");
            }
            return true;
        }
        /// <summary>
        /// Faz a mesclagem dos chuncks pegos no momento do request e assinalados no objeto, se tudo ocorrer bem
        /// disponibiliza o anexo pra realizar a update.
        /// </summary>
        /// <param name="item">Informativo da atualização.</param>
        /// <param name="data">Dados do Update recebidos pelo client/server.</param>
        /// <param name="attachSize">Tamanho do anexo.</param>
        private void Update_Mesclagem(NewUpdateInfo item, ref UpdateData data, string attachSize)
        {
            _logger.Info("Iniciando a validação das partes para o anexo: " + data.NameFile + ", tamanho total (Mb):" + attachSize + "!");

            if (File_UnifyChunck(data))
            {
                eUpdateInfo eUpdtInfo = UpdateCommonsHelper.Get_UpdateInfo(item.ProductId);
                UpdateInfoVersion dataJson = File_DataInfoJson_Instalador(eUpdtInfo, null, "");
                dataJson.IdUpdate = item.UpdateId;
                dataJson.IdProduto = item.ProductId;
                dataJson.VersaoExe = item.VersaoExe;
                File_DataInfoJson_Instalador(eUpdtInfo, dataJson, "");
                _logger.Info("Validação das partes para o anexo: " + data.NameFile + ", tamanho total (Mb):" + attachSize + " feita com SUCESSO\n" +
                    "Arquivo disponibilizado para distribuição!");
            }
            else
            {
                File_ClearAll(Get_Path_Update_ProductId_Version_Chunck(data.ProdutoId, data.Version), CONST_ExtensionChunck);
                File_ClearAll(Get_Path_Update_ProductId(data.ProdutoId), CONST_ExtensionJson);
                _logger.Info("Validação das partes para o anexo: " + data.NameFile + ", tamanho total (Mb):" + attachSize + " NÃO OBTEVE SUCESSO\n" +
                    "Todas as partes foram removidas!");
            }
        }
        #endregion
    }
}
