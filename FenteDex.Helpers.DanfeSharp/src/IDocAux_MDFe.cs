/*
 * Builds the printed auxiliary document for an electronic cargo manifest. ReadXml deserializes the
 * processed XML into an MDFeProc_Root, and the nested MDFe_ReadXml copies it into a
 * DanfeViewModel: protocol, events, identification, issuer, totals, insurance text, the listed
 * fiscal documents and road modal data. Bloco_Todos then turns that view model into an ordered
 * list of page blocks, and Bloco_Produtos supplies the document table that can run across pages.
 * ReadXml must produce the view model first, because every block reads Vm_MDFe in its constructor.
 * All blocks built by one instance share the style of the lazily created BaseDoc.
 */
using org.pdfclown.documents;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Blocos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Elementos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo;
using FenteDex.BaseModels.Leiautes.MDFe;
using FenteDex.Library.Extensions;


namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    /// <summary>
    /// IDocAux implementation for the manifest: only portrait orientation is offered, there is no
    /// receipt stub, and the event element is not supported.
    /// </summary>
    public class IDocAux_MDFe : IDocAux
    {
        #region Constantes

        private const string Modelo = "58";
        /// <summary>
        /// Interpolated into the consultation sentence printed under the access key in the
        /// identification block.
        /// </summary>
        private const string UrlSiteMDFe = "https://dfe-portal.svrs.rs.gov.br/MDFE/Consulta";

        #endregion Constantes

        #region Atributos

        /// <summary>
        /// Stays null until BaseDoc is first read, which then creates and caches it.
        /// </summary>
        private BaseDocAux _BaseDoc;

        #endregion Atributos

        #region Propriedades

        /// <summary>
        /// Returns a new list on every read. Bloco_Todos checks the view model's orientation
        /// against it and rejects anything other than Retrato.
        /// </summary>
        public List<Orientacao> OrientacaosDisponiveis
        {
            get { return new List<Orientacao> { Orientacao.Retrato }; }
        }

        /// <summary>
        /// Returns a new list on every read, holding the two XML statuses this document type
        /// accepts.
        /// </summary>
        public List<StatusXML> XmlsDisponiveis
        {
            get { return new List<StatusXML> { StatusXML.Autorizacao, StatusXML.Evento }; }
        }

        // O Manifesto de documentoa fiscais Eletronicos esta descatado por padrão o Logo da marca
        public BaseDocAux BaseDoc
        {
            // Built with false on first access and reused afterwards, so every block created
            // through this instance gets the same EstiloPadrao object.
            get { if (_BaseDoc == null) _BaseDoc = new BaseDocAux(false); return _BaseDoc; }
        }

        /// <summary>
        /// Always false; it agrees with Bloco_Eventos, which throws instead of building an event
        /// element.
        /// </summary>
        public Boolean IsExist_Evento
        {
            get { return false; }
        }

        #endregion Propriedades

        #region Construtor

        /// <summary>
        /// Leaves the style holder unset so that it is created on the first BaseDoc access.
        /// </summary>
        public IDocAux_MDFe()
        {
            this._BaseDoc = null;
        }

        #endregion

        #region Blocos

        /// <summary>
        /// Orders the blocks for one manifest. Identification and modal summary come first, then
        /// the road tables that have data, then observations and insurance. For example, a road
        /// manifest with one vehicle, one driver and no tolls or contractors yields identification,
        /// modal, vehicles, conductors, observations and insurance, which is six blocks.
        /// </summary>
        public List<BlocoBase> Bloco_Todos(DanfeViewModel viewModel)
        {
            // Precondition: the view model's orientation must be in OrientacaosDisponiveis,
            // otherwise InvalidOperationException stops the build before any block is created.
            if (this.OrientacaosDisponiveis.Contains(viewModel.Orientacao) == false)
                throw new InvalidOperationException("Orientação de Documento Auxiliar não existente para essa modalidade MDFe!");

            var result = new List<BlocoBase>
            {
                 Utils.AdicionarBloco<MDFe_BlocoIdentificacao>(viewModel, BaseDoc.EstiloPadrao)
                ,Utils.AdicionarBloco<MDFe_BlocoModal>(viewModel, BaseDoc.EstiloPadrao)
            };

            // IdModal is parsed as an integer, so a non-numeric value throws FormatException here.
            // Every value other than 2, 3 and 4, including 1, takes the road branch.
            switch (int.Parse(viewModel.Vm_MDFe.IdModal))
            {
                // The air, waterway and rail cases add no blocks of their own between the modal
                // summary and the observations.
                case 2: // Aero
                    break;
                case 3: //Aquaviario
                    break;
                case 4: //Ferroviario
                    break;
                // Each road list gets its own block only when it has items, so a manifest without
                // tolls prints no toll table. The conductor list also holds the vehicle owners
                // added by Modal_Rodoviario.
                default: // Rodoviario
                    if (viewModel.Vm_MDFe.Modal_Rodoviario_Veiculos.Any())
                        result.Add(Utils.AdicionarBloco<MDFe_BlocoModal_Rodoviario_Veiculos>(viewModel, BaseDoc.EstiloPadrao));

                    if (viewModel.Vm_MDFe.Modal_Rodoviario_Condutores.Any())
                        result.Add(Utils.AdicionarBloco<MDFe_BlocoModal_Rodoviario_Condutor>(viewModel, BaseDoc.EstiloPadrao));

                    if (viewModel.Vm_MDFe.Modal_Rodoviario_Contratantes.Any())
                        result.Add(Utils.AdicionarBloco<MDFe_BlocoModal_Rodoviario_Contratantes>(viewModel, BaseDoc.EstiloPadrao));

                    if (viewModel.Vm_MDFe.Modal_Rodoviario_Pedagios.Any())
                        result.Add(Utils.AdicionarBloco<MDFe_BlocoModal_Rodoviario_Pedagios>(viewModel, BaseDoc.EstiloPadrao));
                    break;
            }

            // Observations and insurance are always appended, even when empty; their constructors
            // then print a fallback sentence instead of blank text.
            result.Add(Utils.AdicionarBloco<MDFe_BlocoDadosObservacoes>(viewModel, BaseDoc.EstiloPadrao));

            result.Add(Utils.AdicionarBloco<MDFe_BlocoDadosSeguradora>(viewModel, BaseDoc.EstiloPadrao));

            return result;
        }

        /// <summary>
        /// Returns null, so the manifest has no receipt stub block.
        /// </summary>
        public BlocoBase Bloco_Canhoto(DanfeViewModel viewModel)
        {
            return null;
        }

        /// <summary>
        /// The product slot is filled with the fiscal document table, which reports completion by
        /// its row count and can be drawn across several pages.
        /// </summary>
        public ElementoBase Bloco_Produtos(DanfeViewModel viewModel)
        {
            return new MDFe_BlocoTabelaDocumentos(viewModel, BaseDoc.EstiloPadrao);
        }

        /// <summary>
        /// Throws NotSupportedException; callers are expected to consult IsExist_Evento, which is
        /// false, before asking for it.
        /// </summary>
        public ElementoBase Bloco_Eventos(DanfeViewModel viewModel)
        {
            throw new NotSupportedException();
        }

        #endregion Blocos

        #region Metodo ReadXML

        /// <summary>
        /// Deserializes the processed manifest XML and hands the root to a fresh MDFe_ReadXml.
        /// Deserialization failures propagate to the caller.
        /// </summary>
        public DanfeViewModel ReadXml(String xml)
        {
            var NFeProc = Utils.UnSerializer<MDFeProc_Root>(xml);

            return new MDFe_ReadXml().ReadXml(NFeProc);
        }

        #endregion Metodo ReadXML

        #region Classes

        /// <summary>
        /// Stateless mapper from the deserialized manifest root to the view model that the blocks
        /// in this class read.
        /// </summary>
        private class MDFe_ReadXml
        {
            /// <summary>
            /// Fills a new view model in a fixed order: protocol, events, identification, issuer
            /// and dates, totals, QR code URL, insurance text, document rows, and finally modal
            /// data. The modal switch reads IdModal, which is set earlier in this method.
            /// </summary>
            public DanfeViewModel ReadXml(MDFeProc_Root Documento)
            {
                var infMdfe = Documento.MDFe.Dados;

                var viewModel = new DanfeViewModel();

                // Only the first protocol entry is used; when the list is empty, Protocolo and
                // DataHoraRecebimento keep their defaults.
                if (Documento.Protocolo.Any())
                {
                    var protNFe = Documento.Protocolo.FirstOrDefault();

                    viewModel.Vm_MDFe.Protocolo = protNFe.infProt.Protocolo;
                    // DateTime.Parse uses the current culture, and a timestamp carrying an offset
                    // is converted to local time.
                    viewModel.Vm_MDFe.DataHoraRecebimento = DateTime.Parse(protNFe.infProt.DataRecebimento);

                    // Replaces the bare protocol number with "number - formatted receipt time".
                    // For example, protocol 123 received at a given time becomes "123 - " followed
                    // by that time formatted by Formatador.
                    viewModel.Vm_MDFe.Protocolo = string.Format(FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Formatador.Cultura, "{0} - {1}", viewModel.Vm_MDFe.Protocolo, FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Formatador.FormatarDataHora(viewModel.Vm_MDFe.DataHoraRecebimento));
                }

                // When there are no events, both flags keep their defaults. An event of type
                // 110111 sets IsCancelada and one of type 110112 sets IsEncerrado, and both can be
                // true at once.
                if (Documento.Eventos != null)
                {
                    viewModel.IsCancelada = Documento.Eventos.Any(a => a.Evento.infEvento.Tipo_Evento == "110111");
                    viewModel.IsEncerrado = Documento.Eventos.Any(a => a.Evento.infEvento.Tipo_Evento == "110112");
                }

                // Ambiente and TipoEmitente must be integer strings; int.Parse throws
                // FormatException on empty or non-numeric values.
                viewModel.TipoAmbiente = int.Parse(infMdfe.Identificacao.Ambiente);
                viewModel.TipoNF = int.Parse(infMdfe.Identificacao.TipoEmitente);
                viewModel.VersionXml = infMdfe.Versao;
                viewModel.Sistema = infMdfe.Identificacao.VersaoProcesso;

                // Drops the first four characters of Id, and the rest becomes the access key used
                // by the barcode and the key field. An Id shorter than four characters throws
                // ArgumentOutOfRangeException.
                viewModel.Vm_MDFe.ChaveAcesso = infMdfe.Id.Substring(4);
                viewModel.Vm_MDFe.Modelo = infMdfe.Identificacao.Modelo;
                // Serie and Numero must be numeric strings; long.Parse throws on empty input.
                viewModel.Vm_MDFe.Serie = long.Parse(infMdfe.Identificacao.Serie);
                viewModel.Vm_MDFe.Numero = long.Parse(infMdfe.Identificacao.Numero);
                viewModel.Vm_MDFe.UFCargamento = infMdfe.Identificacao.UfCarregamento;
                viewModel.Vm_MDFe.UFDescargamento = infMdfe.Identificacao.UfDescarregamento;
                viewModel.Vm_MDFe.Modal = infMdfe.Identificacao.NomeModalidade;
                // IdModal keeps the raw string; both Bloco_Todos and the switch at the end of this
                // method parse it again to choose a branch.
                viewModel.Vm_MDFe.IdModal = infMdfe.Identificacao.Modalidade;
                // Nothing else in this reader assigns Observacoes, so the observations block
                // receives an empty string here.
                viewModel.Vm_MDFe.Observacoes = String.Empty;
                // Starts empty so that the insurance loop below can append one line per entry with
                // +=.
                viewModel.Vm_MDFe.Seguros = String.Empty;


                // Copies the issuer before the totals; if Emitente is null, model.Emitente keeps
                // whatever the new view model holds.
                Emitente_From(viewModel.Vm_MDFe, infMdfe.Emitente);
                ExtrairDatas_DFe_From(viewModel.Vm_MDFe, infMdfe.Identificacao);
                // The XML value uses a point as decimal separator and is parsed with the invariant
                // culture, so a value like "1234.56" parses as 1234.56 regardless of the current
                // thread culture.
                viewModel.Vm_MDFe.PesoTotal = Double.Parse(infMdfe.Totalizacao.CargaTotal, System.Globalization.CultureInfo.InvariantCulture);
                // Same parsing as the weight above: "1500.00" is read with the invariant culture.
                viewModel.Vm_MDFe.ValorTotal = Double.Parse(infMdfe.Totalizacao.ValorCarga, System.Globalization.CultureInfo.InvariantCulture);

                //
                // Verifica se existe Url do QrCode
                //
                if (!string.IsNullOrEmpty(Documento.MDFe.InfSuplementar?.QrCode))
                    viewModel.Vm_MDFe.UrlConsultaQrCode = Documento.MDFe.InfSuplementar?.QrCode;

                //
                // Monta Tabela de Seguros
                //
                foreach (var item in infMdfe.Seguro)
                {
                    // Each insurance entry becomes one text line of up to four " | "-terminated
                    // segments. For example, a responsible party plus a policy gives "Resp: X
                    // [cnpj] | Apólice: 9 | ", which the trim below reduces to "Resp: X [cnpj] |
                    // Apólice: 9" plus a newline.
                    var builder = new StringBuilder();

                    // CNPJ and CPF are interpolated side by side, so whichever one is filled shows
                    // inside the brackets; a null part interpolates as nothing.
                    if (item.InformacaoResponsavel != null)
                        builder.Append($"Resp: {item.InformacaoResponsavel.ResponsavelSeguro} [{item.InformacaoResponsavel.Cnpj}{item.InformacaoResponsavel.Cpf}] | ");

                    if (item.InformacaoSeguradora != null)
                        builder.Append($"Seg: {item.InformacaoSeguradora.NomeSeguradora} [{item.InformacaoSeguradora.CNPJ}] | ");

                    // An empty or null policy number adds no segment at all, rather than an empty
                    // "Apólice:" label.
                    if (!String.IsNullOrEmpty(item.NumeroApolice))
                        builder.Append($"Apólice: {item.NumeroApolice} | ");

                    // All endorsement numbers go into one segment separated by "; ", for example
                    // "Averbação: 1; 2".
                    if (item.NumeroAverbacao != null && item.NumeroAverbacao.Any())
                        builder.Append($"Averbação: {String.Join("; ", item.NumeroAverbacao)} | ");

                    // Entries with none of the four parts add no line. Otherwise every segment
                    // ends with the three characters " | ", so removing the last three strips the
                    // final separator.
                    if (!String.IsNullOrEmpty(builder.ToString()))
                        // .Substring retira o o ultimo PIPE da string
                        viewModel.Vm_MDFe.Seguros += builder.ToString().Substring(0, builder.ToString().Length - 3) + Environment.NewLine;
                }


                // Each NF-e, CT-e and MDF-e key under every unloading municipality becomes one
                // table row. TipoDocumento carries "municipality code - name" and CpfCnpj carries
                // the kind label. MDFe_BlocoModal counts rows by those exact labels, so the labels
                // here and there must match.
                foreach (var item in infMdfe.InformacaoDocumentos.MunicipioDescarga)
                {
                    // Within one municipality, NF-e rows come first, then CT-e rows, then MDF-e
                    // rows, and the table prints them in that order.
                    foreach (var item2 in item.Nfes)
                        viewModel.Vm_MDFe.Documentos.Add(new DocumentoViewModel
                        {
                            TipoDocumento = $"{item.Codigo} - {item.Nome}",
                            CpfCnpj = "NFe",
                            SerieNumeroDoc = item2.ChaveAcesso
                        });

                    foreach (var item2 in item.CTes)
                        viewModel.Vm_MDFe.Documentos.Add(new DocumentoViewModel
                        {
                            TipoDocumento = $"{item.Codigo} - {item.Nome}",
                            CpfCnpj = "CTe",
                            SerieNumeroDoc = item2.ChaveAcesso
                        });

                    foreach (var item2 in item.Mdfes)
                        viewModel.Vm_MDFe.Documentos.Add(new DocumentoViewModel
                        {
                            TipoDocumento = $"{item.Codigo} - {item.Nome}",
                            CpfCnpj = "MDFe",
                            SerieNumeroDoc = item2.ChaveAcesso
                        });
                }
                //
                // Monta Dados dos Modais
                //
                switch (int.Parse(viewModel.Vm_MDFe.IdModal))
                {
                    // Uses the same integer mapping as Bloco_Todos, so the road lists are filled
                    // only for manifests whose blocks will read them. The default branch covers
                    // every code except 2, 3 and 4.
                    case 2: // Aero
                        this.Modal_Aero(viewModel.Vm_MDFe, infMdfe.InformacaoModal);
                        break;
                    case 3: //Aquaviario
                        this.Modal_Aquaviario(viewModel.Vm_MDFe, infMdfe.InformacaoModal);
                        break;
                    case 4: //Ferroviario
                        this.Modal_Ferroviario(viewModel.Vm_MDFe, infMdfe.InformacaoModal);
                        break;
                    default: // Rodoviario
                        this.Modal_Rodoviario(viewModel.Vm_MDFe, infMdfe.InformacaoModal);
                        break;
                }

                // The returned view model is what Bloco_Todos and Bloco_Produtos receive from the
                // caller.
                return viewModel;
            }

            /// <summary>
            /// A null issuer leaves model.Emitente untouched. Otherwise the CNPJ is preferred over
            /// the CPF when it is not blank, Email is set empty, and the address fields are copied
            /// only when an address exists.
            /// </summary>
            private void Emitente_From(vm_MDFe model, Emitente entidade)
            {
                if (entidade != null)
                {
                    model.Emitente = new EmpresaViewModel
                    {
                        RazaoSocial = entidade.RazaoSocial,
                        CnpjCpf = !string.IsNullOrWhiteSpace(entidade.Cnpj) ? entidade.Cnpj : entidade.Cpf,
                        Ie = entidade.InscricaoEstadual,
                        Email = string.Empty
                    };

                    var enderEmit = entidade.Endereco;

                    if (enderEmit != null)
                    {
                        model.Emitente.EnderecoLogadrouro = enderEmit.Logradouro;
                        model.Emitente.EnderecoNumero = enderEmit.Numero;
                        model.Emitente.EnderecoBairro = enderEmit.Bairro;
                        model.Emitente.Municipio = enderEmit.NomeMunicipio;
                        model.Emitente.EnderecoUf = enderEmit.Uf;
                        model.Emitente.EnderecoCep = enderEmit.Cep;
                        model.Emitente.Telefone = enderEmit.Telefone;
                    }
                }
            }

            /// <summary>
            /// Assigns the issue time only when the string is non-empty; otherwise DataHoraEmissao
            /// keeps its default and is printed as such in the identification block.
            /// </summary>
            private void ExtrairDatas_DFe_From(vm_MDFe model, Identificacao infMdfe)
            {
                if (!string.IsNullOrEmpty(infMdfe.DataHoraEmissao))
                    model.DataHoraEmissao = DateTime.Parse(infMdfe.DataHoraEmissao);
            }

            /// <summary>
            /// Fills four lists from the road modal data. Rows are added in this order: trailer,
            /// trailer owner, traction vehicle, its drivers, traction owner, then tolls and
            /// contractors. Drivers and owners share the conductor list and are told apart by the
            /// label placed in NomeFantasia.
            /// </summary>
            private void Modal_Rodoviario(vm_MDFe data, InformacoesModal modal)
            {
                // ModalTransporte must be a ModalRodoviario; with any other type the as cast gives
                // null and the next member access throws NullReferenceException.
                var data_rod = modal.ModalTransporte as ModalRodoviario;

                if (data_rod.VeiculoReboque != null)
                {
                    var veiculo = new TransportadoraViewModel
                    {
                        TipoVeiculo = "Reboque",
                        Placa = data_rod.VeiculoReboque.Placa
                    };

                    // The agency RNTRC is read once per vehicle, so trailer and traction show the
                    // same code; when it is empty, CodigoAntt keeps its default.
                    if (!string.IsNullOrEmpty(data_rod.InfAgenciaReguladora?.RNTRC))
                        veiculo.CodigoAntt = data_rod.InfAgenciaReguladora?.RNTRC;

                    data.Modal_Rodoviario_Veiculos.Add(veiculo);

                    // The owner's CNPJ and CPF are concatenated so that whichever one is present
                    // fills CnpjCpf.
                    if (data_rod.VeiculoReboque.Proprietarios != null)
                    {
                        data.Modal_Rodoviario_Condutores.Add(new EmpresaViewModel
                        {
                            NomeFantasia = "Proprietario",
                            RazaoSocial = data_rod.VeiculoReboque.Proprietarios.RazaoSocialOuNomeProp,
                            CnpjCpf = data_rod.VeiculoReboque.Proprietarios.Cnpj + data_rod.VeiculoReboque.Proprietarios.Cpf
                        });
                    }
                }

                // The traction vehicle is added after the trailer, so a manifest with both lists
                // the trailer first.
                if (data_rod.VeiculoTracao != null)
                {
                    var veiculo = new TransportadoraViewModel
                    {
                        TipoVeiculo = "Tração",
                        Placa = data_rod.VeiculoTracao.Placa
                    };

                    if (!string.IsNullOrEmpty(data_rod.InfAgenciaReguladora?.RNTRC))
                        veiculo.CodigoAntt = data_rod.InfAgenciaReguladora?.RNTRC;

                    data.Modal_Rodoviario_Veiculos.Add(veiculo);

                    // One row per driver, using only the CPF; the driver rows sit between the
                    // trailer owner and the traction owner.
                    foreach (var item in data_rod.VeiculoTracao.Condutor)
                    {
                        data.Modal_Rodoviario_Condutores.Add(new EmpresaViewModel
                        {
                            NomeFantasia = "Condutor",
                            RazaoSocial = item.NomeCondutor,
                            CnpjCpf = item.Cpf
                        });
                    }

                    if (data_rod.VeiculoTracao.Proprietarios != null)
                    {
                        data.Modal_Rodoviario_Condutores.Add(new EmpresaViewModel
                        {
                            NomeFantasia = "Proprietario",
                            RazaoSocial = data_rod.VeiculoTracao.Proprietarios.RazaoSocialOuNomeProp,
                            CnpjCpf = data_rod.VeiculoTracao.Proprietarios.Cnpj + data_rod.VeiculoTracao.Proprietarios.Cpf
                        });
                    }
                }

                // Each toll voucher device becomes a row that reuses EmpresaViewModel fields.
                // CnpjCpf holds the payer's CNPJ or CPF, Ie holds the supplier CNPJ, and CRT holds
                // the receipt number, which is how MDFe_BlocoModal_Rodoviario_Pedagios reads them
                // back.
                if (data_rod.InfAgenciaReguladora?.ValePedagio != null)
                {
                    foreach (var item in data_rod.InfAgenciaReguladora.ValePedagio.disp)
                    {
                        data.Modal_Rodoviario_Pedagios.Add(new EmpresaViewModel
                        {
                            CnpjCpf = item.CnpjPagamento + item.CpfPagamento,
                            Ie = item.CnpjFornecedora,
                            CRT = item.NumeroComprovanteCompra
                        });
                    }
                }

                // Each contracting party keeps only its document, built from CNPJ and CPF
                // concatenated.
                if (data_rod.InfAgenciaReguladora != null)
                {
                    foreach (var item in data_rod.InfAgenciaReguladora.InfContratante)
                    {
                        data.Modal_Rodoviario_Contratantes.Add(new EmpresaViewModel
                        {
                            CnpjCpf = item.Cnpj + item.Cpf
                        });
                    }
                }
            }

            private void Modal_Aero(vm_MDFe model, InformacoesModal modal)
            {
                var data_rod = modal.ModalTransporte as ModalRodoviario;
            }

            private void Modal_Aquaviario(vm_MDFe model, InformacoesModal modal)
            {
                var data_rod = modal.ModalTransporte as ModalRodoviario;
            }

            private void Modal_Ferroviario(vm_MDFe model, InformacoesModal modal)
            {
                var data_rod = modal.ModalTransporte as ModalRodoviario;
            }
        }

        /// <summary>
        /// Top block repeated on every page, laid out as three columns side by side. The issuer
        /// column holds identity, UF line and protocol. The middle column holds the title, the
        /// model line, the barcode, the access key and the consultation text. The third column
        /// holds the QR code.
        /// </summary>
        private class MDFe_BlocoIdentificacao : BlocoBase
        {
            /// <summary>
            /// AlturaLinha1 is the height shared by the barcode group and the side of the QR image.
            /// </summary>
            public const float LarguraCampoChaveNFe = 93f, AlturaLinha1 = 30;
            MDFe_NumeroEmitente idMDFe;
            MDFe_IdentificacaoEmitente idEmitente;
            public override PosicaoBloco Posicao
            {
                get { return PosicaoBloco.Topo; }
            }
            public override Boolean VisivelSomentePrimeiraPagina
            {
                get { return false; }
            }
            /// <summary>
            /// Delegates to idMDFe, which sets its rectangle only while drawing, so the value is
            /// meaningful only after the block has been drawn.
            /// </summary>
            public override RectangleF? RetanguloNumeroFolhas
            {
                get { return idMDFe.RetanguloNumeroFolhas; }
            }
            /// <summary>
            /// Builds all child elements with fixed heights first; the issuer and QR heights are
            /// then derived from them so that the three columns line up.
            /// </summary>
            public MDFe_BlocoIdentificacao(DanfeViewModel viewModel, Estilo estilo)
                : base(viewModel, estilo)
            {
                idEmitente = new MDFe_IdentificacaoEmitente(Estilo, ViewModel);
                idMDFe = new MDFe_NumeroEmitente(Estilo, ViewModel)
                {
                    Height = 8f
                };

                var textoConsulta = new TextoSimples(Estilo, $"Consulta de autenticidade no portal nacional do MDF-e {IDocAux_MDFe.UrlSiteMDFe} ou no site da Sefaz Autorizadora")
                {
                    Height = (6.75f / 1),
                    AlinhamentoHorizontal = AlinhamentoHorizontal.Centro,
                    AlinhamentoVertical = AlinhamentoVertical.Centro,
                    TamanhoFonte = 7f,
                };

                var campoChaveAcesso = new Campo("Chave de Acesso", Formatador.FormatarChaveAcesso(viewModel.Vm_MDFe.ChaveAcesso), Estilo, AlinhamentoHorizontal.Centro)
                {
                    Height = 6.75f
                };

                    // Takes the height left in the 30-unit budget after the consultation text and
                    // the key field: 30 - 6.75 - 6.75 = 16.5.
                    var barcode128 = new Barcode128C(viewModel.Vm_MDFe.ChaveAcesso, Estilo, 75f)
                    {
                        Height = AlturaLinha1 - textoConsulta.Height - campoChaveAcesso.Height
                    };

                var campoModelo = new Campo("Modelo", viewModel.Vm_MDFe.Modelo, Estilo, AlinhamentoHorizontal.Centro);
                var campoSerie = new Campo("Serie", viewModel.Vm_MDFe.Serie.ToString(), Estilo, AlinhamentoHorizontal.Centro);
                var campoNumero = new Campo("Numero", viewModel.Vm_MDFe.Numero.ToString(), Estilo, AlinhamentoHorizontal.Centro);
                var campoFolha = new Campo("Folha", "", Estilo, AlinhamentoHorizontal.Centro);
                var campoDataHoraEmissao = new Campo("Data e Hora Emissao",  Formatador.FormatarDataHora(viewModel.Vm_MDFe.DataHoraEmissao), Estilo, AlinhamentoHorizontal.Centro);

                var linhaIdModelo = new FlexibleLine { Height = 6.75f }
                    .ComElemento(campoModelo)
                    .ComElemento(campoSerie)
                    .ComElemento(campoNumero)
                    .ComElemento(campoFolha)
                    .ComElemento(campoDataHoraEmissao)
                    .ComLarguras(14.3f, 12.9f, 19f, 13f, 0);

                var dadosBarcode = new VerticalStack();
                dadosBarcode.Add(idMDFe, linhaIdModelo, barcode128, campoChaveAcesso, textoConsulta);

                // Linha Protocolo
                var linhaProtocolo = new LinhaCampos(Estilo) { Height = 6.75f }
                    .ComCampo("Protocolo de autorização", viewModel.Vm_MDFe.Protocolo, AlinhamentoHorizontal.Centro)
                    .ComLarguras(0);


                // Criando o Campo UF Carg
                var campoUFCarregamento = new Campo("UF Carg.", viewModel.Vm_MDFe.UFCargamento, Estilo, AlinhamentoHorizontal.Centro);

                // Criando o Campo UF Desc
                var campoUFDescarregamento = new Campo("UF Desc.",  viewModel.Vm_MDFe.UFDescargamento, Estilo, AlinhamentoHorizontal.Centro);



                var linhaUF = new FlexibleLine { Height = 6.75f }
                    .ComElemento(campoUFCarregamento)
                    .ComElemento(campoUFDescarregamento)
                    .ComLarguras(50, 0);

                // The issuer box takes 8 + 6.75 + 16.5 = 31.25. With the two 6.75 lines below it,
                // its column sums to 44.75, the same as the barcode column.
                idEmitente.Height = idMDFe.Height + linhaIdModelo.Height + barcode128.Height;

                var colunaEmitente = new VerticalStack();
                colunaEmitente.Add(idEmitente, linhaUF, linhaProtocolo);

                // Gives the QR column the issuer column's height so all three columns share one
                // row height.
                var linhaQrCode = new FlexibleLine { Height = colunaEmitente.Height }
                    .ComElemento(new MDFe_QrCode (viewModel.Vm_MDFe.UrlConsultaQrCode, Estilo))
                    .ComLarguras(0);

                // The 39 and 16 widths fix the barcode and QR columns, and the issuer column is
                // given 0.
                this.MainVerticalStack.Add(new FlexibleLine { Height = colunaEmitente.Height }
                    .ComElemento(colunaEmitente)
                    .ComElemento(dadosBarcode)
                    .ComElemento(linhaQrCode)
                    .ComLarguras(0, 39, 16));
            }
            /// <summary>
            /// Draws the issuer identity inside its box: an optional square logo at the left, then
            /// names and address aligned to the top, and CNPJ and IE aligned to the base of the
            /// same rectangle.
            /// </summary>
            private class MDFe_IdentificacaoEmitente : ElementoBase
            {
                public DanfeViewModel ViewModel { get; private set; }

                public MDFe_IdentificacaoEmitente(Estilo estilo, DanfeViewModel viewModel)
                    : base(estilo)
                {
                    this.ViewModel = viewModel;
                }

                public override void Draw(Gfx gfx, Boolean PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    var retangle = this.BoundingBox.InflatedRetangle(0.75f);
                    var FonteNomeFantasia = this.Estilo.CriarFonteNegrito(12f);
                    var FonteRazao = this.Estilo.CriarFonteNegrito(8f);
                    var FonteEndereco = this.Estilo.CriarFonteRegular(8f);

                    // The logo is drawn as a square whose side is the box height, and that width
                    // is cut from the left so the text starts after it.
                    if (ViewModel.LogoMarca != null)
                    {
                        var rlogo = new RectangleF(retangle.X, retangle.Y, retangle.Height, retangle.Height);
                        retangle = retangle.CutLeft(retangle.Height);

                        gfx.ShowXObject(ViewModel.LogoMarca, rlogo);
                    }

                    //Nome Fantasia e Razao Social
                    var EmitenteStack = new TextStack(retangle) { LineHeightScale = 1f };

                    // Trade name and company name are wrapped at 35 characters and split on
                    // newlines, so each piece becomes its own centered line in its own font size.
                    foreach (var item in Formatador.ToLineBreaks(Formatador.ToUpperFirstLetter(ViewModel.Vm_MDFe.Emitente.NomeFantasia), 35).Split(new Char[] { '\n' }))
                    {
                        EmitenteStack.AddLine(item, FonteNomeFantasia);
                    }

                    foreach (var item in Formatador.ToLineBreaks(Formatador.ToUpperFirstLetter(ViewModel.Vm_MDFe.Emitente.RazaoSocial), 35).Split(new Char[] { '\n' }))
                    {
                        EmitenteStack.AddLine(item, FonteRazao);
                    }
                    // Endereco do Emitente
                    EmitenteStack
                        .AddLine(ViewModel.Vm_MDFe.Emitente.EnderecoLinha1.Trim(), FonteEndereco)
                        .AddLine(ViewModel.Vm_MDFe.Emitente.EnderecoLinha2.Trim(), FonteEndereco)
                        .AddLine(ViewModel.Vm_MDFe.Emitente.EnderecoLinha3.Trim(), FonteEndereco);

                    EmitenteStack.AlinhamentoHorizontal = AlinhamentoHorizontal.Centro;
                    EmitenteStack.AlinhamentoVertical = AlinhamentoVertical.Topo;
                    EmitenteStack.Draw(gfx, PossuiContorno, danfe);

                    //Cnpj, IE
                    var EmitenteStack2 = new TextStack(retangle) { LineHeightScale = 1f };
                    // Uses a second stack over the same rectangle aligned to the base, so these
                    // two lines sit at the bottom while the name and address stack stays at the
                    // top.
                    EmitenteStack2
                        .AddLine("CNPJ: " + Formatador.FormatarCpfCnpj(ViewModel.Vm_MDFe.Emitente.CnpjCpf.Trim()), FonteEndereco)
                        .AddLine("IE: " + Formatador.FormatarCpfCnpj(ViewModel.Vm_MDFe.Emitente.Ie.Trim()), FonteEndereco);

                    EmitenteStack2.AlinhamentoHorizontal = AlinhamentoHorizontal.Centro;
                    EmitenteStack2.AlinhamentoVertical = AlinhamentoVertical.Base;
                    EmitenteStack2.Draw(gfx, PossuiContorno, danfe);
                }
            }
            /// <summary>
            /// Draws the document title and subtitle at the top of the barcode column and records
            /// during Draw where the page number should go.
            /// </summary>
            private class MDFe_NumeroEmitente : ElementoBase
            {
                public RectangleF RetanguloNumeroFolhas { get; private set; }
                public DanfeViewModel ViewModel { get; private set; }

                public MDFe_NumeroEmitente(Estilo estilo, DanfeViewModel viewModel)
                    : base(estilo)
                {
                    this.ViewModel = viewModel;
                }

                public override void Draw(Gfx gfx, Boolean PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    var retangle = this.BoundingBox.InflatedRetangle(1f, 0.5f, 2.5f);
                    var retangleTexto = retangle;
                    var Font = this.Estilo.CriarFonteNegrito(12f);
                    var h = Font.AlturaLinha;
                    gfx.DrawString("DAMDFE", retangleTexto, Font, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Topo);

                    // Moves the text area down by one title line plus 0.5 so the subtitle starts
                    // below "DAMDFE".
                    retangleTexto = retangleTexto.CutTop(h + 0.5f);
                    var fonteSubtitulo = this.Estilo.CriarFonteRegular(7f);
                    var msg = new TextStack(retangleTexto) { AlinhamentoVertical = AlinhamentoVertical.Topo };
                    msg.AddLine("Documento Auxiliar de Manifesto de Documentos Fiscais", fonteSubtitulo);
                    msg.Draw(gfx, PossuiContorno, danfe);
                    // Computed only here, from the drawn rectangle and the page-number font's line
                    // height; the block's RetanguloNumeroFolhas property exposes it to the page
                    // numbering.
                    this.RetanguloNumeroFolhas = new RectangleF(retangle.Left + 1.5f, retangle.Bottom - Estilo.FonteNumeroFolhas.AlturaLinha + retangle.Height, retangle.Width, Estilo.FonteNumeroFolhas.AlturaLinha);
                }
            }
            /// <summary>
            /// Draws the QR image when the URL is non-empty and the QrCode helper yields an image.
            /// The image is placed at offset 0.5, 6.5 inside the box, with a side of AlturaLinha1,
            /// which is 30.
            /// </summary>
            private class MDFe_QrCode : ElementoBase
            {
                public String Code { get; private set; }
                public MDFe_QrCode(String code, Estilo estilo)
                    : base(estilo)
                {
                    this.Code = code;
                }

                public override void Draw(FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics.Gfx gfx, Boolean PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    var retangle = this.BoundingBox.InflatedRetangle(0.75f);

                    if (!string.IsNullOrEmpty(Code))
                    {
                        var qrCode = new QrCode(this.Code, danfe, this.Estilo,  false);

                        if (qrCode.Logo != null)
                        {
                            var r = new RectangleF(retangle.X + 0.5f, retangle.Y + 6.5f, AlturaLinha1, AlturaLinha1);
                            retangle = retangle.CutLeft(0);

                            //Desenhar QrCode
                            gfx.ShowXObject(qrCode.Logo, r);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Bottom block on every page. It shows Observacoes, or "Carga sem observações" when that
        /// is empty, in a line whose height Utils.CalculeHeight derives from the text and 143,
        /// followed by the footer.
        /// </summary>
        private class MDFe_BlocoDadosObservacoes : BlocoBase
        {
            public override PosicaoBloco Posicao
            {
                get { return PosicaoBloco.Base; }
            }
            public override Boolean VisivelSomentePrimeiraPagina
            {
                get { return false; }
            }
            public override String Cabecalho
            {
                get { return "Observações"; }
            }

            public MDFe_BlocoDadosObservacoes(DanfeViewModel viewModel, Estilo estilo)
                : base(viewModel, estilo)
            {
                var texto = string.IsNullOrEmpty(viewModel.Vm_MDFe.Observacoes) ? "Carga sem observações" : viewModel.Vm_MDFe.Observacoes;

                var campo = new CampoMultilinha(string.Empty, texto, Estilo, AlinhamentoHorizontal.Esquerda);

                var linhaObservacoes = new FlexibleLine { Height = Utils.CalculeHeight(texto, 143) }.ComElemento(campo).ComLarguras(0);

                // The observation line is added before the footer, so the footer sits below the
                // text in the stack.
                this.MainVerticalStack.Add(linhaObservacoes);

                // Criar Rodape apenas para o Manifesto de Cargas
                this.MainVerticalStack.Add(Utils.CreateRodape(BoundingBox.InflatedRetangle(0.75f), this.Estilo.CriarFonteNegrito(6f)));
            }
            public override void Draw(Gfx gfx, Boolean PossuiContorno, Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);
            }
        }
        /// <summary>
        /// Bottom block on every page holding the insurance lines built by the reader, or "Carga
        /// sem seguros" when none were built; unlike the observations block it adds no footer.
        /// </summary>
        private class MDFe_BlocoDadosSeguradora : BlocoBase
        {
            public override PosicaoBloco Posicao
            {
                get { return PosicaoBloco.Base; }
            }
            public override Boolean VisivelSomentePrimeiraPagina
            {
                get { return false; }
            }
            public override String Cabecalho
            {
                get { return "Seguro"; }
            }

            public MDFe_BlocoDadosSeguradora(DanfeViewModel viewModel, Estilo estilo)
                : base(viewModel, estilo)
            {
                var texto = string.IsNullOrEmpty(viewModel.Vm_MDFe.Seguros) ? "Carga sem seguros" : viewModel.Vm_MDFe.Seguros;

                var campo = new CampoMultilinha(string.Empty, texto, Estilo, AlinhamentoHorizontal.Esquerda);

                var linhaSeguros = new FlexibleLine { Height = Utils.CalculeHeight(texto, 143) }.ComElemento(campo).ComLarguras(0);

                this.MainVerticalStack.Add(linhaSeguros);
            }
            public override void Draw(Gfx gfx, Boolean PossuiContorno, Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);
            }
        }
        /// <summary>
        /// Top summary row: the header names the modal text taken from the XML, and five equal
        /// columns of 20 show the document counts and totals.
        /// </summary>
        private class MDFe_BlocoModal : BlocoBase
        {
            public override PosicaoBloco Posicao
            {
                get { return PosicaoBloco.Topo; }
            }
            public override String Cabecalho
            {
                get { return "Modal " + ViewModel.Vm_MDFe.Modal + " de Carga"; }
            }

            public MDFe_BlocoModal(DanfeViewModel viewModel, Estilo estilo)
                : base(viewModel, estilo)
            {
                // Counts rows by the kind labels written into CpfCnpj by the reader; weight and
                // value are formatted with two decimal places.
                this.AdicionarLinhaCampos()
                    .ComCampo("Quantidade CT-e", ViewModel.Vm_MDFe.Documentos.Count(a=> a.CpfCnpj == "CTe").ToString(), AlinhamentoHorizontal.Centro)
                    .ComCampo("Quantidade NF-e", ViewModel.Vm_MDFe.Documentos.Count(a => a.CpfCnpj == "NFe").ToString(), AlinhamentoHorizontal.Centro)
                    .ComCampo("Quantidade MDF-e", ViewModel.Vm_MDFe.Documentos.Count(a => a.CpfCnpj == "MDFe").ToString(), AlinhamentoHorizontal.Centro)
                    .ComCampo("Peso Total (KG)", Formatador.FormatarCasaDecimal(ViewModel.Vm_MDFe.PesoTotal, 2), AlinhamentoHorizontal.Direita)
                    .ComCampo("Valor Total da Carga", Formatador.FormatarCasaDecimal(ViewModel.Vm_MDFe.ValorTotal, 2), AlinhamentoHorizontal.Direita)
                    .ComLarguras(20, 20, 20, 20, 20);

            }
        }
        /// <summary>
        /// Header row followed by one bold row per vehicle, with type, formatted plate and RNTRC
        /// code, all 4 units high.
        /// </summary>
        private class MDFe_BlocoModal_Rodoviario_Veiculos : BlocoBase
        {
            public override PosicaoBloco Posicao
            {
                get { return PosicaoBloco.Topo; }
            }
            public override String Cabecalho
            {
                get { return "Veiculo de tração e Reboque"; }
            }

            public MDFe_BlocoModal_Rodoviario_Veiculos(DanfeViewModel viewModel, Estilo estilo)
                : base(viewModel, estilo)
            {
                 MainVerticalStack.Add(
                     new FlexibleLine { Height = 4f }
                        .ComElemento(new CampoAlinhado(String.Empty, "Tipo de Veiculo", Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f })
                        .ComElemento(new CampoAlinhado(String.Empty, "Placa", Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f })
                        .ComElemento(new CampoAlinhado(String.Empty, "RNTC", Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f })
                        .ComLarguras(33.3f, 33.3f, 0)
                    );


                foreach (var item in viewModel.Vm_MDFe.Modal_Rodoviario_Veiculos)
                {
                    var tipoVeiculo = new CampoAlinhado(String.Empty, item.TipoVeiculo, Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f, IsNegrito = true };
                    var placa = new CampoAlinhado(String.Empty, Formatador.FormatarPlaca(item.Placa), Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f, IsNegrito = true };
                    var antt = new CampoAlinhado(String.Empty, item.CodigoAntt, Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f, IsNegrito = true };

                    MainVerticalStack.Add(new FlexibleLine { Height = 4f }
                        .ComElemento(tipoVeiculo)
                        .ComElemento(placa)
                        .ComElemento(antt)
                        .ComLarguras(33.3f, 33.3f, 0));
                }
            }
        }
        /// <summary>
        /// One bold row per entry of the conductor list. The Tipo column shows the label set by the
        /// reader (Condutor or Proprietario), and the document is formatted by ToCNPJorCPF.
        /// </summary>
        private class MDFe_BlocoModal_Rodoviario_Condutor : BlocoBase
        {
            public override PosicaoBloco Posicao
            {
                get { return PosicaoBloco.Topo; }
            }
            public override String Cabecalho
            {
                get { return "Condutor/Proprietario"; }
            }

            public MDFe_BlocoModal_Rodoviario_Condutor(DanfeViewModel viewModel, Estilo estilo)
                : base(viewModel, estilo)
            {
                MainVerticalStack.Add(
                     new FlexibleLine { Height = 4f }
                        .ComElemento(new CampoAlinhado(String.Empty, "Tipo", Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f })
                        .ComElemento(new CampoAlinhado(String.Empty, "CPF/CNPJ", Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f })
                        .ComElemento(new CampoAlinhado(String.Empty, "Nome/Razão Social", Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f })
                        .ComLarguras(15f, 15, 0)
                    );


                foreach (var item in viewModel.Vm_MDFe.Modal_Rodoviario_Condutores)
                {
                    var nomeFantasia = new CampoAlinhado(String.Empty, item.NomeFantasia, Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f, IsNegrito = true };
                    var cnpjcpf = new CampoAlinhado(String.Empty, item.CnpjCpf.ToCNPJorCPF(), Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f, IsNegrito = true };
                    var razao = new CampoAlinhado(String.Empty, item.RazaoSocial, Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f, IsNegrito = true };

                    MainVerticalStack.Add(new FlexibleLine { Height = 4f }
                        .ComElemento(nomeFantasia)
                        .ComElemento(cnpjcpf)
                        .ComElemento(razao)
                        .ComLarguras(15f, 15f, 0));
                }
            }
        }
        /// <summary>
        /// Single-column table with one bold row per contracting party, showing its formatted CNPJ
        /// or CPF.
        /// </summary>
        private class MDFe_BlocoModal_Rodoviario_Contratantes : BlocoBase
        {
            public override PosicaoBloco Posicao
            {
                get { return PosicaoBloco.Topo; }
            }
            public override String Cabecalho
            {
                get { return "Condutor/Proprietario"; }
            }

            public MDFe_BlocoModal_Rodoviario_Contratantes(DanfeViewModel viewModel, Estilo estilo)
                : base(viewModel, estilo)
            {
                MainVerticalStack.Add(
                     new FlexibleLine { Height = 4f }
                        .ComElemento(new CampoAlinhado(String.Empty, "CPF/CNPJ", Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f })
                        .ComLarguras(0)
                    );


                foreach (var item in viewModel.Vm_MDFe.Modal_Rodoviario_Contratantes)
                {
                    var cnpjcpf = new CampoAlinhado(String.Empty, item.CnpjCpf.ToCNPJorCPF(), Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f, IsNegrito = true };

                    MainVerticalStack.Add(new FlexibleLine { Height = 4f }
                        .ComElemento(cnpjcpf)
                        .ComLarguras(0));
                }
            }
        }
        /// <summary>
        /// Reads the toll rows back from the fields the reader reused: CnpjCpf is the payer, Ie is
        /// the supplier CNPJ, and CRT is the receipt number.
        /// </summary>
        private class MDFe_BlocoModal_Rodoviario_Pedagios : BlocoBase
        {
            public override PosicaoBloco Posicao
            {
                get { return PosicaoBloco.Topo; }
            }
            public override String Cabecalho
            {
                get { return "Vale Pedágio"; }
            }

            public MDFe_BlocoModal_Rodoviario_Pedagios(DanfeViewModel viewModel, Estilo estilo)
                : base(viewModel, estilo)
            {
                MainVerticalStack.Add(
                     new FlexibleLine { Height = 4f }
                        .ComElemento(new CampoAlinhado(String.Empty, "Responsavel CPF/CNPJ", Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f })
                        .ComElemento(new CampoAlinhado(String.Empty, "Fornecedor CNPJ", Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f })
                        .ComElemento(new CampoAlinhado(String.Empty, "N Comprovante", Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f })
                        .ComLarguras(15f, 15f, 0)
                    );


                foreach (var item in viewModel.Vm_MDFe.Modal_Rodoviario_Pedagios)
                {
                    var cnpjResp = new CampoAlinhado(String.Empty, item.CnpjCpf.ToCNPJorCPF(), Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f, IsNegrito = true };
                    var cnpjForn = new CampoAlinhado(String.Empty, item.Ie, Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f, IsNegrito = true };
                    var ComprovNum = new CampoAlinhado(String.Empty, item.CRT, Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Esquerda) { Height = 4f, IsNegrito = true };

                    MainVerticalStack.Add(new FlexibleLine { Height = 4f }
                        .ComElemento(cnpjResp)
                        .ComElemento(cnpjForn)
                        .ComElemento(ComprovNum)
                        .ComLarguras(33.3f, 33.3f, 0));
                }
            }
        }
        /// <summary>
        /// Table of the fiscal documents listed in the manifest, drawn under its own header. It
        /// reports itself complete once the table's current row reaches the number of documents.
        /// </summary>
        private class MDFe_BlocoTabelaDocumentos : ElementoBase
        {
            public CabecalhoBloco CabecalhoBloco { get; private set; }
            public override Blocos.Tabela Tabela { get; set; }
            public DanfeViewModel ViewModel { get; private set; }
            public RectangleF RetanguloTabela
            {
                // The table area is the bounding box minus the header height, so rows start just
                // below the header.
                get { return BoundingBox.CutTop(CabecalhoBloco.Height); }
            }
            public override Boolean CompletamenteDesenhada
            {
                // Compared with Documentos.Count, the same list whose items are added as rows in
                // the constructor.
                get { return Tabela.LinhaAtual == ViewModel.Vm_MDFe.Documentos.Count; }
            }
            public MDFe_BlocoTabelaDocumentos(DanfeViewModel viewModel, Estilo estilo)
                : base(estilo)
            {
                // The view model is required here because its orientation and document list drive
                // both the table and the completion check.
                if (viewModel == null)
                    throw new ArgumentNullException("viewModel");

                ViewModel = viewModel;
                // The flag passed to the table is whether the view model's orientation is one of
                // Utils.OrientacaoA4; Draw passes the same check.
                Tabela = new Blocos.Tabela(Utils.OrientacaoA4.Contains(ViewModel.Orientacao), Estilo);
                CabecalhoBloco = new CabecalhoBloco(Estilo, "Relação dos Documentos Fiscais Eletrônicos", AlinhamentoHorizontal.Esquerda);

              //                                          Width, AlinhamentoHorizontal
                Tabela.ComColuna(0f   , AlinhamentoHorizontal.Esquerda, 0, false, "Codigo IBGE - Cidade")
                      .ComColuna(10f  , AlinhamentoHorizontal.Centro,   0, false, "Tipo Documento")
                      .ComColuna(30f  , AlinhamentoHorizontal.Centro,   0, false, "Chave Acesso")
                  ;

                // Column widths are adjusted after all three columns are declared and before any
                // row is added.
                Tabela.AjustarLarguraColunas();

                // Each row gives, in column order, the municipality code and name, the document
                // kind label and the access key.
                foreach (var item in ViewModel.Vm_MDFe.Documentos)
                {
                    Tabela.AdicionarLinha(new List<String>
                        {
                                item.TipoDocumento
                               ,item.CpfCnpj
                               ,item.SerieNumeroDoc
                        }
                    ) ;
                }
            }
            /// <summary>
            /// Positions and sizes the table below the header area on each draw, then draws the
            /// header at the element's top-left corner with the full width.
            /// </summary>
            public override void Draw(Gfx gfx, Boolean PossuiContorno, Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);

                Tabela.SetPosition(RetanguloTabela.Location);
                Tabela.SetSize(RetanguloTabela.Size);
                Tabela.Draw(gfx, Utils.OrientacaoA4.Contains(ViewModel.Orientacao), danfe);

                CabecalhoBloco.SetPosition(X, Y);
                CabecalhoBloco.Width = Width;
                CabecalhoBloco.Draw(gfx, Utils.OrientacaoA4.Contains(ViewModel.Orientacao), danfe);
            }
        }
        #endregion Classes
    }
}
