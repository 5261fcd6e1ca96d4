/*
 * Turns the status codes (cStat) in SEFAZ replies into one of three outcomes: return the response,
 * return null to signal no final answer, or throw. ContingenciaOffLineException is thrown for
 * codes in RejeicoesOffLine on model "65". UsoDenegadoException is thrown for the codes in
 * StatusUsoDenegado, and DFeRejeicaoException for the rest. It also looks up service data in a
 * repository by state, model, service name and environment.
 */
using System.Collections.Generic;
using FenteDex.BaseModels;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.Exceptions;
using FenteDex.Repository.Sistema;

namespace FenteDex.Helpers.DFe
{
    public class UtilsHelper
    {        
        /// <summary>
        /// Statuses of a denied use, which throw UsoDenegadoException.
        /// </summary>
        private static readonly List<int> StatusUsoDenegado = new List<int>() { 205, 301, 302, 303 };

        private bool AtivarRejeicaoOffLine(int cstat, string modeloDF)
        {
            // Both conditions must hold, so code 225 with model "55" returns false.
            if (RejeicoesOffLine.Contains(cstat) && modeloDF == "65")
            {
                return true;
            }
            return false;
        }

        public ServicoSefaz GetSefazService(System.Enum service, string estado, string ambiente, string modelo)
        {            
            // The enum member's name serves as the service key. The repository takes state, model,
            // key and environment in that order, not in this method's parameter order.
            string carrier = service.ToString();

            return SefazRepository.GetServiceData(estado, modelo, carrier, ambiente);
        }

        public T ValidateXml_Autorizacao<T>(T response, int cStat, string xMotivo, string xmlRequest, string xmlRetorno, int cStatInfProt, string xMotivoInfProt, bool syncrequest, string modeloDF) where T : class
        {            
            if (syncrequest)
            {
                // With code 104 the decision rests on the protocol's own status and reason. For
                // example, 104 with protocol 100 returns the response, and 104 with protocol 302
                // throws UsoDenegadoException.
                if (cStat.Equals(104))
                {
                    cStat = cStatInfProt;
                    xMotivo = xMotivoInfProt;

                    List<int> statusRetornoPermitidos = new List<int>() { 100, 103, 150, 204, 239, 539 };
                    if (statusRetornoPermitidos.Contains(cStat))
                    {
                        return response;
                    }

                    if (AtivarRejeicaoOffLine(cStat, modeloDF))
                    {
                        throw new ContingenciaOffLineException(xmlRequest);
                    }
                    if (StatusUsoDenegado.Contains(cStat))
                    {
                        throw new UsoDenegadoException(cStat, xMotivo, xmlRetorno);
                    }

                    throw new DFeRejeicaoException(cStat.ToString(), xMotivo);
                }
                // Synchronous replies other than 104 never return. A top-level 103 here ends in
                // DFeRejeicaoException unless the offline rule applies.
                if (AtivarRejeicaoOffLine(cStat, modeloDF))
                {
                    throw new ContingenciaOffLineException(xmlRequest);
                }

                if (StatusUsoDenegado.Contains(cStat))
                {
                    throw new UsoDenegadoException(cStat, xMotivo, xmlRetorno);
                }

                throw new DFeRejeicaoException(cStat.ToString(), xMotivo);
            }
            else
            {
                // This path accepts 103 but not 100 and has no denied-use check, so 301 comes out
                // as DFeRejeicaoException.
                List<int> statusRetornoPermitidos = new List<int>() { 103, 150, 204, 239, 539 };
                if (statusRetornoPermitidos.Contains(cStat))
                {
                    return response;
                }

                if (AtivarRejeicaoOffLine(cStat, modeloDF))
                {
                    throw new ContingenciaOffLineException(xmlRequest);
                }

                throw new DFeRejeicaoException(cStat.ToString(), xMotivo);
            }
        }

        public T ValidateXml_ConsultaSituacao<T>(T response, int cStat, string xMotivo, string xmlRetorno) where T : class
        {
            List<int> statusRetornoPermitidos = new List<int>() { 100, 150, 151, 155, 217, 239, 539, 561, 562, 613 };

            // The whole range 100 to 135 is accepted along with the list, so 135 returns the
            // response and 136 is rejected.
            if ((cStat >= 100 && cStat <= 135) || statusRetornoPermitidos.Contains(cStat))
            {
                return response;
            }

            if (StatusUsoDenegado.Contains(cStat))
            {
                throw new UsoDenegadoException(cStat, xMotivo, xmlRetorno);
            }

            throw new DFeRejeicaoException(cStat.ToString(), xMotivo);
        }

        public T ValidateXml_RetornoAutorizacao<T>(T response, int cStat, string xMotivo, string xmlRetorno) where T : class
        {
            List<int> statusRetornoPermitidos = new List<int>() { 104, 150, 204, 239, 539 };
            if (statusRetornoPermitidos.Contains(cStat))
            {
                return response;
            }

            // 215 and 242 return null even though 215 is above 201, because this test runs before
            // the rejection rule below.
            List<int> statusRetornoPermitidosRetorno = new List<int>() { 215, 242 };
            if (statusRetornoPermitidosRetorno.Contains(cStat))
            {
                return default(T);
            }
            
            // This check comes before the 201 threshold, so 205 becomes a denial rather than a
            // plain rejection.
            if (StatusUsoDenegado.Contains(cStat))
            {
                throw new UsoDenegadoException(cStat, xMotivo, xmlRetorno);
            }

            if (cStat.Equals(106) || cStat >= 201)
            {
                throw new DFeRejeicaoException(cStat.ToString(), xMotivo);
            }

            // Remaining codes below 201 other than 106, such as 105, also give null.
            return default(T);
        }

        public bool AllowRejeicoesOffLine { get; set; }

        /// <summary>
        /// These are the default offline-contingency codes. The public setter lets callers replace
        /// the list, and only AtivarRejeicaoOffLine reads it.
        /// </summary>
        public List<int> RejeicoesOffLine { get; set; } = new List<int> { 225, 711, 712 };

        private ServicoSefazRepository SefazRepository = new ServicoSefazRepository();

        public UtilsHelper()
        {
        }
    }
}
