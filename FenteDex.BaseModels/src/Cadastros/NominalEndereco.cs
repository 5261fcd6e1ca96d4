/*
 * An address for a Nominal record that builds its own one-line description, checks its own
 * completeness and supplies the SQL that loads it. Cep keeps only what RemoveSpecialChars returns,
 * so Descricao and IsValid both see that stored value and never the raw input. Descricao skips
 * empty parts, while IsValid rejects a record that lacks a district, CEP, city or street, or that
 * lacks all of number, block and lot.
 */
using System;
using FenteDex.Library.Extensions;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros
{
    public class NominalEndereco : EntityBase
    {
        #region Propriedades

        public string CidadeNome { get; set; }

        public string Descricao
        {
            get
            {
                // If Logradouro is null or empty, the text starts with the first separator that
                // gets appended, for example ", Centro".
                string enderecoDescricao = Logradouro;

                if (!string.IsNullOrEmpty(Numero))
                {
                    enderecoDescricao += ",  " + Numero;
                }

                // Block and lot are joined in one piece when both are present: Quadra "3" and Lote
                // "12" append ", Qd.: 3 Lt.: 12". When only one is present, just that label is
                // added.
                if (!string.IsNullOrEmpty(Quadra) && !string.IsNullOrEmpty(Lote))
                {
                    enderecoDescricao += ", Qd.: " + Quadra + " Lt.: " + Lote;
                }
                else if (!string.IsNullOrEmpty(Quadra))
                {
                    enderecoDescricao += ", Qd.: " + Quadra;
                }
                else if (!string.IsNullOrEmpty(Lote))
                {
                    enderecoDescricao += ", Lt.: " + Lote;
                }

                if (!string.IsNullOrEmpty(Bairro))
                {
                    enderecoDescricao += ", " + Bairro;
                }

                // City and state are added only as a pair, so a city name without EstadoSigla is
                // left out entirely.
                if (!string.IsNullOrEmpty(CidadeNome) && !string.IsNullOrEmpty(EstadoSigla))
                {
                    enderecoDescricao += ", " + CidadeNome + "-" + EstadoSigla;
                }

                if (!string.IsNullOrEmpty(Cep))
                {
                    enderecoDescricao += " -  " + Cep.ToCEP();
                }

                if (!string.IsNullOrEmpty(Complemento))
                {
                    enderecoDescricao += " (" + Complemento + ")";
                }

                return (enderecoDescricao);
            }
        }

        public Int16 EstadoId { get; set; }
        public string EstadoSigla { get; set; }
        public Int64 Id { get; set; }

        private string cepValue;
        #endregion

        #region Serializaveis

        public string Bairro { get; set; }
        public string Cep
        {
            get
            {
                return cepValue;
            }
            set
            {
                cepValue = value.RemoveSpecialChars();
            }
        }
        public Int32 CidadeId { get; set; }
        public String Complemento { get; set; }
        public String InscricaoEstadual { get; set; }
        public String InscricaoMunicipal { get; set; }
        public String Logradouro { get; set; }
        public String Lote { get; set; }
        public String Numero { get; set; }
        public String Quadra { get; set; }

        #endregion

        #region Metodos

        public Boolean IsValid()
        {
            // All five rules must pass. For example, Bairro "Centro", a six-character Cep,
            // CidadeId 7, Logradouro "Rua 1" and only Quadra "3" give true, while Bairro "C" or
            // CidadeId 0 gives false.
            if ((String.IsNullOrEmpty(Bairro) || Bairro?.Length < 2)
              || (String.IsNullOrEmpty(Cep) || Cep?.Length < 6)
              || CidadeId == 0
              || (String.IsNullOrEmpty(Logradouro) || Logradouro?.Length < 2)
              || (String.IsNullOrEmpty(Lote) && String.IsNullOrEmpty(Numero) && String.IsNullOrEmpty(Quadra)))
            {
                return false;
            }

            return true;
        }

        public static String GetSqlQuery(Boolean runondtk)
        {
            // When runondtk is true, the Id column is the constant 0 instead of ne.ent10_id. The
            // city comes back as one JSON object without array brackets in the Cidade column. The
            // left joins keep addresses whose city or state is missing and leave those columns
            // null. The text ends after the last join with no WHERE clause.
            return $@"SELECT {(!runondtk ? "ne.ent10_id" : "0")} Id, ne.ent12_bairro Bairro, ne.ent12_cep Cep, JSON_QUERY(({Cidade.GetSqlQuery()}WHERE ac.aux02_id = ne.aux02_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Cidade, ne.aux02_id CidadeId, ac.aux02_nome CidadeNome, ne.ent12_complemento Complemento, ac.aux01_id EstadoId, ae.aux01_sigla EstadoSigla, ne.ent12_ie InscricaoEstadual, ne.ent12_im InscricaoMunicipal, ne.ent12_logradouro Logradouro, ne.ent12_lote Lote, ne.ent12_numero Numero, ne.ent12_quadra Quadra FROM ent12_nominaisenderecos ne LEFT JOIN aux02_cidades ac ON ac.aux02_id = ne.aux02_id LEFT JOIN aux01_estados ae ON ae.aux01_id = ac.aux01_id ";
        }
        #endregion

        #region Objetos Tipados

        public virtual Cidade Cidade { get; set; }
        public virtual Nominal Nominal { get; set; }
        #endregion
    }
}
