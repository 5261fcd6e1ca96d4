using org.pdfclown.documents.contents.xObjects;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo
{
    /// <summary>
    /// O que um documento auxiliar imprime: o documento, o formato, a situação e o modelo de dados
    /// do tipo de documento (Vm_NFe, Vm_NFCe ...).
    /// </summary>
    public class DanfeViewModel
    {
        public IDocAux DocAuxiliar { get; set; }

        public Documento Documento { get; set; }

        public Orientacao Orientacao { get; set; }

        public bool IsCancelada { get; set; }

        public bool IsDenegada { get; set; }

        public bool IsEncerrado { get; set; }

        public XObject LogoMarca { get; set; }

        public int QuantidadeCanhotos { get; set; }

        public string Sistema { get; set; }

        /// <summary>1 produção, 2 homologação.</summary>
        public int TipoAmbiente { get; set; }

        /// <summary>0 entrada, 1 saída.</summary>
        public int TipoNF { get; set; }

        public string VersionXml { get; set; }

        public vm_NFe Vm_NFe { get; set; }

        public vm_NFCe Vm_NFCe { get; set; }

        public vm_CTe Vm_CTe { get; set; }

        public vm_MDFe Vm_MDFe { get; set; }

        public vm_NFSe Vm_NFSe { get; set; }

        public vm_Sat Vm_Sat { get; set; }

        public DanfeViewModel()
        {
            QuantidadeCanhotos = 1;
            Vm_NFe = new vm_NFe();
            Vm_NFCe = new vm_NFCe();
            Vm_CTe = new vm_CTe();
            Vm_MDFe = new vm_MDFe();
            Vm_NFSe = new vm_NFSe();
            Vm_Sat = new vm_Sat();
        }
    }
}
