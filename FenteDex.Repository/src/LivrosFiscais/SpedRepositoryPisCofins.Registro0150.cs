/*
 * Loads nominal-client participants through Dapper, normalizes their identifiers in place, and
 * merges records sharing the same code, CNPJ and CPF into one register row each.
 */
using Dapper;
using System.Data;
using System.Linq;

namespace FenteDex.Repository.LivrosFiscais
{
  public partial class SpedRepositoryPisCofins : SpedRepositoryBase
  {
    private object GetRegistro0150()
    {
      var participante_ClienteNominal = GetDataDapper(GetParticipante_ClienteNominal());
      var participantes = participante_ClienteNominal;

      participantes?
             .ToList()
             .ForEach(cliente =>
             {
             // Each field goes through ToString first, so a null id, cnpj, cpf or ie throws here.
             cliente.id = Get_RemoveSymbols(cliente.id.ToString());
             cliente.cnpj =  Get_Document(cliente.cnpj.ToString(), false);
             // The flag passed to Get_Document is true for the CPF field and false for the CNPJ
             // field.
             cliente.cpf = Get_Document(cliente.cpf.ToString(), true);
             cliente.ie = Get_RemoveSymbols(cliente.ie.ToString());
              });             

      // Within a group, name, address and the other non-key fields take the greatest value, so
      // differing records still give one row.
      return
          participantes
          .GroupBy(a =>
          {
            // The code joins id and ie, so id "123" with ie "4567" gives "1234567".
            var _id = $"{a.id}{a.ie}";

            return new
            {
              cod_part = _id,
              a.cnpj,
              a.cpf
            };
          }
          )
          .Select(a => new
          {
            CAMPO_CHAVE = Get_Pk(a.Key.cod_part),
            CAMPO_FK = Get_Fk(),
            REG = propRegistro,
            cod_part = a.Key.cod_part,
            nome = a.Max(b => b.nome),
            cod_pais = "01058",
            cnpj = a.Key.cnpj,
            cpf = a.Key.cpf,
            ie = a.Max(b => b.ie),
            cod_mun = a.Max(b => b.cod_mun),
            suframa = string.Empty,
            endereco = a.Max(b => b.endereco),
            num = a.Max(b => b.num),
            compl = a.Max(b => b.compl),
            bairro = a.Max(b => b.bairro)
          });
    }
  }
}
