namespace RestoreDispatcher
{
    /// <summary>
    /// Item stored in combo box.
    /// </summary>
    public class ComboBoxItem
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        public ComboBoxItem(string id, string value)
        {
            // Values are stored as given, with no null or empty check.
            Id = id;
            Value = value;
        }

        /// <summary>
        /// Id of item
        /// </summary>
        public string Id
        {
            get;
            // A private setter means Id and Value never change after construction.
            private set;
        }

        /// <summary>
        /// Actual Value.
        /// </summary>
        public string Value
        {
            get;
            private set;
        }
    }
}
