/*
 * Plain class with three string properties, mod, nECF and nCOO, each null until assigned.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    public class refECF
    {
        public string mod
        {
            get;
            set;
        }

        public string nECF
        {
            get;
            set;
        }

        public string nCOO
        {
            get;
            set;
        }
    }
}
