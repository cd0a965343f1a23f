/*
 * Holds a combo box entry whose Id and Value are fixed by its constructor, and a dispatcher's MDN
 * and Name.
 */
using DispatcherShared;

namespace ArchivalViewer
{
    public class ComboBoxItem
    {
        public ComboBoxItem(string id, string value)
        {
            Id = id;
            Value = value;
        }

        public string Id { get; private set; }
        public string Value { get; private set; }
    }

    public class DispatcherInfo
    {
        public string MDN;
        public string Name;
    };
}
