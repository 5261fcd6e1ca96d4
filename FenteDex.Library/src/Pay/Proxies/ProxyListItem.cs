/*
 * Pairs display text with a value of any type for list controls; ToString returns Text, so
 * controls that show ToString display that text.
 */
namespace FenteDex.Library.Pay.Proxies
{
    public class ProxyListItem
    {
        public ProxyListItem()
        {

        }

        /// <summary>
        /// Class used in comboBox, listBox, etc ...
        /// </summary>
        public ProxyListItem(string text, object value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }

        public object Value { get; set; }

        public override string ToString() => Text;

    }
}
