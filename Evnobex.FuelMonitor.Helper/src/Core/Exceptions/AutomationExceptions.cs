/*
 * Declares a serializable exception whose public constructor passes the given error text to
 * Exception as its message.
 */
namespace Evnobex.FuelMonitor.Helper.Core.Exceptions
{
    [Serializable]
    public class AutomationExceptions : Exception
    {
        public AutomationExceptions(string Erro): base(Erro) { }

        protected AutomationExceptions(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        { }
    }
}
