/*
 * Mutable id and value pair; both properties stay settable after construction.
 */
namespace RestoreDispatcher
{
    public class ComboItem
    {
        public string Id
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }
    }
}
