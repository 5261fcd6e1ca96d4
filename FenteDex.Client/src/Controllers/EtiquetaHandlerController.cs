/*
 * Fetches label print data from the server over REST and sends the returned bytes to a label
 * printer chosen by client settings. The constructor loads the settings and then builds one
 * connection from the configured connection type: either a raw printer or a Zebra SDK connection.
 * Each POST action reads the auth token from the request and downloads the print bytes with it. It
 * then passes the bytes to HandlePrint and turns printer connection failures into a 500 response
 * with a readable message.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using FenteDex.BaseModels.Sistema;
using FenteDex.Helpers.EscPos.Printers;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using Zebra.Sdk.Comm;

namespace FenteDex.Client.Controllers
{
    public class EtiquetaHandlerController : BaseController
    {
        /// <summary>
        /// Set only for the "Direta" connection type; HandlePrint writes through it whenever
        /// _zebraCnn is null.
        /// </summary>
        private RawPrinter _rawCnn;
        /// <summary>
        /// Set for the Bluetooth, network, driver and direct USB types, and stays null for
        /// "Direta".
        /// </summary>
        private Connection _zebraCnn;

        public EtiquetaHandlerController()
        {
            // Settings must be loaded first because ConnectionFactory reads the connection type,
            // path and port from them.
            ClientSettings.Load();
            // An unrecognised connection type throws here, so the controller cannot be constructed
            // until the setting matches one of the cases.
            ConnectionFactory();
        }

        public Etiqueta GetEtiquetaInfo(int id)
        {            
            var controller = "/api/impressaoetiquetas/";
            // Sends the id as the path segment after getetiquetainfo/ and authenticates with the
            // current token value.
            return RestHelper.DoRequest<Etiqueta>(ClientSettings.CaminhoServidor, controller, "getetiquetainfo/", id.ToString(),
                                         token);
        }

        public byte[] GetImpressaoDataSource(string id, string empresaid)
        {
            var controller = "/api/etiquetas/";
            return RestHelper.DoRequest<byte[]>(ClientSettings.CaminhoServidor, controller, "getimpressaodatasource/", id,
                                         token, false, new KeyValuePair<string, string>("EmpresaId", empresaid));
        }

        public byte[] GetImpressaoDataSourceByCodigo(string id, string empresaid, string produtoid)
        {
            var controller = "/api/etiquetas/";
            // Unlike GetImpressaoDataSource, this passes no path id; the label, company and
            // product ids all go to the request helper as key-value pairs.
            return RestHelper.DoRequest<byte[]>(ClientSettings.CaminhoServidor, controller, "getimpressaoetiquetaproduto/", null,
                                         token, false, new KeyValuePair<string, string>("EmpresaId", empresaid),
                                         new KeyValuePair<string, string>("EtiquetaId", id),
                                         new KeyValuePair<string, string>("ProdutoId", produtoid));
        }

        private void ConnectionFactory()
        {
            // The match is exact and case-sensitive, so "USB" selects the driver connection while
            // "Usb Direto" selects a direct USB connection.
            switch (ClientSettings.EtiquetaTipoConexao)
            {
                case "Direta":
                    _rawCnn = new RawPrinter(ClientSettings.EtiquetaCaminho);
                    break;

                case "Bluetooth":
                    _zebraCnn = new BluetoothConnection(ClientSettings.EtiquetaCaminho);
                    break;
                case "Rede":
                    // Only the network type uses EtiquetaPorta; the other types take just the
                    // path.
                    _zebraCnn = new TcpConnection(ClientSettings.EtiquetaCaminho, ClientSettings.EtiquetaPorta);
                    break;
                case "USB":
                    _zebraCnn = new DriverPrinterConnection(ClientSettings.EtiquetaCaminho);
                    break;
                case "Usb Direto":
                    _zebraCnn = new UsbConnection(ClientSettings.EtiquetaCaminho);
                    break;

                default:
                    throw new Exception("Tipo de conexão com a impressora de etiqueta desconhecido!");
                    
            }
        }

        /// <summary>
        /// The Zebra connection is opened and closed around every write, so each print is its own
        /// session; the raw printer is written to without an open or close.
        /// </summary>
        private void HandlePrint(byte[] conteudo)
        {
            if (_zebraCnn != null) {
                _zebraCnn.Open();

                _zebraCnn.Write(conteudo);

                _zebraCnn.Close();
            }
            else
                _rawCnn.Write(conteudo);
        }

        [HttpPost]
        public HttpResponseMessage RequestPrint(string id, string empresaid)
        {
            try
            {
                // When no token is found, the thrown exception falls to the general catch below
                // and comes back as a 500 carrying that message.
                if (Request.TryRetrieveToken(out token))
                {
                    var source = GetImpressaoDataSource(id, empresaid);

                    HandlePrint(source);

                    return Request.CreateResponse(HttpStatusCode.OK, true);
                }
                else
                    throw new Exception("Não foi possível obter o token de autênticação");
            }
            catch (ConnectionException)
            {
                // A ConnectionException lands here. The message tells an empty printer path ("not
                // configured") apart from a configured path that could not be reached, and appends
                // that path to the text.
                var error = "";
                if (string.IsNullOrEmpty(ClientSettings.EtiquetaCaminho))
                    error = "Impressora não configurada!";
                else
                    error = "Impressora desligada ou não instalada!\nImpressora:" + ClientSettings.EtiquetaCaminho;

                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    error);

            }           
            catch (Exception ex)
            {
                // Any other exception returns its own message text with status 500.
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    ex.Message);
            }
        }

        [HttpPost]
        public HttpResponseMessage PrintEtiquetaProdutoByCodigo()
        {
            try
            {
                if (Request.TryRetrieveToken(out token))
                {
                    // The ids come from request headers rather than from the route or query
                    // string.
                    var empresaid = Request.Headers.TryGetValue<string>("EmpresaId");
                    var etiquetaid = Request.Headers.TryGetValue<string>("EtiquetaId");
                    var produtoid = Request.Headers.TryGetValue<string>("ProdutoId");

                    var source = GetImpressaoDataSourceByCodigo(etiquetaid, empresaid, produtoid);

                    HandlePrint(source);

                    return Request.CreateResponse(HttpStatusCode.OK, true);
                }
                else
                    throw new Exception("Não foi possível obter o token de autênticação");
            }
            catch (ConnectionException)
            {
                // Uses the same mapping of connection failures to messages as RequestPrint.
                var error = "";
                if (string.IsNullOrEmpty(ClientSettings.EtiquetaCaminho))
                    error = "Impressora não configurada!";
                else
                    error = "Impressora desligada ou não instalada!\nImpressora:" + ClientSettings.EtiquetaCaminho;

                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    error);

            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    ex.Message);
            }
        }
    }
}    
