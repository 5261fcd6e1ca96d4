/*
 * Servico holds one service's credentials, its UrlProducao and UrlHomologacao, a TipoServico and a
 * Desativado flag, and builds the SQL that reads them.
 */
using FenteDex.BaseModels.Sistema.Enums;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
    public class Servico: EntityBase
    {
        public long Id { get; set; }
        /// <summary>
        /// All Cred_ fields are strings; which of them a given TipoServico uses is not decided in
        /// this class.
        /// </summary>
        public string Cred_Banco { get; set; }
        public string Cred_Chave { get; set; }
        public string Cred_Identificador { get; set; }
        public string Cred_IdentificadorPublish { get; set; }
        public string Cred_IdentificadorSubscribe { get; set; }
        public string Cred_Hash { get; set; }
        public string Cred_Modo { get; set; }
        public string Cred_QueryFilter { get; set; }
        public string Cred_Senha { get; set; }
        public string Cred_Tipo { get; set; }
        public string Cred_Usuario { get; set; }
        public bool Desativado { get; set; }
        public string Descricao { get; set; }
        public string IdChaveEstrangeira { get; set; }
        public string IdApi { get; set; }
        public string UrlProducao { get; set; }
        public string UrlHomologacao { get; set; }
        public TipoServico TipoServico { get; set; }

        /// <summary>
        /// Returns a fixed SELECT over sis22_servicos aliased si, with each column renamed to the
        /// property of the same spelling so a row maps onto this class by name. It has no join and
        /// no WHERE clause, so as written it returns every row, disabled or not, and it ends with a
        /// space so a caller can append a filter such as one on sis22_desativado.
        /// </summary>
        public static string GetSqlQuery()
        {
            return "SELECT " +
                "si." + "sis22_id" + " Id" +
                ", si." + "sis22_cred_banco" + " Cred_Banco" +
                ", si." + "sis22_cred_chave" + " Cred_Chave" +
                ", si." + "sis22_cred_Identificador" + " Cred_Identificador" +
                ", si." + "sis22_cred_Identificadorpublish" + " Cred_IdentificadorPublish" +
                ", si." + "sis22_cred_Identificadorsubscribe" + " Cred_IdentificadorSubscribe" +
                ", si." + "sis22_cred_hash" + " Cred_Hash" +
                ", si." + "sis22_cred_modo" + " Cred_Modo" +
                ", si." + "sis22_cred_queryfilter" + " Cred_QueryFilter" +
                ", si." + "sis22_cred_senha" + " Cred_Senha" +
                ", si." + "sis22_cred_tipo" + " Cred_Tipo" +
                ", si." + "sis22_cred_usuario" + " Cred_Usuario" +
                ", si." + "sis22_desativado" + " Desativado" +
                ", si." + "sis22_descricao" + " Descricao" +
                ", si." + "sis22_idchaveestrangeira" + " IdChaveEstrangeira" +
                ", si." + "sis22_idapi" + " IdApi" +
                ", si." + "sis22_urlproducao" + " UrlProducao" +
                ", si." + "sis22_urlhomologacao" + " UrlHomologacao" +
                ", si." + "sis22_tiposervico" + " TipoServico" +
                " FROM " +
                "sis22_servicos" + " si "
                ;
        }

    }
}
