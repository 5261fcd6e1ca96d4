/*
 * Handles system-level data: it merges records from incoming payloads into local tables, reads and
 * writes the system-information table with raw SQL, and edits appconfig.json in the application
 * base directory. HandlePayload decompresses a payload and either runs it as a delete command or
 * sends it by destination code to AddOrUpdatePayload, which bulk-merges the JSON into the matching
 * entity type. Several methods repeat one sequence: find appconfig.json, deserialize it into
 * AppConfig, parse AppId as a Guid, and look up the InformacoesDoSistema row with that Id through
 * ModelContext. Callers reach one shared instance through Instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.EFModel;
using FenteDex.EFModel.Migrations;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.DataObjects.DataTrack;
using FenteDex.Library.Extensions;
using Newtonsoft.Json;

namespace FenteDex.Repository.Sistema
{
	public class SistemaRepository : RepositoryCommom
	{
		/// <summary>
		/// The base class receives null here, and this is the constructor that the lazy Instance
		/// calls.
		/// </summary>
		public SistemaRepository() : base(null)
		{
		}

		/// <summary>
		/// The Lazy in _instance creates the repository on first access. Its default thread-safety
		/// mode builds only one instance, even when several threads read Instance at the same
		/// moment.
		/// </summary>
		public static SistemaRepository Instance
		{
			get { return _instance.Value; }
		}

		/// <summary>
		/// Inserir/atualizar informações que vem do AppHub
		/// estas informações são inseridas em minha ordem.
		/// </summary>
		/// <param name="jsonData">Json com dados selecionados, vem da propriedade Dados de Payload.</param>
		/// <returns>Retorna a quantidade de registros alterados.</returns>
		public int AddOrUpdatePayload<T>(string jsonData) where T : EntityBase
		{
			// Failures are logged with the inner exception and the outer message. The bare throw
			// then rethrows with the original stack trace, so the merge error reaches
			// HandlePayload's task.
			try
			{
				//retorna a quantidade de registros afetados.
				return JsonBulkMerge<T>(jsonData, true);
			}
			catch (Exception e)
			{
				Logger.Error(e.InnerException,e.Message);
				throw;
			}
		}

		/// <summary>
		/// Always returns true. Any failure in AddOrUpdate comes out as an exception, not a false
		/// result.
		/// </summary>
		public bool AtualizarConfiguracoes(InformacoesDoSistema data)
		{
			AddOrUpdate(data, null);

			return true;
		}

		public bool ApplyPendingUpdate(AppConfig config)
		{
			// Runs the database update with a fresh migrations Configuration and the given config.
			// It returns true unless UpdateDb throws.
			ModelContext.UpdateDb(new Configuration(), config);
			return true;
		}

		/// <summary>
		/// If no entity matches empresaId, nothing is changed and the method still returns true. A
		/// missing config file, an AppId that is not a Guid, or a missing system row throws
		/// instead.
		/// </summary>
		public bool GerarChaveConfiguracao(Guid empresaId)
		{
			var empresa = ModelContext.Entidades.FirstOrDefault(x => x.Id == empresaId);
			if (empresa != null)
			{
				var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
				var arquivoConfig = Path.Combine(baseDirectory, "appconfig.json");
				if (!File.Exists(arquivoConfig))
				{
					throw new Exception("Arquivo de configuração não identificado! (1)");
				}
				using (var sr = new StreamReader(arquivoConfig))
				{
					// The null check catches an empty file or a literal null, since
					// DeserializeObject returns null for both. Guid.Parse on the next line throws
					// FormatException when AppId is not a valid Guid.
					var config = JsonConvert.DeserializeObject<AppConfig>(sr.ReadToEnd()) ?? throw new Exception("Arquivo de configuração não identificado! (2)");
					var appid = Guid.Parse(config.AppId);
					var informacoesDoSistema = ModelContext.InformacoesDoSistema.FirstOrDefault(x => x.Id == appid) ?? throw new Exception("Chave do App não identificada");
					// The key is the entity's Codigo, Id and Nome joined with no separator, passed
					// through the Encrypt extension. For example, Codigo 12 and Nome "Loja" give
					// "12" + the Guid text + "Loja" before encryption.
					informacoesDoSistema.ChaveConfiguracao = string.Format("{0}{1}{2}", empresa.Codigo, empresa.Id, empresa.Nome).Encrypt();
					ModelContext.SaveChanges();
				}
			}
			//retornando sempre verdadeiro por hora
			return true;
		}

		public InformacoesDoSistema GetAppConfiguracaoIntegracao()
		{
			// Each column has an alias equal to a property name so the result maps by name. The
			// query has no WHERE clause, so it returns the first row the database yields.
			var sql =
				@"SELECT sis00_cloudapi CloudApi
	,sis00_cloudapisecret CloudApiSecret
	,sis00_dtk_modo DTK_Modo
	,sis00_dtk_publisherid DTK_PublisherId
	,sis00_dtk_queryfilter DTK_QueryFilter
	,sis00_dtk_subscriberid DTK_SubscriberId
	,sis00_dtk_tipo DTK_Tipo
	,sis00_evolutionapikey EvolutionApiKey
	,sis00_evolutionapiurl EvolutionApiUrl
FROM sis00_informacoesdosistema ";

			return QueryFirstOrDefault<InformacoesDoSistema>(sql, null);
		}

		public List<AssemblyVersion> GetAssemblyVersionSolution()
		{
			// Looks only at assemblies already loaded into the current AppDomain, so an assembly
			// that has not been loaded yet is left out. The match is on the start of the full
			// name.
			var versoesFenteDex = AppDomain.CurrentDomain.GetAssemblies()
				.Where(x => x.FullName.StartsWith("Evnobex") || x.FullName.StartsWith("Evnobex"));

			var versoes = new List<AssemblyVersion>();
			foreach (var item in versoesFenteDex)
			{
				// The name is upper-cased and the version is taken from the assembly name, not
				// from file version attributes.
				versoes.Add(new AssemblyVersion
				{
					Name = item.GetName().Name.ToUpper(),
					Version = item.GetName().Version.ToString()
				});
			}

			return versoes;
		}

		public EvolutionApiData GetEvolutionData()
		{
			// Like GetAppConfiguracaoIntegracao, this has no WHERE clause and maps the first row
			// by its column aliases.
			var sql =
				@"SELECT sis00_evolutionapiconfigurada EvolutionAPIConfigurada
	,sis00_instancehash InstanceHash
	,sis00_instanceid InstanceId
	,sis00_instancename InstanceName
	,sis00_telefonewhatsapp TelefoneWhatsapp
FROM sis00_informacoesdosistema ";

			return QueryFirstOrDefault<EvolutionApiData>(sql, null);
		}

		/// <summary>
		/// Walks Entity Framework's conceptual-to-store mapping metadata. It builds one Categoria 1
		/// entry per entity set, naming its table, and nests one Categoria 2 entry per scalar
		/// column, naming the column and property.
		/// </summary>
		public List<Mapeamento> GetMapping()
		{
			var metadata = ((IObjectContextAdapter)ModelContext).ObjectContext.MetadataWorkspace;
			var mappings = new List<Mapeamento>();

			foreach (var entitySetMapping in metadata
				.GetItems<EntityContainerMapping>(DataSpace.CSSpace).Single().EntitySetMappings)
			{
				// Single() throws when an entity set has more than one type mapping or more than
				// one fragment, as with inheritance or entity splitting. Every mapped set must
				// therefore map to exactly one table fragment.
				var mappingFragment = entitySetMapping.EntityTypeMappings.Single().Fragments.Single();
				var entitySet = mappingFragment.StoreEntitySet;

				// OfType keeps only scalar property mappings, so complex-type property mappings
				// add no Campos entries.
				var propertyMappings = mappingFragment
					.PropertyMappings.OfType<ScalarPropertyMapping>();

				var map = new Mapeamento
				{
					Categoria = 1,
					Nome = entitySet.MetadataProperties["Table"].Value.ToString(),
					Propriedade = entitySet.Name,
					Campos = propertyMappings.Select(x => new Mapeamento
					{
						Categoria = 2,
						Nome = x.Column.Name,
						Propriedade = x.Property.Name
					}).ToList()
				};

				// SingleOrDefault throws if an entity set carries more than one annotation
				// metadata property, and gives null when it has none.
				var ann = entitySetMapping.EntitySet.MetadataProperties
					.SingleOrDefault(x => x.IsAnnotation);

				if (ann != null)
				{
					var annotations = (Dictionary<string, object>)ann.Value.GetPropertyValue("Annotations");

					// When the "Integracao" key is absent, SingleOrDefault on the dictionary
					// returns a default KeyValuePair whose Value is null, so Integracao stays
					// null.
					map.Integracao = annotations?
						.SingleOrDefault(x => x.Key == "Integracao")
						.Value?.ToString();
				}

				mappings.Add(map);
			}

			return mappings;
		}

		public async Task<int> HandlePayload(PayloadMessage payload)
		{
			// The synchronous work is moved to a thread-pool task. Exceptions from the merge or
			// the SQL command surface when the task is awaited.
			return await Task.Run((() =>
			{
				//tratando null.
				if (payload == null)
					return 0;

				//obtêm a string do json a partir do dummy
				var jsonData = payload.Dados.DecompressFromBase64();
				//verifiando se é exclusão.
				if (payload.Action == "DELETE")
				{
					// For DELETE, the decompressed Dados text is not parsed as JSON. It is run
					// directly as a SQL command, and the affected-row count is returned.
					return ExecuteSqlCommand(jsonData, CommandType.Text, null);
				}

				// The destination codes match exactly and are case-sensitive. A code not listed
				// falls to default and returns 0 without touching the database.
				switch (payload.Destino) //De acordo com a tabela de destino
				{
					case "CAD01":
						return AddOrUpdatePayload<UnidadeDeMedida>(jsonData);
					case "CAD05":
						return AddOrUpdatePayload<PDV>(jsonData);
					case "CAD08":
						return AddOrUpdatePayload<Cargo>(jsonData);
					case "CAD09":
						return AddOrUpdatePayload<Departamento>(jsonData);
					case "CMB01":
						return AddOrUpdatePayload<BombaCombustivel>(jsonData);
					case "CMB02":
						return AddOrUpdatePayload<BicoCombustivel>(jsonData);
					case "CMB03":
						return AddOrUpdatePayload<CartaoIdentFid>(jsonData);
					case "CMB04":
						return AddOrUpdatePayload<ReguaMedicao>(jsonData);
					case "CMB09":
						return AddOrUpdatePayload<MonitorCombustivel>(jsonData);
					case "ENT01":	//Entidades e fornecedores.
					// ENT01, ENT01_HLD and ENT01_GRP all merge into Entidade, so the three payload
					// kinds share one table mapping.
					case "ENT01_HLD":
					case "ENT01_GRP":
						return AddOrUpdatePayload<Entidade>(jsonData);
					case "EST01":
						return AddOrUpdatePayload<Estoque>(jsonData);
					case "DFE09":
						return AddOrUpdatePayload<DFNumerador>(jsonData);
					case "FIN07":
						return AddOrUpdatePayload<ContaCorrente>(jsonData);
					case "FIN08":
						return AddOrUpdatePayload<Cartao>(jsonData);
					case "PRD01": //Produtos, Serviços, Combustíveis e etc...
						return AddOrUpdatePayload<Produto>(jsonData);
					case "PRD03":
						return AddOrUpdatePayload<GrupoProduto>(jsonData);
					case "PRD04":
						return AddOrUpdatePayload<ClassificacaoFiscal>(jsonData);
					case "PRD13":
						return AddOrUpdatePayload<ProdutoValorPersonalizado>(jsonData);
					case "REL01":
						return AddOrUpdatePayload<REL01_ENT01XTIP01>(jsonData);
					case "REL05":
						return AddOrUpdatePayload<REL05_PRD01XEST01>(jsonData);
					case "REL08":
						return AddOrUpdatePayload<REL08_AUX10XENT01XSIS06>(jsonData);
					case "REL24":
						return AddOrUpdatePayload<REL24_CMB03xCMB09>(jsonData);
					case "REL36":
						return AddOrUpdatePayload<REL36_ENT01XExcecoesRelacionamentos>(jsonData);
					case "SEG01":
						return AddOrUpdatePayload<Perfil>(jsonData);
					case "SEG02":
						return AddOrUpdatePayload<Usuario>(jsonData);
					case "SIS06":
						return AddOrUpdatePayload<Transacao>(jsonData);
					default:
						//não faz nada.
						return 0;
				}
			}));
		}

		/// <summary>
		/// Verifica se possui atualização no banco de dados pronta para ser Aplicada.
		/// </summary>
		/// <param name="appid"></param>
		/// <returns>True se tem e False para caso contrário.</returns>
		public bool HasPendingUpdate(string appid)
		{
			// Passes the check straight to ModelContext with the raw appid string.
			return ModelContext.HasPendingUpdate(appid);
		}

		/// <summary>
		/// Obêm o appconfig.json para o App e o modifica para informar os dados do cliente.
		/// </summary>
		/// <param name="cliente">Dados do cliente para o MQ estadual.</param>
		/// <returns>True para sucesso na operação e false caso falhe.</returns>
		/// <exception cref="Exception">Caso falhe ira retornar qual foi o problema.</exception>
		public bool SetAppConfigCliente(ClienteConfig cliente)
		{
			// The config file is read and checked in the same way as in GerarChaveConfiguracao
			// before the client data is stored in it.
			var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
			var arquivoConfig = Path.Combine(baseDirectory, "appconfig.json");
			if (!File.Exists(arquivoConfig))
			{
				throw new Exception("Arquivo de configuração não identificado! (1)");
			}
			AppConfig config;
			using (var sr = new StreamReader(arquivoConfig))
			{
				config = JsonConvert.DeserializeObject<AppConfig>(sr.ReadToEnd()) ?? throw new Exception("Arquivo de configuração não identificado! (2)");
				var appid = Guid.Parse(config.AppId);
				// This lookup only guards the operation: it throws when no system row matches
				// AppId, and the row itself is not changed.
				var informacoesDoSistema = ModelContext.InformacoesDoSistema.FirstOrDefault(x => x.Id == appid) ?? throw new Exception("Chave do App não identificada (3)");
				config.Cliente = cliente;
			}
			//salvar no arquivo
			var output = JsonConvert.SerializeObject(config, Formatting.Indented);
			File.WriteAllText(arquivoConfig, output);

			return true;
		}

		/// <summary>
		/// Obêm o appconfig.json para o App e o modifica para informar o mqurl do tenant.
		/// </summary>
		/// <param name="tenantConfig"></param>
		/// <returns>True para sucesso na operação e false caso falhe.</returns>
		/// <exception cref="Exception">Caso falhe ira retornar qual foi o problema.</exception>
		public bool SetAppConfigTenant(TenantConfig tenantConfig)
		{
			var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
			var arquivoConfig = Path.Combine(baseDirectory, "appconfig.json");
			if (!File.Exists(arquivoConfig))
			{
				throw new Exception("Arquivo de configuração não identificado! (1)");
			}
			AppConfig config;
			using (var sr = new StreamReader(arquivoConfig))
			{
				config = JsonConvert.DeserializeObject<AppConfig>(sr.ReadToEnd()) ?? throw new Exception("Arquivo de configuração não identificado! (2)");
				var appid = Guid.Parse(config.AppId);
				var informacoesDoSistema = ModelContext.InformacoesDoSistema.FirstOrDefault(x => x.Id == appid) ?? throw new Exception("Chave do App não identificada (3)");
				// The database row and the file both receive the new URL. config.Tenant must be
				// present in the file, because UrlMq is set on it directly.
				informacoesDoSistema.MQUrl = tenantConfig.UrlMq;
				config.Tenant.UrlMq = tenantConfig.UrlMq;
				// The database change is saved before the file is rewritten, so a failed file
				// write leaves the database already updated.
				ModelContext.SaveChanges();
			}
			//salvar no arquivo
			var output = JsonConvert.SerializeObject(config, Formatting.Indented);
			File.WriteAllText(arquivoConfig, output);

			return true;
		}

		/// <summary>
		/// Returns false only for null input. Otherwise it always returns true, and a failing
		/// command throws.
		/// </summary>
		public bool SetAppConfiguracaoIntegracao(InformacoesDoSistema data)
		{
			if (data == null)
				return false;

			// There is no WHERE clause, so every row of the system-information table receives
			// these values.
			var sql = @"UPDATE sis00_informacoesdosistema SET 
sis00_cloudapi = @CloudApi , 
sis00_cloudapisecret = @CloudApiSecret , 
sis00_dtk_modo = @DTK_Modo , 
sis00_dtk_publisherid = @DTK_PublisherId , 
sis00_dtk_queryfilter = @DTK_QueryFilter , 
sis00_dtk_subscriberid = @DTK_SubscriberId , 
sis00_dtk_tipo = @DTK_Tipo , 
sis00_evolutionapikey = @EvolutionApiKey , 
sis00_evolutionapiurl = @EvolutionApiUrl ";

			var parametros = new DynamicParameters();
			// Each value goes through string interpolation, so a null property is sent as an empty
			// string, not a database NULL. Non-string values are sent as their ToString text.
			parametros.Add("CloudApi", $"{data.CloudApi}");
			parametros.Add("CloudApiSecret", $"{data.CloudApiSecret}");
			parametros.Add("DTK_Modo", $"{data.DTK_Modo}");
			parametros.Add("DTK_PublisherId", $"{data.DTK_PublisherId}");
			parametros.Add("DTK_QueryFilter", $"{data.DTK_QueryFilter}");
			parametros.Add("DTK_SubscriberId", $"{data.DTK_SubscriberId}");
			parametros.Add("DTK_Tipo", $"{data.DTK_Tipo}");
			parametros.Add("EvolutionApiKey", $"{data.EvolutionApiKey}");
			parametros.Add("EvolutionApiUrl", $"{data.EvolutionApiUrl}");

			ExecuteSqlCommand(sql, CommandType.Text, parametros);
			return true;
		}

		public bool SetEvolutionApiData(EvolutionApiData data)
		{
			if (data == null)
				return false;

			var sql =
				@"UPDATE sis00_informacoesdosistema SET " +
				$"sis00_evolutionapiconfigurada = {(data.EvolutionAPIConfigurada != false ? 1 : 0)} " +
				@",sis00_instancehash = @InstanceHash " +
				@",sis00_instanceid = @InstanceId " +
				@",sis00_instancename = @InstanceName " +
				@",sis00_telefonewhatsapp = @TelefoneWhatsapp ";

			var parametros = new DynamicParameters();
			// Unlike SetAppConfiguracaoIntegracao, empty strings here are stored as database NULL.
			parametros.Add("InstanceHash", string.IsNullOrEmpty(data.InstanceHash) ? null : data.InstanceHash, DbType.String);
			parametros.Add("InstanceId", string.IsNullOrEmpty(data.InstanceId) ? null : data.InstanceId, DbType.String);
			parametros.Add("InstanceName", string.IsNullOrEmpty(data.InstanceName) ? null : data.InstanceName, DbType.String);
			// The phone number is saved only after RemoveSpecialChars and after removing every
			// space.
			parametros.Add("TelefoneWhatsapp", string.IsNullOrEmpty(data.TelefoneWhatsapp) ? null : data.TelefoneWhatsapp.RemoveSpecialChars().Replace(" ", string.Empty), DbType.String);

			ExecuteSqlCommand(sql, CommandType.Text, parametros);
			return true;
		}

		/// <summary>
		/// The empresaId argument is ignored, and the result is always true.
		/// </summary>
		public bool ValidarChaveConfiguracao(Guid empresaId)
		{
			//A princípio passa.
			return true;
		}

		/// <summary>
		/// Verifica se a chave de configuração e valida para o App.
		/// </summary>
		/// <returns></returns>
		public bool VerificaChaveConfiguracao()
		{
			// True exactly when the ChaveConfiguracao held by SystemInfo is neither null nor
			// empty. The value is not decrypted or compared against anything.
			return !string.IsNullOrEmpty(SystemInfo.ChaveConfiguracao);
		}

		/// <summary>
		/// Returns an empty string when no row matches AppId or its VersaoSistema is null. A
		/// missing or null config file still throws.
		/// </summary>
		public string VersaoSistema()
		{
			var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
			var arquivoConfig = Path.Combine(baseDirectory, "appconfig.json");
			if (!File.Exists(arquivoConfig))
			{
				throw new Exception("Arquivo de configuração não identificado! (1)");
			}
			using (var sr = new StreamReader(arquivoConfig))
			{
				var config = JsonConvert.DeserializeObject<AppConfig>(sr.ReadToEnd()) ?? throw new Exception("Arquivo de configuração não identificado! (2)");
				var appid = Guid.Parse(config.AppId);
				return ModelContext.InformacoesDoSistema.FirstOrDefault(x => x.Id == appid)?.VersaoSistema ?? string.Empty;
			}
		}

		public void SetDebugEnvironment()
		{
			var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
			var arquivoConfig = Path.Combine(baseDirectory, "appconfig.json");

			// Unlike the other config readers, this method returns silently when the file is
			// missing, empty, or not in test mode.
			if (!File.Exists(arquivoConfig))
			{
				return;
			}

			AppConfig config;
			using (var sr = new StreamReader(arquivoConfig))
			{
				config = JsonConvert.DeserializeObject<AppConfig>(sr.ReadToEnd());
			}

			if (config == null || !config.ModoTeste)
				return;

			// Both updates have no WHERE clause, so every monitor and every system-information row
			// is pointed at local addresses. They run as two separate commands, monitors first.
			ExecuteSqlCommand("UPDATE cmb09_monitores SET cmb09_enderecoservico = 'http://localhost:5206/'", CommandType.Text, null);

			var sql = "UPDATE sis00_informacoesdosistema SET sis00_mqurl = 'http://localhost:5236/', sis00_cloudapi = 'http://localhost:64745'";

			ExecuteSqlCommand(sql, CommandType.Text, null);
		}

		/// <summary>
		/// Lazy with its default mode runs the factory once and caches the result for all later
		/// reads of Instance.
		/// </summary>
		private static readonly Lazy<SistemaRepository> _instance = new Lazy<SistemaRepository>(() => new SistemaRepository());
	}
}
