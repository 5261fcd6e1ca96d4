/*
 * Address entity linked to an Entidade, a city and a state, with a one-line display text, a copy
 * into NominalEndereco and the SQL that loads it. GetSqlQuery fills the table columns, plus
 * CidadeNome, EstadoId and EstadoSigla from joins, and optionally a nested Cidade object as JSON.
 * Descricao builds its text from those same fields, so its city and state part stays empty unless
 * the joins filled them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;

namespace FenteDex.BaseModels.Cadastros
{
    public class Endereco : EntityBase
    {
        /// <summary>
        /// Backing store for Cep, written only by the Cep setter.
        /// </summary>
        private String cepValue;

        /// <summary>
        /// Copies the ten address-content fields into a new NominalEndereco, leaving out Id,
        /// entity, city name, state and flags.
        /// </summary>
        public NominalEndereco ToEnderecoNominal()
        {
            return new NominalEndereco()
            {
                Bairro = this.Bairro,
                Cep = this.Cep,
                CidadeId = this.CidadeId,
                Complemento = this.Complemento,
                InscricaoEstadual = this.InscricaoEstadual,
                InscricaoMunicipal = this.InscricaoMunicipal,
                Logradouro = this.Logradouro,
                Lote = this.Lote,
                Numero = this.Numero,
                Quadra = this.Quadra
            };
        }

        public virtual Cidade Cidade { get; set; }
        public String CidadeNome { get; set; }

        /// <summary>
        /// Starts from Logradouro and appends each part only when it is non-empty, with Quadra and
        /// Lote sharing one segment when both are set. For Rua A, Numero 10, Quadra 5, no Lote,
        /// Bairro Centro, CidadeNome Goiânia, EstadoSigla GO and no Cep, it yields "Rua A,  10,
        /// Qd.: 5, Centro, Goiânia-GO". The city appears only when both the name and the state
        /// abbreviation are set. If every field is null, the result is null.
        /// </summary>
        public String Descricao
        {
            get
            {
                String retorno = this.Logradouro;

                if (!String.IsNullOrEmpty(this.Numero))
                    retorno += ",  " + this.Numero;

                if (!String.IsNullOrEmpty(this.Quadra) && !String.IsNullOrEmpty(this.Lote))
                    retorno += ", Qd.: " + this.Quadra + " Lt.: " + this.Lote;
                else
                {
                    if (!String.IsNullOrEmpty(this.Quadra))
                        retorno += ", Qd.: " + this.Quadra;
                    if (!String.IsNullOrEmpty(this.Lote))
                        retorno += ", Lt.: " + this.Lote;
                }

                if (!String.IsNullOrEmpty(this.Bairro))
                    retorno += ", " + this.Bairro;

                if (!String.IsNullOrEmpty(this.CidadeNome) && !String.IsNullOrEmpty(this.EstadoSigla))
                    retorno += ", " + this.CidadeNome + "-" + this.EstadoSigla;

                if (!String.IsNullOrEmpty(this.Cep))
                    retorno += " -  " + this.Cep.ToCEP();

                if (!String.IsNullOrEmpty(this.Complemento))
                    retorno += " (" + this.Complemento + ")";

                return retorno;
            }
        }

        public short EstadoId { get; set; }
        public String EstadoSigla { get; set; }
        public decimal EstadoTaxaFCP { get; set; }
        public Boolean Selecionado { get; set; }
        #region Atributos

        public int Id { get; set; }
        public String Bairro { get; set; }
        /// <summary>
        /// Every assignment passes through RemoveSpecialChars, so reading Cep returns that method's
        /// result, not the text that was assigned.
        /// </summary>
        public String Cep
        {
            get => this.cepValue;
            set => this.cepValue = value.RemoveSpecialChars();
        }
        public int CidadeId { get; set; }
        public String Complemento { get; set; }
        public Guid? EntidadeId { get; set; }
        public String Identificador { get; set; }
        public String InscricaoEstadual { get; set; }
        public String InscricaoMunicipal { get; set; }
        public String Logradouro { get; set; }
        public String Lote { get; set; }
        public String Numero { get; set; }
        public Boolean Principal { get; set; }
        public String Quadra { get; set; }
        #endregion

        #region Relacionamento        
        public virtual Entidade Entidade { get; set; }

        #endregion

        #region Métodos
        /// <summary>
        /// Pass ignoreObjCidade as true to skip the nested Cidade JSON when only the flat city name
        /// and state are needed. The query ends in a space with no WHERE, so callers append their
        /// own filter on alias ce.
        /// </summary>
        public static String GetSqlQuery(Boolean ignoreObjCidade = false)
        {
            String sql = "SELECT " +
                "ce.cad02_id Id" +
                ", ce.cad02_bairro Bairro" +
                ", ce.cad02_cep Cep";

            if (!ignoreObjCidade)
                sql += $", JSON_QUERY(({Cidade.GetSqlQuery()}WHERE ac.aux02_id = ce.aux02_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Cidade";

            // The LEFT JOINs keep addresses whose city or state has no match and leave those name
            // columns null. EstadoId comes from the city's state, not from the address row.
            sql += ", ce.aux02_id CidadeId" +
                ", ac.aux02_nome CidadeNome" +
                ", ce.cad02_complemento Complemento" +
                ", ce.ent01_id EntidadeId" +
                ", ac.aux01_id EstadoId" +
                ", ae.aux01_sigla EstadoSigla" +
                ", ce.cad02_ie InscricaoEstadual" +
                ", ce.cad02_im InscricaoMunicipal" +
                ", ce.cad02_identificador Identificador" +
                ", ce.cad02_logradouro Logradouro" +
                ", ce.cad02_lote Lote" +
                ", ce.cad02_numero Numero" +
                ", ce.cad02_principal Principal" +
                ", ce.cad02_quadra Quadra " +
                "FROM cad02_enderecos ce " +
                "LEFT JOIN aux02_cidades ac ON ac.aux02_id = ce.aux02_id " +
                "LEFT JOIN aux01_estados ae ON ae.aux01_id = ac.aux01_id ";

            return sql;
        }

        /// <summary>
        /// Selects only the ten columns that ToEnderecoNominal copies, with no joins and no filter.
        /// </summary>
        public static String GetSqlQueryToEnderecoNominal()
        {
            return "SELECT " +
               "ce.cad02_bairro Bairro" +
               ", ce.cad02_cep Cep" +
               ", ce.aux02_id CidadeId" +
               ", ce.cad02_complemento Complemento" +
               ", ce.cad02_ie InscricaoEstadual" +
               ", ce.cad02_im InscricaoMunicipal" +
               ", ce.cad02_logradouro Logradouro" +
               ", ce.cad02_lote Lote" +
               ", ce.cad02_numero Numero" +
               ", ce.cad02_quadra Quadra " +
               "FROM cad02_enderecos ce ";
        }
        #endregion
    }
}
