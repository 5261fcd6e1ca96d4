/*
 * Holds a recipient record with identification, contact, vehicle and income tax withholding data.
 * It also supplies the SQL that loads that record, nests the address as JSON and derives the
 * previous odometer reading. The NF-e conversion in this document builds one from an XML recipient
 * and turns one back into an XML recipient.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Cadastros;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades
{
    public class Nominal : EntityBase
    {
        public long Id { get; set; }
        public decimal? AliquotaIRRF_DerivComb { get; set; }
        public decimal? AliquotaIRRF_Outros { get; set; }
        public string Carro { get; set; }
        public string Codigo { get; set; }
        public Guid? DependenteId { get; set; }
        public string Email { get; set; }
        public Guid? EntidadeId { get; set; }
        public int? KM { get; set; }
        public string Motorista { get; set; }
        public string Nome { get; set; }
        public string Placa { get; set; }
        public bool RecolheIrrf { get; set; }
        public string Telefone { get; set; }
        public decimal? ValorIRRF_DerivComb { get; set; }
        public decimal? ValorIRRF_Outros { get; set; }

        public virtual Dependente Dependente { get; set; }
        public virtual NominalEndereco Endereco { get; set; }
        public virtual Entidade Entidade { get; set; }

        /// <summary>
        /// A record counts as valid only when both Codigo and Nome are non-empty; values made only
        /// of whitespace still pass.
        /// </summary>
        public bool IsValid() => !string.IsNullOrEmpty(Codigo) && !string.IsNullOrEmpty(Nome);


        /// <summary>
        /// Builds a SELECT over ent10_nominais aliased en that stops after the FROM clause with a
        /// trailing space, so any filter must be appended. Endereco is the correlated address row
        /// rendered as one JSON object, and JSON_QUERY keeps it as raw JSON instead of an escaped
        /// string. runondtk is also passed to NominalEndereco.GetSqlQuery, whose text must use the
        /// alias ne and end where a WHERE can follow.
        /// </summary>
        public static string GetSqlQuery(bool runondtk)
        {
            //runondtk é zero pq não importa o ID do nominal
            return $"SELECT {(!runondtk ? "en.ent10_id" : "0")} Id, en.ent10_aliquotairrf_derivcomb AliquotaIRRF_DerivComb, en.ent10_aliquotairrf_outros AliquotaIRRF_Outros, en.ent10_carro Carro, en.ent10_codigo Codigo, en.ent10_email Email, JSON_QUERY(({NominalEndereco.GetSqlQuery(runondtk)}WHERE ne.ent10_id = en.ent10_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Endereco, en.ent01_id EntidadeId, en.ent10_km KM, en.ent10_motorista Motorista, en.ent10_nome Nome, en.ent10_placa Placa, en.ent10_telefone Telefone , en.ent10_valorirrf_derivcomb ValorIRRF_DerivComb, en.ent10_valorirrf_outros ValorIRRF_Outros, en.ent10_recolheirrf RecolheIrrf ,ISNULL ((SELECT TOP (1) en1.ent10_km FROM ent10_nominais en1 WHERE en1.ent10_codigo = en.ent10_codigo AND en1.ent10_placa = en.ent10_placa AND en1.ent10_id < en.ent10_id ORDER BY en1.ent10_id DESC), 0) KMAnterior FROM ent10_nominais en ";
        }

        public virtual IEnumerable<Endereco> Enderecos { get; set; }
        public bool ExigirNotificacaoVendaNoEmail { get; set; }

        public bool ExigirNotificacaoFaturaNoEmail { get; set; }

        public bool ForcarIdentificacaoVeiculoVendas { get; set; }

        /// <summary>
        /// The query fills this with the km of the closest earlier row (lower id) that has the same
        /// Codigo and Placa, or 0 when there is none. Example: rows 5 at 1000 km and 9 at 1300 km
        /// give 1000 for row 9 and 0 for row 5.
        /// </summary>
        public int? KMAnterior { get; set; }

        public double? KmPorLitro { get; set; }
    }
}
