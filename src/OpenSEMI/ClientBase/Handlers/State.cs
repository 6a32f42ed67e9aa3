namespace OpenSEMI.ClientBase.Handlers
{
    /// <summary>
    /// A polled status key with its value as text.
    /// </summary>
    public class State
    {
        public string Key { get; set; }
        public string DisplayValue { get; set; }
    }
}
