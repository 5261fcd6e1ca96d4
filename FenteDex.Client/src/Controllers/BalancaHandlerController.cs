/*
 * Serves two scale endpoints. GetPeso reads a weight from a Toledo scale over a serial port.
 * RequestGenerateLoad fetches the company's scale load from the server and writes it as a
 * fixed-width text file in the folder set in the settings. It stores the request's token in the
 * inherited token field before calling GetCargaInfo, which sends that token. GeraCargaMGV6 then
 * formats the products, and WriteFile replaces any earlier file. Both endpoints turn any exception
 * into a 500 response that carries its message.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using FenteDex.BaseModels.Produtos.Proxy;
using FenteDex.Helpers.BalancaHelper;
using FenteDex.Helpers.BalancaHelper.Comandos;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;

namespace FenteDex.Client.Controllers
{
    public class BalancaHandlerController : BaseController
    {
        /// <summary>
        /// Set anew by each GetPeso call, which disposes it before returning; no other member reads
        /// it.
        /// </summary>
        private ComunicacaoSerial<Toledo> _comunicacao;

        public BalancaHandlerController()
        {
            // Loads the settings at construction so that the port, server path and load folder are
            // read before any action runs.
            ClientSettings.Load();
        }

        /// <summary>
        /// Builds one record per product, joined by \n with none after the last record. Each record
        /// holds the department padded to 2, a literal 0, the code padded to 6, the price to 6, the
        /// shelf days to 3 and the description to 25, then 25 blanks and 88 zero digits, 156
        /// characters in all. For department "1", code "123", PVU "250" and 7 days, a record starts
        /// "010000123000250007". PadLeft and PadRight do not cut longer values, so a longer value
        /// shifts every later field.
        /// </summary>
        private string GeraCargaMGV6(List<CargaBalancaProduto> produtos)
        {
            var gSb = new StringBuilder();
            foreach (var x in produtos)
            {
                if (gSb.Length > 0) { gSb.Append("\n"); }
                gSb.Append(x.CodigoDepartamento.Trim().PadLeft(2, '0'));
                gSb.Append("0");
                gSb.Append(x.Codigo.Trim().PadLeft(6, '0'));
                gSb.Append(x.PVU.Trim().PadLeft(6, '0'));
                // A null ValidadeDias becomes "000"; 7 becomes "007".
                gSb.Append((x.ValidadeDias != null) ? x.ValidadeDias.Value.ToString("000") : "000");
                gSb.Append(x.Descricao.Trim().PadRight(25, ' '));
                gSb.Append(new string(' ', 25));
                gSb.Append(new string('0', 6));
                gSb.Append(new string('0', 4));
                gSb.Append(new string('0', 6));
                gSb.Append(new string('0', 1));
                gSb.Append(new string('0', 1));
                gSb.Append(new string('0', 4));
                gSb.Append(new string('0', 12));
                gSb.Append(new string('0', 11));
                gSb.Append(new string('0', 1));
                gSb.Append(new string('0', 4));
                gSb.Append(new string('0', 4));
                gSb.Append(new string('0', 4));
                gSb.Append(new string('0', 4));
                gSb.Append(new string('0', 4));
                gSb.Append(new string('0', 4));
                gSb.Append(new string('0', 12));
                gSb.Append(new string('0', 6));
            }
            var content = gSb.ToString();
            if (content.EndsWith(Environment.NewLine))
            {
                content = content.Remove(content.Length - 1, 1);
            }
            return content.Trim();
        }

        private CargaBalancaInfo GetCargaInfo(string empresaid)
        {
            var apibaseurl = "/api/produtos/";
            // Sends the token set by RequestGenerateLoad, so it has to run after TryRetrieveToken.
            return RestHelper.DoRequest<CargaBalancaInfo>(ClientSettings.CaminhoServidor, apibaseurl, "getcargabalancainfo/", null, token, false, new KeyValuePair<string, string>("EmpresaId", empresaid));
        }

        private void WriteFile(string fileName, string content)
        {
            // Deletes any existing file of the same name first, so each load fully replaces the
            // previous one. WriteLine then adds a line terminator after the last record.
            var file = new System.IO.FileInfo(System.IO.Path.Combine(ClientSettings.CargaBalanca_Caminho, fileName));
            if (file.Exists)
            {
                file.Delete();
            }
            using (var sw = file.CreateText())
            {
                sw.WriteLine(content);
            }
        }

        [HttpGet]
        public HttpResponseMessage GetPeso()
        {
            try
            {
                // With no port configured, the endpoint answers 200 with an empty string rather
                // than an error.
                if (string.IsNullOrEmpty(ClientSettings.BalancaPorta))
                {
                    return Request.CreateResponse(HttpStatusCode.OK, string.Empty);
                }
                // Opens the port at 2400 baud, 8 data bits, no parity and one stop bit for this
                // single reading. The finally block disposes it even when GetPeso throws, and the
                // outer catch turns that exception into a 500.
                this._comunicacao = new ComunicacaoSerial<Toledo>(ClientSettings.BalancaPorta, 2400, Parity.None, 8, StopBits.One);
                try
                {
                    var value = this._comunicacao.GetPeso();
                    return Request.CreateResponse(HttpStatusCode.OK, value);
                }
                finally
                {
                    this._comunicacao.Dispose();
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [HttpPost]
        public HttpResponseMessage RequestGenerateLoad()
        {
            try
            {
                // The token goes into the inherited field that GetCargaInfo sends.
                if (Request.TryRetrieveToken(out this.token))
                {
                    var empresaid = Request.Headers.TryGetValue<string>("EmpresaId");
                    var cargaArquivo = "";
                    var cargaArquivoNome = "";
                    var cargainfo = GetCargaInfo(empresaid);
                    // MGV5 and MGV6 both use the MGV6 layout and the file name Itensmgv.txt; only
                    // these two types generate content.
                    switch (cargainfo.TipoArquivo)
                    {
                        case "MGV5":
                        case "MGV6":
                            cargaArquivo = GeraCargaMGV6(cargainfo.Produtos.ToList());
                            cargaArquivoNome = "Itensmgv.txt";
                            break;
                        default:
                            break;
                    }
                    WriteFile(cargaArquivoNome, cargaArquivo);
                    return Request.CreateResponse(HttpStatusCode.OK, true);
                }
                else
                {
                    throw new Exception("Não foi possível obter o token de autênticação");
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
    }
}
