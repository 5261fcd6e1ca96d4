namespace Evnobex.BaseModels.General.Utilitarios
{
    /// <summary>
    /// Chave composta para HasKey: new CPK&lt;int&gt;(x.Id) ou new CPK&lt;int, long&gt;(x.Id, x.LancamentoId).
    /// </summary>
    public class CPK<T1>
    {
        public CPK(T1 key1)
        {
            Key1 = key1;
        }

        public T1 Key1 { get; }
    }

    public class CPK<T1, T2>
    {
        public CPK(T1 key1, T2 key2)
        {
            Key1 = key1;
            Key2 = key2;
        }

        public T1 Key1 { get; }

        public T2 Key2 { get; }
    }
}
